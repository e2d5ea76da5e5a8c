/*
 * Shows the details of one car, taken from the page's BindingContext, and offers actions on it:
 * calling the seller, deleting, parking, opening it in the browser, and opening the image and
 * analysis pages. OnAppearing casts the context into the car field and refills every label and the
 * image, extras and phone collections. It clears each collection before refilling it, so repeated
 * appearances do not pile up entries. The event handlers all use that car field, so they depend on
 * OnAppearing having run first.
 */
using SolroNex.Shared;
using SolroNex.Shared.Translators;
using Language = SolroNex.Shared.Language;
using System.Collections.ObjectModel;

namespace ElnoDor.App.Views.SubViews;

public partial class FahrzeugPage : ContentPage
{
    public ObservableCollection<string> ImageUrls = new();
    /// <summary>
    /// Set from BindingContext in OnAppearing and read by every handler below.
    /// </summary>
    Car car;

    //Extras
    public ObservableCollection<string> Extras = new();

    //Listen
    public ObservableCollection<SolroNex.Shared.TelefonItem> Phones = new();

    /// <summary>
    /// Read on each appearance to enable the park toolbar item, and passed on to the image page.
    /// </summary>
    public bool ShowParking = false;
    public FahrzeugPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The analysis grid is shown to beta-tester accounts only.
        GridAnalyse.IsVisible = App.client.Info.BetaTester;

        // A BindingContext that is not a Car throws here; a null one fails at the next car access.
        car = (Car)BindingContext;

        LabelInfo.IsVisible = false;
        if (App.client.Info.Expired)
        {
            LabelInfo.IsVisible = true;
        }
        

        ToolbarItemParken.IsEnabled = ShowParking;

        // The carousel is hidden when the first image URL is the placeholder value or empty.
        if (car.ErstesBildUrl.Equals(Car.keinBildVorlage) || car.ErstesBildUrl.Equals(""))
        {
            //Bild entfernen...
            ImageCarousel.IsVisible = false;
        }
        else
        {
            ImageCarousel.IsVisible = true;
        }

        //Alle Bilder...
        ImageUrls.Clear();
        // The clear above keeps a second appearance from doubling the images.
        foreach (var item in car.bildUrl)
        {
            ImageUrls.Add(item);
        }

        ImageCarousel.ItemsSource = ImageUrls;

        LabelModell.Text = car.herstellerModellString;

        // mwst marks a price that includes VAT. The net setting divides it by 1.19, so 11,900 is
        // shown as 10,000 with the "Netto" word.
        if (car.mwst)
        {
            if (App.SettingNettoPreisAnzeigen==true)
            {
                LabelPreis.Text = (car.preis / 1.19).ToString("N0") + " € " + Language.Strings.TranslateWordFromDE("Netto");
            }
            else
            {
                LabelPreis.Text = car.preis.ToString("N0") + " € " + Language.Strings.TranslateWordFromDE("MwSt.");
            }
            
        }
        else
        {
            LabelPreis.Text = car.preis.ToString("N0") + " €";
        }

        //Labels ausblenden
        LabelAktualisiert.IsVisible = false;
        // The old-price label shows only when the car is updated and its price changed.
        LabelAlterPreis.IsVisible = false;

        if (car.aktualisiert)
        {
            LabelAktualisiert.IsVisible = true;

            if (car.preisAktualisiert)
            {
                LabelAlterPreis.IsVisible = true;
                LabelAlterPreis.Text = car.AlterPreis.ToString("N0") + " €";
            }

        }

        LabelDatum.Text = car.datum.ToString();
        LabelKategorie.Text = car.kategorie;
        // The "#,##0" format adds the current culture's group separators, so 123456 becomes
        // "123,456 km" in English formatting.
        LabelKilometerstand.Text = car.kilometer.ToString("#,##0") + " km";
        LabelErstzulassung.Text = car.erstzulassung;
        LabelTueren.Text = car.tueren;

        // A seat count of 0 means unknown and is shown as "-".
        if (car.numberOfSeats != 0)
        {
            LabelSize.Text = car.numberOfSeats.ToString();
        }
        else
        {
            LabelSize.Text = "-";
        }


