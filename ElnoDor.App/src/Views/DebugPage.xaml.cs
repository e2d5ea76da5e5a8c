/*
 * A MAUI debug page that shows the shared App.log list and the client's host settings, and lets
 * the user pick a host, toggle automatic host selection, clear the log or log out. A timer
 * refreshes one label every 500 ms. It is started in the constructor and on each appearance, and
 * stopped on disappearance.
 */
using SolroNex.Shared;
using System;
using System.Collections.Generic;
using System.Timers;
using Timer = System.Timers.Timer;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace ElnoDor.App.Views;

public partial class DebugPage : ContentPage
{
    Timer timerCheckState;

    public DebugPage()
    {
        InitializeComponent();
        // The view is bound to App.log itself, so OnClearClicked clears the same collection the
        // list shows.
        ListViewLog.ItemsSource = App.log;

        timerCheckState = new Timer();
        timerCheckState.Interval = 500;
        timerCheckState.Start();
        // The timer is started before the handler is attached; it fires every 500 ms while the
        // page is shown, and OnDisappearing stops it.
        timerCheckState.Elapsed += TimerCheckState_Elapsed;

        SwichAutoServerSelect.IsToggled = App.client.AutoSetHost;
        LabelCurrentHost.Text = App.client.CurrentHost;
        LabelVersion.Text = MainApplication.GetVersionCode();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // These values are read again each time the page appears, because the client's settings
        // may have changed since the page was built.
        SwichAutoServerSelect.IsToggled = App.client.AutoSetHost;
        LabelCurrentHost.Text = App.client.CurrentHost;
        timerCheckState.Start();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        timerCheckState.Stop();
    }

    void TimerCheckState_Elapsed(object sender, ElapsedEventArgs e)
    {
        // Elapsed runs off the UI thread, so the label update is posted to the main thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            LabelThreadReadCarsDate.Text = App.client.ThreadReadCarsDate.ToString();
        });
    }

    private void OnLogOutClicked(object sender, EventArgs e)
    {
        // The saved username and password are removed before logout, and the process then exits.
        Preferences.Remove("username");
        SecureStorage.Default.Remove("password");
        App.client.Logout();
        Environment.Exit(0);
    }

    private void OnClearClicked(object sender, EventArgs e)
    {
        App.log.Clear();
    }

    private void SwichAutoServerSelect_Toggled(object sender, ToggledEventArgs e)
    {
        App.client.AutoSetHost = e.Value;
    }

    private void SwichServerSelect_Toggled(object sender, ToggledEventArgs e)
    {
        if (e.Value)
        {
            App.client.CurrentHost = Client.HostHelp;
        } else
        {
            App.client.CurrentHost = Client.HostMain;
        }
        // The label is read back from the client rather than from the toggle.
        LabelCurrentHost.Text = App.client.CurrentHost;
    }
}
