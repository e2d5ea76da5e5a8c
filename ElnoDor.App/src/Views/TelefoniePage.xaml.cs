/*
 * Shows whether the phone link in App.dealer is paired and connected, and opens a barcode scanner
 * to pair it. A dispatcher timer refreshes the status and address labels once a second. It is
 * stopped when the page disappears and restarted when it reappears.
 */
using ElnoDor.App.Resources.Languages;
using ElnoDor.App.Views.SubViews;
using SolroNex.Shared.Language;

namespace ElnoDor.App.Views;

public partial class TelefoniePage : ContentPage
{
    IDispatcherTimer statusTimer;

	public TelefoniePage()
	{
		InitializeComponent();

        // Created on the application dispatcher, so Tick runs on the UI thread and may set the
        // labels directly. It runs while the page is shown.
        statusTimer = Application.Current.Dispatcher.CreateTimer();
        statusTimer.Interval = TimeSpan.FromSeconds(1);
        statusTimer.Tick += (s, e) => UpdateConnectionLabels();
        statusTimer.Start();

        
        // The request is not awaited, so the page finishes building without waiting for the user's
        // answer.
        try { Permissions.RequestAsync<Permissions.Phone>(); } catch (Exception) { }


    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        statusTimer.Start();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        statusTimer.Stop();
    }

    private void UpdateConnectionLabels()
    {
        // Both labels start at the disconnected, unpaired text and are then overwritten. With no
        // dealer, they read unpaired. With a dealer that is not connected, they show host:port
        // with a disconnected status.
        LabelStatus.Text = Strings.TranslateWordFromDE("Status") + ": " + Strings.TranslateWordFromDE("Getrennt");
        LabelIp.Text = "IP: " + Strings.TranslateWordFromDE("nicht gekoppelt") + ".";

        if (App.dealer != null)
        {
            LabelIp.Text = "IP: " + App.dealer.Host + ":" + App.dealer.Port;
            if (App.dealer.IsConnected)
            {
                LabelStatus.Text = Strings.TranslateWordFromDE("Status") + ": " + Strings.TranslateWordFromDE("Verbunden");
            }
        }
    }

    private void OnConnectClicked(object sender, EventArgs e)
    {
        // The Phone value tells the scanner page which pairing the scanned code is for.
        Navigation.PushAsync(new BarCodeScannerPage(BarCodeScannerPage.EnumFor.Phone));
    }
}