        // The translated word gets a leading space so it can be appended directly to the colour.
        string metallic = "";
        if (car.metallic)
        {
            metallic = " " + Language.Strings.TranslateWordFromDE("metallic");
        }
        LabelFarbe.Text = car.farbeString + metallic;

        //Ausstattung CollectionView...
        Extras.Clear();
        foreach (var item in car.BesonderheitenList)
        {
            // Extras are stored as German words and translated one by one for display.
            Extras.Add(Language.Strings.TranslateWordFromDE(item));
        }

        ExtrasListview.ItemsSource = Extras;

        LabelBechreibung.Text = car.beschreibung;
        LabelVerkaufer.Text = new EnumSellerTypeTranslator(car.sellerType).ToString();
        LabelName.Text = car.name;
        // Formatted as land, hyphen, postcode, space, town.
        LabelOrt.Text = car.land + "-" + car.plz + " " + car.ort;


        //Phone CollectionView...
        Phones.Clear();
        // Only numbers of type Telefon are listed; faxes are left out.
        foreach (var item in car.telefon)
        {
            if (item.typ == Telefontyp.Telefon)
            {
                Phones.Add(item);
            }
                
        }
        PhonesListview.ItemsSource = Phones;

        //LabelUnfall...
        LabelBeschaedigung.Text = "-";
        // Text and colour are reset first so a non-accident car never keeps the red mark from an
        // earlier binding.
        LabelBeschaedigung.BackgroundColor = Colors.Transparent;
        if (car.IsUnfall)
        {
            LabelBeschaedigung.Text = "Ja";
            LabelBeschaedigung.BackgroundColor = Colors.Red;
        }
    }

    /// <summary>
    /// Navigates to the absolute LizenzPage route without awaiting it.
    /// </summary>
    private void OnLabelInfoTapped(object sender, EventArgs e)
    {
        Shell.Current.GoToAsync($"//LizenzPage");

        
    }


    /// <summary>
    /// Passes on ShowParking so the image page knows about parking as well.
    /// </summary>
    private async void CarouselViewImage_Tapped(object sender, EventArgs e)
    {
        //PopUp_Bilder_Anzeigen

        await Navigation.PushAsync(new ImageCarouselWithThumbnailPage(car, ShowParking));
    }

    private void OnPhoneButtonClicked(object sender, EventArgs e)
    {
        try
        {
            // The number comes from the button's CommandParameter, the TelefonItem, dialled as its
            // call string; a null parameter throws here and is only logged.
            Services.PhoneDialer.CallPhone(((TelefonItem)((Button)sender).CommandParameter).ToCallString());
        }
        catch (Exception ex)
        {
            App.AddLog("FahrzeugPage.OnPhoneButtonClicked()", ex.Message);
        }
    }

    private async void OnDeleteClicked(object sender, EventArgs e)
    {
        try
        {
            // Once the delete returns, the whole stack is popped; if it throws, the error is
            // logged and the page stays open.
            App.client.DeleteCar(car);
            await Navigation.PopToRootAsync();
        }
        catch (Exception f)
        {
            App.AddLog("OnDeleteClicked()", f.Message);
        }
        
    }

    private async void OnParkingClicked(object sender, EventArgs e)
    {
        //Ins Parkhaus verschoben und die Daten entfernen..
        try
        {
            // Navigation waits for parking to finish; a failure is logged and the user stays on
            // this page.
            await App.client.ParkCarAsync(car);
            await Navigation.PopToRootAsync();
        }
        catch (Exception f)
        {
            App.AddLog("OnParkingClicked()", f.Message);
        }

        
    }

    private async void OnOpenUrlClicked(object sender, EventArgs e)
    {
        try
        {
            await App.OpenInBrowser(car);
        }
        catch (Exception f)
        {
            App.AddLog("OnOpenUrlClicked()", f.Message);
        }
        

    }

    /// <summary>
    /// Every uncheck is turned back to checked. Setting true when the box is already true changes
    /// nothing, so the handler does not loop.
    /// </summary>
    private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        (sender as CheckBox).IsChecked = true;
    }

    private async void ButtonVergleichbareAbzeigen_Clicked(object sender, EventArgs e)
    {
        try
        {
            // The analysis page gets the car shown here.
            await Navigation.PushAsync(new AnalysePage(car));
        }
        catch (Exception f)
        {
            App.AddLog("OnAnalyseClicked()", f.Message);
        }
    }
}
