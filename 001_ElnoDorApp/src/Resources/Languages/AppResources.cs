using System.Globalization;

namespace ElnoDor.App.Resources.Languages
{
    /// <summary>
    /// The texts the pages name through x:Static: German, English when the device language is en.
    /// </summary>
    public static class AppResources
    {
        static string T(string de, string en) => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en" ? en : de;

        public static string AppNameString => T("FenvoNix Autosuchprogramm", "FenvoNix car search");
        public static string AppShellRegistrieren => T("Registrieren", "Register");
        public static string AppShellSuchfilter => T("Suchfilter", "Search filters");
        public static string AppShellErgebnisse => T("Ergebnisse", "Results");
        public static string AppShellParkplatz => T("Parkplatz", "Parking lot");
        public static string AppShellLizenz => T("Lizenz", "Licence");
        public static string AppShellTelefonie => T("Telefonie", "Telephony");
        public static string AppShellEinstellungen => T("Einstellungen", "Settings");
        public static string ErgebnissePage_Schaden => T("Schaden", "Damaged");
        public static string ParkplatzPage_Schaden => T("Schaden", "Damaged");
        public static string LizenzPage_Titel => T("Lizenz", "Licence");
        public static string LizenzPage_IhreLizenzZugang => T("Ihr Lizenz-Zugang", "Your licence");
        public static string LizenzPage_Kundennummer => T("Kundennummer:", "Customer number:");
        public static string LizenzPage_AngemeldetAls => T("Angemeldet als:", "Logged in as:");
        public static string LizenzPage_Suche => T("Suche:", "Search:");
        public static string LizenzPage_Lizenz => T("Lizenz:", "Licence:");
        public static string LizenzPage_BezahltBis => T("Bezahlt bis:", "Paid until:");
        public static string LizenzPage_LizenzKaufen => T("Lizenz kaufen", "Buy a licence");
        public static string LizenzPage_GoldZugang => T("Gold-Zugang", "Gold access");
        public static string LizenzPage_Geschwindigkeit => T("Geschwindigkeit:", "Speed:");
        public static string LizenzPage_Mittel => T("Mittel", "Medium");
        public static string LizenzPage_Suchfilter => T("Suchfilter:", "Search filters:");
        public static string LizenzPage_60Stueck => T("60 Stück", "60");
        public static string LizenzPage_Speicher => T("Speicher:", "Storage:");
        public static string LizenzPage_150Fahrzeuge => T("150 Fahrzeuge", "150 vehicles");
        public static string LizenzPage_1MonatGold => T("1 Monat Gold", "1 month Gold");
        public static string LizenzPage_JetztKaufen => T("Jetzt kaufen", "Buy now");
        public static string LoginPage_AutosuchprogrammFuerAlle => T("Das Autosuchprogramm für alle Händler", "The car search for every dealer");
        public static string LoginPage_Button_Login => T("Anmelden", "Login");
        public static string LoginPage_Button_Register => T("Registrieren", "Register");
        public static string LoginPage_Label_Custumer => T("Kunde", "Customer");
        public static string LoginPage_Label_Not_Registered => T("Noch nicht registriert?", "Not registered yet?");
        public static string LoginPage_Label_Password => T("Passwort", "Password");
        public static string LoginPage_Label_Username => T("Benutzername", "User name");
        public static string MultiSelectPage_Modelle => T("Modelle", "Models");
        public static string MultiSelectPage_Zuruck => T("Zurück", "Back");
        public static string RegistrierenPage_Button_Registrieren => T("Registrieren", "Register");
        public static string RegistrierenPage_Label_Email => T("E-Mail", "E-mail");
        public static string RegistrierenPage_Label_Land => T("Land", "Country");
        public static string RegistrierenPage_Label_Name => T("Name", "Last name");
        public static string RegistrierenPage_Label_Ort => T("Ort", "City");
        public static string RegistrierenPage_Label_Passwort => T("Passwort", "Password");
        public static string RegistrierenPage_Label_PasswortWiederholen => T("Passwort wiederholen", "Repeat password");
        public static string RegistrierenPage_Label_Plz => T("PLZ", "Postal code");
        public static string RegistrierenPage_Label_Strasse => T("Straße", "Street");
        public static string RegistrierenPage_Label_Telefonnummer => T("Telefonnummer", "Phone number");
        public static string RegistrierenPage_Label_Vorname => T("Vorname", "First name");
        public static string SettingsPage_Titel => T("Einstellungen", "Settings");
        public static string SettingsPage_Label_Liste => T("Liste", "List");
        public static string SettingsPage_Label_FahrzeugeOben => T("Neue Fahrzeuge oben anzeigen", "Show new vehicles on top");
        public static string SettingsPage_Label_Automatisch_Scrollen => T("Automatisch scrollen", "Scroll automatically");
        public static string SettingsPage_Label_Benachrichtigung => T("Benachrichtigung", "Notification");
        public static string SettingsPage_Label_HintergrundBenachrichtigungen => T("Hintergrund-Benachrichtigungen", "Background notifications");
        public static string SettingsPage_Label_Sound => T("Ton", "Sound");
        public static string SettingsPage_Label_Vibration => T("Vibration", "Vibration");
        public static string SettingsPage_Label_Entfernungs_Berechnung => T("Entfernungsberechnung", "Distance calculation");
        public static string SettingsPage_Label_Ihre_Postleitzahl => T("Ihre Postleitzahl", "Your postal code");
        public static string SettingsPage_Label_Land => T("Land", "Country");
        public static string SettingsPage_Label_WaehleEineOption => T("Wählen Sie eine Option", "Choose an option");
        public static string SettingsPage_Label_Sonstiges => T("Sonstiges", "Other");
        public static string SettingsPage_Label_NettoPreisAnzeigen => T("Nettopreise anzeigen", "Show net prices");
        public static string TelefoniePage_Label_StatusGetrennt => T("Status: getrennt", "Status: disconnected");
        public static string TelefoniePage_Label_IPNichtGekoppelt => T("IP: nicht gekoppelt", "IP: not paired");
        public static string TelefoniePage_Label_Verbinden => T("Verbinden", "Connect");
    }
}
