/*
 * Drives sign-in: credentials come from the entries, from the registration page via a message, or
 * from a scanned code, and all three paths end in OnLoginClicked, which calls App.client.Login.
 * The result arrives later through the client's success and error events. On success the page
 * stores the credentials and broadcasts "UserLoggedIn". On error it shows a single alert.
 */
using ElnoDor.App.Views.SubViews;

using SolroNex.Shared;

using static ElnoDor.App.Views.SubViews.BarCodeScannerPage;

namespace ElnoDor.App.Views;

public partial class LoginPage : ContentPage
{
    public LoginPage()
    {
        InitializeComponent();

        // These handlers are detached only on success, so after a failed attempt they stay
        // attached for the next try.
        App.client.LoggedInError += Client_LoggedInError;
        App.client.LoggedInSuccessfully += Client_LoggedInSuccessfully;

        UsernameEntry.Text = App.client.Username;
        PasswordEntry.Text = App.client.Password;


        // The sender is cast to RegistrierenPage, so only that page may send this message. Its
        // values are trimmed and then logged in as if the button had been tapped.
        MessagingCenter.Subscribe<object>(this, "LoginAfterRegister", (sender) =>
        {
            RegistrierenPage page = (RegistrierenPage)sender;
            UsernameEntry.Text = page.Username?.Trim();
            PasswordEntry.Text = page.Password?.Trim();

            OnLoginClicked(ButtonLogin, EventArgs.Empty);
        });

    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Sent on every appearance, not only the first.
        MessagingCenter.Send<object>(this, "HideLoadingPage");
    }

    private void OnLoginClicked(object sender, EventArgs e)
    {
        // A null or whitespace-only field stops here. For example, a username of "  " trims to ""
        // and triggers the alert.
        if (UsernameEntry.Text == null || UsernameEntry.Text.Trim().Equals("") || PasswordEntry.Text == null || PasswordEntry.Text.Trim().Equals(""))
        {
            DisplayAlert("Login", SolroNex.Shared.Language.Strings.TranslateWordFromDE("Bitte Zugangsdaten eingeben!"), "OK");
            return;
        }

        UsernameEntry.Unfocus();
        PasswordEntry.Unfocus();

        // Text is passed untrimmed. The indicator keeps spinning until one of the client event
        // handlers stops it.
        App.client.Login(UsernameEntry.Text, PasswordEntry.Text);
        Indicator.IsRunning = true;
    }

    private void OnSmartLoginClicked(object sender, EventArgs e)
    {
        // In login mode, the scanner reports credentials through OnLoginDetected.
        BarCodeScannerPage barCodeScannerPage = new BarCodeScannerPage(EnumFor.Login);
        barCodeScannerPage.OnLoginDetected += Scanner_OnLoginDetected;
        Navigation.PushAsync(barCodeScannerPage);
    }
    private void Scanner_OnLoginDetected(string Username, string Password)
    {
        // The entries are updated on the main thread, because the scanner callback is not
        // guaranteed to run there.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            UsernameEntry.Text = Username;
            PasswordEntry.Text = Password;

            OnLoginClicked(ButtonLogin, EventArgs.Empty);
        });

    }

    private async void OnRegistrierenClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync($"//{nameof(RegistrierenPage)}");
    }

    private void Client_LoggedInSuccessfully(object? sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Detaching here keeps a later login event from re-running these handlers on this
            // page.
            App.client.LoggedInError -= Client_LoggedInError;
            App.client.LoggedInSuccessfully -= Client_LoggedInSuccessfully;
            Indicator.IsRunning = false;

            // The stored values come from the client, not from the entries; the password goes to
            // secure storage, and a plain one left by an older version is removed.
            Preferences.Set("username", App.client.Username);
            Preferences.Remove("password");
            await SecureStorage.Default.SetAsync("password", App.client.Password);

            MessagingCenter.Send<object>(this, "UserLoggedIn");
        });
    }

    private void Client_LoggedInError(object? sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            Indicator.IsRunning = false;

            // The cast assumes the error event always carries LoginEventArgs.
            LoginEventArgs args = (LoginEventArgs)e;

            // The first matching case wins: unknown credentials, then an exception message, then
            // locked, then expired. Anything else gets the generic message.
            if (args.ZugangsdatenUnbekannt == true)
            {
                DisplayAlert("Login", SolroNex.Shared.Language.Strings.TranslateWordFromDE("Zugangsdaten unbekannt"), "OK");
                return;
            }

            if (args.exception != null)
            {
                DisplayAlert("Login", args.exception.Message, "OK");
                return;
            }

            if (args.Info != null && args.Info.Gesperrt == true)
            {
                DisplayAlert("Login", SolroNex.Shared.Language.Strings.TranslateWordFromDE("Zugang gesperrt"), "OK");
                return;
            }

            // An expired account is reported only when CanConnectIfExpired is false.
            if (args.Info != null && args.Info.Expired == true && args.Info.CanConnectIfExpired == false)
            {
                DisplayAlert("Login", SolroNex.Shared.Language.Strings.TranslateWordFromDE("Zugang ist abgelaufen"), "OK");
                return;
            }

            DisplayAlert("Login", SolroNex.Shared.Language.Strings.TranslateWordFromDE("Unbekannter Fehler"), "OK");
            return;
        });
    }
}
