/*
 * Shows the App-level settings in the page's controls when the page is built, and writes each
 * control change straight back to the matching App setting. The background-notification switch is
 * the exception: it shows on when the client's device token is non-empty, and toggling it sends
 * either this device's token or an empty string through the client.
 */
using ElnoDor.App.Resources.Languages;
using ElnoDor.Shared;
using SolroNex.Shared;
using Microsoft.Maui.Controls.Shapes;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Switch = Microsoft.Maui.Controls.Switch;

namespace ElnoDor.App.Views;

public partial class SettingsPage : ContentPage
{
    public SettingsPage()
    {
        InitializeComponent();

        SwitchNeueFahrzeugeOben.IsToggled = App.SettingNeueFahrzeugeOben;
        SwitchAutomatischScrollen.IsToggled = App.SettingAutomatischScrollen;
        SwitchSound.IsToggled = App.SettingSound;
        SwitchVibration.IsToggled = App.SettingVibration;
        // No setting is read for this switch: an empty DeviceToken means notifications are off.
        SwitchHintergrundBenachrichtigungen.IsToggled = !App.client.DeviceToken.Equals("");
        EntryPlz.Text = App.SettingPLZ;
        PikerLand.SelectedItem = App.SettingLand;
        SwitchNettoPreisAnzeigen.IsToggled = App.SettingNettoPreisAnzeigen;
    }

    private void SwitchNeueFahrzeugeOben_Toggled(object sender, ToggledEventArgs e)
    {
        App.SettingNeueFahrzeugeOben = e.Value;
    }

    private void SwitchAutomatischScrollen_Toggled(object sender, ToggledEventArgs e)
    {
        App.SettingAutomatischScrollen = e.Value;
    }

    private async void SwitchHintergrundBenachrichtigungen_Toggled(object sender, ToggledEventArgs e)
    {
        try
        {
            // An empty string unregisters the device. A failed send is only logged, and the switch
            // keeps its new position.
            if (e.Value == true)
                await App.client.SendDeviceTokenForNotificationsAsync(Client.ThisDeviceTokeString);
            else
                await App.client.SendDeviceTokenForNotificationsAsync("");
        }
        catch (Exception ex)
        {
            App.AddLog("SwitchHintergrundBenachrichtigungen_Toggled()", ex.Message);
        }
    }

    private void SwitchSound_Toggled(object sender, ToggledEventArgs e)
    {
        App.SettingSound = e.Value;
    }

    private void SwitchVibration_Toggled(object sender, ToggledEventArgs e)
    {
        App.SettingVibration = e.Value;
    }

    private void EntryPlz_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Assigned on every text change, with no validation at this point.
        App.SettingPLZ = e.NewTextValue;
    }

    private void PikerLand_SelectedIndexChanged(object sender, EventArgs e)
    {
        // When nothing is selected, SelectedItem is null and App.SettingLand keeps its previous
        // value.
        if (PikerLand.SelectedItem is not null)
            App.SettingLand = PikerLand.SelectedItem.ToString();
    }

    private void SwitchNettoPreisAnzeigen_Toggled(object sender, ToggledEventArgs e)
    {
        App.SettingNettoPreisAnzeigen = e.Value;
    }
}
