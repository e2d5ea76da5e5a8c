/*
 * Collects a registration form, checks its fields in order and stops at the first failing check
 * with a translated alert. When every check passes, the trimmed values go to
 * App.client.RegisterAsync. Each known non-OK result shows its own alert. OK stores the trimmed
 * email and password in the public fields, navigates to the login route and sends
 * "LoginAfterRegister". Any exception, including the one raised for an unlisted result, is logged
 * through App.AddLog and shown as an error alert.
 */
using ElnoDor.App.Resources.Languages;
using SolroNex.Shared;
using SolroNex.Shared.Language;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace ElnoDor.App.Views;

public partial class RegistrierenPage : ContentPage
{
	/// <summary>
	/// Stay null until a registration returns OK, then hold the trimmed email and password that
	/// were sent.
	/// </summary>
	public string Username;
	public string Password;

    public RegistrierenPage()
	{
		InitializeComponent();
    }

	private async void OnRegistrierenClicked(object sender, EventArgs e)
	{
		// A field left empty or cleared again (null or "") fails these checks.
		if (string.IsNullOrEmpty(NameEntry.Text) || string.IsNullOrEmpty(VornameEntry.Text))
		{
			await DisplayAlert(Strings.TranslateWordFromDE("Registrieren"), Strings.TranslateWordFromDE("Bitte Vorname / Name eingeben!"), "OK");
			return;
		}
		if (string.IsNullOrEmpty(EntryPlz.Text) || string.IsNullOrEmpty(EntryOrt.Text) || PikerLand.SelectedItem == null || string.IsNullOrEmpty(StrasseEntry.Text))
		{
			await DisplayAlert(Strings.TranslateWordFromDE("Registrieren"), Strings.TranslateWordFromDE("Bitte Strasse / Plz / Ort / Land eingeben!"), "OK");
			return;
		}
        if (string.IsNullOrEmpty(PhoneEntry.Text))
        {
            await DisplayAlert(Strings.TranslateWordFromDE("Registrieren"), Strings.TranslateWordFromDE("Bitte Ihre Telefonnummer eingeben!"), "OK");
            return;
        }
        // Only null is tested here, so empty strings pass on. An empty email then fails
        // IsValidEmail, and an empty password fails the length check below.
        if (EmailEntry.Text == null || PasswordEntry.Text == null || PasswordEntryRepeat.Text == null)
		{
			await DisplayAlert(Strings.TranslateWordFromDE("Registrieren"), Strings.TranslateWordFromDE("Bitte Email / Password eingeben!"), "OK");
			return;
		}
		if (!IsValidEmail(EmailEntry.Text))
		{
			await DisplayAlert(Strings.TranslateWordFromDE("Registrieren"), Strings.TranslateWordFromDE("Email ist ungültig!"), "OK");
			return;
		}
		// Length is counted after trimming, so "  abc  " counts as 3 and is rejected; the trimmed
		// password is also what gets sent.
		if (PasswordEntry.Text.Trim().Length < 6)
		{
			await DisplayAlert(Strings.TranslateWordFromDE("Registrieren"), Strings.TranslateWordFromDE("Passwort muss mindestens 6 zeichen haben"), "OK");
			return;
		}
		// This comparison uses the untrimmed texts and is case-sensitive, so "abcdef " and
		// "abcdef" count as different here.
		if (PasswordEntry.Text.Equals(PasswordEntryRepeat.Text) == false)
		{
			await DisplayAlert(Strings.TranslateWordFromDE("Registrieren"), Strings.TranslateWordFromDE("Passwort stimmt mit Passwort wiederholung nicht überein!"), "OK");
			return;
		}
        try
        {
            // Every text field is trimmed before sending, and the country is the picker item's
            // ToString().
            EnumRegResult _retval = await App.client.RegisterAsync(EmailEntry.Text.Trim(), PasswordEntry.Text.Trim(), VornameEntry.Text.Trim(), NameEntry.Text.Trim(), StrasseEntry.Text.Trim(), EntryPlz.Text.Trim(), EntryOrt.Text.Trim(), PikerLand.SelectedItem.ToString(),
                PhoneEntry.Text.Trim());
            if (_retval == EnumRegResult.AlreadyRegistered)
            {
                await DisplayAlert("", Strings.TranslateWordFromDE("Sie haben sich bereits registriert!"), "OK");
                return;
            }
            else if (_retval == EnumRegResult.DeviceIDError)
            {
                await DisplayAlert("", Strings.TranslateWordFromDE("Fehler: R1, bitte melden Sie sich beim Support!"), "OK");
                return;
            }
            else if (_retval == EnumRegResult.EmailAddressError)
            {
                await DisplayAlert("", Strings.TranslateWordFromDE("Email ist ungültig!"), "OK");
                return;
            }
            else if (_retval == EnumRegResult.PasswordError)
            {
                await DisplayAlert("", Strings.TranslateWordFromDE("Sie haben einen ungültigen Passwort eingegeben!"), "OK");
                return;
            }
            else if (_retval == EnumRegResult.AlreadyExist)
            {
                await DisplayAlert("", Strings.TranslateWordFromDE("Sie haben sich bereits registriert!"), "OK");
                return;
            }
            else if (_retval == EnumRegResult.OK)
            {
                Username = EmailEntry.Text.Trim();
                Password = PasswordEntry.Text.Trim();
                await DisplayAlert(Strings.TranslateWordFromDE("Registrieren"), Strings.TranslateWordFromDE("Sie haben sich erfolgreich registriert!"), "OK");
                // Navigation is awaited before the message is sent, so the message goes out only
                // after the login route has been reached.
                await Shell.Current.GoToAsync("//LoginPage");
                MessagingCenter.Send<object>(this, "LoginAfterRegister");
                return;
            }
            // Only reached by a result not handled above; the catch below turns it into an error
            // alert showing the enum name.
            throw new Exception(SolroNex.Shared.Language.Strings.TranslateWordFromDE("Unbekannte antwort") + ": " + _retval.ToString());
        }
        catch (Exception ex)
        {
            App.AddLog("RegistrierenPage.OnRegistrierenClicked()", ex.Message);
            await DisplayAlert(Strings.TranslateWordFromDE("Fehler!"), ex.Message, "OK");
        }
    }

    // Check if email address is valid
    bool IsValidEmail(string email)
    {
        try
        {
            // Create a email address object
            MailAddress emailAddress = new MailAddress(email);

            // Create a regular expression object
            Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");

            // Match email with regular expression
            Match match = regex.Match(email);

            // Return if email is valid
            return (emailAddress.Address == email && match.Success);
        }
        catch
        {
            // Null, empty or malformed input makes the MailAddress constructor throw, so it is
            // reported as invalid instead of failing.
            return false;
        }
    }
}
