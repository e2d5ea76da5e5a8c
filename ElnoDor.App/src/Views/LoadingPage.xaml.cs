/*
 * Runs the startup login: the constructor attaches handlers to the shared client's login events,
 * and on navigation the page reads the saved username, password and device id. If both credentials
 * exist it starts a login; otherwise it sends "UserMustLoggin". On success the page detaches,
 * stops the indicator and sends "UserLoggedIn". On error it shows one alert chosen from the result
 * and then sends "UserMustLoggin".
 */
using SolroNex.Shared;
using SolroNex.Shared.Language;

namespace ElnoDor.App.Views;

public partial class LoadingPage : ContentPage
{
	public LoadingPage()
	{
		InitializeComponent();

        // Subscribing here attaches the handlers before OnNavigatedTo can call Login. Both
        // handlers detach after the first result, so later results are not seen by this instance.
        App.client.LoggedInError += Client_LoggedInError;
        App.client.LoggedInSuccessfully += Client_LoggedInSuccessfully;
    }

    protected async override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
        
        string username = Preferences.Get("username", null);
        string password = await SecureStorage.Default.GetAsync("password");
        string DeviceID = Preferences.Get("DeviceID", null);

        // A saved id overrides the client's id. On first run the client's own id is saved, so
        // later starts reuse the same value.
        if (DeviceID != null)
        {
            App.client.deviceID = DeviceID;
        }
        else
        {
            Preferences.Set("DeviceID",App.client.deviceID);
        }
        
        
        // Both values are required. If either is missing, no login is attempted.
        if(username != null && password != null)
        {
            App.client.Login(username, password);
        }else
        {
            MessagingCenter.Send<object>(this, "UserMustLoggin");
        }
    }

    private void Client_LoggedInSuccessfully(object? sender, EventArgs e)
    {

        // The UI changes and the message are marshalled to the main thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            App.client.LoggedInError -= Client_LoggedInError;
            App.client.LoggedInSuccessfully -= Client_LoggedInSuccessfully;
            Indicator.IsRunning = false;
            App.client.LoggedInError -= Client_LoggedInError;
            App.client.LoggedInSuccessfully -= Client_LoggedInSuccessfully;

            MessagingCenter.Send<object>(this, "UserLoggedIn");
        });
    }

    private void Client_LoggedInError(object? sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            Indicator.IsRunning = false;
            App.client.LoggedInError -= Client_LoggedInError;
            App.client.LoggedInSuccessfully -= Client_LoggedInSuccessfully;

            // Any EventArgs that is not a LoginEventArgs makes this cast throw.
            LoginEventArgs args = (LoginEventArgs)e;
            // Only the first matching branch shows an alert, so unknown credentials take priority
            // over an attached exception. An expired account is reported only when
            // CanConnectIfExpired is false.
            if (args.ZugangsdatenUnbekannt)
            {
                DisplayAlert("Login", Strings.TranslateWordFromDE("Zugangsdaten unbekannt"), "OK");
            }
            else if (args.exception != null)
            {
                DisplayAlert("Login", args.exception.Message, "OK");
            }
            else if (args.Info != null && args.Info.Gesperrt == true)
            {
                DisplayAlert("Login", Strings.TranslateWordFromDE("Zugang gesperrt"), "OK");
            }
            else if (args.Info != null && args.Info.Expired == true && args.Info.CanConnectIfExpired == false)
            {
                DisplayAlert("Login", Strings.TranslateWordFromDE("Zugang ist abgelaufen"), "OK");
            }
            else
            {
                DisplayAlert("Login", Strings.TranslateWordFromDE("Unbekannter Fehler"), "OK");
            }
            // This is sent whatever the cause, without awaiting the alert.
            MessagingCenter.Send<object>(this, "UserMustLoggin");
        });
    }
}
