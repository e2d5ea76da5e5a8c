/*
 * Reads barcodes from the camera and accepts the first code that fits the mode chosen at
 * construction. Each code is decoded from Base64 to UTF-8 and split on tabs. In Login mode, a
 * first field of "LoginData" raises OnLoginDetected with the next two fields. In Phone mode, a
 * first field of "CallServerInfo" has its second field split on ':' into a string and an integer,
 * which are passed to App.SetDialer. Once a code is accepted, the page is popped on the main
 * thread and _codeAccepted blocks later detection events.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Diagnostics;
using System.Text;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace ElnoDor.App.Views.SubViews;

public partial class BarCodeScannerPage : ContentPage
{
    public BarCodeScannerPage(EnumFor f)
    {
        InitializeComponent();

        // Multiple lets one frame yield several results, which BarcodesDetected checks in order
        // until one matches.
        cameraBarcodeReaderView.Options = new BarcodeReaderOptions()
        {
            Formats = BarcodeFormats.All,
            AutoRotate = true,
            Multiple = true
        };

        _for = f;
    }


    private EnumFor _for;

    protected void BarcodesDetected(object sender, BarcodeDetectionEventArgs e)
    {
        // Detection can keep firing until the scheduled pop runs, so a set flag makes repeat
        // events do nothing.
        if (_codeAccepted) return;

        foreach (var result in e.Results)
        {
            string code = result.Value;

            if (_for == EnumFor.Login)
            {
                string[] data;
                try
                {
                    string decodedString = Encoding.UTF8.GetString(Convert.FromBase64String(code));
                    data = decodedString.Split('\t');
                }
                catch (FormatException)
                {
                    // Codes that are not valid Base64 are skipped so the next result in the frame
                    // can still be tried.
                    continue;
                }
                // Split always returns at least one element, so data[0] is safe. For example,
                // "LoginData\tu\tp" gives three fields and passes.
                if (data[0].Equals("LoginData") && data.Length >= 3)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PopAsync();
                        OnLoginDetected?.Invoke(data[1], data[2]);
                    });
                    // The flag is set on the detection thread right after scheduling, before the
                    // UI callback runs.
                    _codeAccepted = true;
                    return;
                }
            }
            else if (_for == EnumFor.Phone)
            {
                try
                {
                    string decodedString = Encoding.UTF8.GetString(Convert.FromBase64String(code));
                    string[] data = decodedString.Split('\t');
                    if (data[0].Equals("CallServerInfo"))
                    {
                        string[] info = data[1].Split(':');

                        // A missing ':' or a non-numeric second part throws and lands in the catch
                        // below, so that code is not accepted.
                        App.SetDialer(info[0], int.Parse(info[1]));

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Navigation.PopAsync();
                        });
                        _codeAccepted = true;
                        break;
                    }
                }
                catch (Exception)
                {
                    Debugger.Break();
                }
            }
        }
    }

    public delegate void LoginDetectedDelegate(string Username, string Password);

    public event LoginDetectedDelegate OnLoginDetected;
    private bool _codeAccepted = false;

    public enum EnumFor
    {
        Login,
        Phone
    }
}
