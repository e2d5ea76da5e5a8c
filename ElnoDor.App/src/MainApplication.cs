/*
 * Android application entry point that sets up Firebase before the MAUI app is built. The
 * constructor initializes Firebase, subscribes to the "all" topic and starts fetching the
 * messaging token without waiting. The fetched token is stored on the shared Client and sent to
 * App.client; failures are only logged. GetVersionCode reads the installed package's version code.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Extensions;
using Android.Runtime;
using Android.Util;
using Firebase;
using Firebase.Messaging;
using Microsoft.Maui.Hosting;
using System;

namespace ElnoDor.App;

[Application]
public class MainApplication : MauiApplication
{
    public static FirebaseApp Instance { get; private set; }

    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
        // Initialize Firebase
        Instance = FirebaseApp.InitializeApp(Android.App.Application.Context);

        // subscribe to topic "all"
        // if you want to send firebase messages to all installed apps
        try
        {
            FirebaseMessaging.Instance.SubscribeToTopic("all");
        }
        catch (Exception ex)
        {
            Log.Error("MainApplication.()", ex.Message);
        }

        GetFirebaseToken();
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();

    async void GetFirebaseToken()
    {
        try
        {
            // As async void, this runs on after the constructor returns, so its failures must be
            // caught here.
            var token = await FirebaseMessaging.Instance.GetToken();
            SolroNex.Shared.Client.ThisDeviceTokeString = token.ToString();
            App.client.SendDeviceTokenForNotifications(token.ToString());
        }
        catch (Exception ex)
        {
            Log.Error("MainApplication", "Error retrieving FCM token: " + ex.Message);
        }
    }

    public static string GetVersionCode()
    {
        try
        {
            var context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
        }
        catch { }
        // An empty string means the package info lookup failed.
        return "";
    }
}
