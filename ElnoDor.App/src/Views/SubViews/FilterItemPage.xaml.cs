/*
 * Lets the user edit one FilterItem. The constructor clones the given filter into filterEdit, and
 * SetValuesToControls copies every filterEdit value into the page's entries, labels, switches and
 * pickers. Picker handlers write single choices back into filterEdit. Multi-value fields such as
 * categories, models, fuels, colours, interior, sellers, sites and search or block terms are
 * edited through MultiSelectPage, which gets the same filterEdit instance and causes the whole
 * page to be refilled when it closes. OnSaveClicked copies the working copy into the original
 * filter, sends it to App.client as a new or updated filter depending on its ID, and then leaves
 * the page.
 */
using System;
using System.Collections.Generic;
using SolroNex.Shared;
using SolroNex.Shared.Translators;
using Microsoft.Maui.Controls;

namespace ElnoDor.App.Views.SubViews;

public partial class FilterItemPage : ContentPage
{
    // The filter given, and the working copy the controls and MultiSelectPage edit until Save.
    FilterItem filterOriginal;
    FilterItem filterEdit;

    /// <summary>
    /// Order matters here: the controls created by InitializeComponent must exist before they are
    /// filled, and filterEdit must be set before SetValuesToControls reads it. Every edit on this
    /// page targets the object returned by Clone. filterOriginal is written only in OnSaveClicked.
    /// </summary>
    public FilterItemPage(FilterItem filter)
    {
        InitializeComponent();
        filterOriginal = filter;
        filterEdit = filter.Clone();
        SetValuesToControls();
    }

    /// <summary>
    /// Rebuilds every control from filterEdit, including fresh ItemsSource lists for all enum
    /// pickers. It runs once at construction and again each time a MultiSelectPage opened from this
    /// page disappears.
    /// </summary>
    private void SetValuesToControls()
    {
        // The switch is on only when Status equals StatusItem.Aktiv; any other status shows it
        // off.
        SwitchFilterAktiv.IsToggled = filterEdit.Status == SolroNex.Shared.StatusItem.Aktiv;
        EntryFiltername.Text = filterEdit.Name;
        // The category text goes through the shared Converter helpers instead of the comma loop
        // used for the other list labels.
        CategoryLabel.Text = SolroNex.Shared.Converter.NullStringCaption(SolroNex.Shared.Converter.FromStringList_ToString(filterEdit.kategorie));
        // Manufacturers are looked up by the enum member name of the stored vehicle type
        // (fahrzeug.ToString()), and the stored hersteller string is then preselected in that
        // list.
        PikerHersteller.ItemsSource = ResourceManager.Hersteller(filterEdit.fahrzeug.ToString());
        PikerHersteller.SelectedItem = filterEdit.hersteller;
        ModellLabel.Text = "";
        // Each model is appended with a separator, so ["A", "B"] shows as "A, B, " with the
        // trailing separator kept. An empty list leaves the label empty.
        foreach (string model in filterEdit.modelle)
        {
            ModellLabel.Text += model + ", ";
        }
        if (ModellLabel.Text.Equals(""))
            ModellLabel.Text = "";

        // listVehicle and selectedValue are reused by every picker block below. Each block builds
        // a new list with one translator wrapper per enum member and remembers the wrapper whose
        // value equals the stored field.
        var listVehicle = new List<BaseEnumTranslator>();
        BaseEnumTranslator selectedValue = null;
        foreach (var item in Enum.GetValues(typeof(EnumVehicleMainType)))
        {
            var fill = new EnumVehicleMainTypeTranslator((EnumVehicleMainType)item);
            listVehicle.Add(fill);
            // The zero-valued member is listed but never preselected. If fahrzeug holds it,
            // selectedValue stays null and the picker shows no choice.
            if ((EnumVehicleMainType)item == filterEdit.fahrzeug && (byte)(EnumVehicleMainType)item != 0)
                selectedValue = fill;
        }
        PikerFahrzeug.ItemsSource = listVehicle;
        PikerFahrzeug.SelectedItem = selectedValue;

        listVehicle = new List<BaseEnumTranslator>();
        foreach (var item in Enum.GetValues(typeof(EnumTypeOfVehicle)))
        {
            var fill = new EnumTypeOfVehicleTranslator((EnumTypeOfVehicle)item);
            listVehicle.Add(fill);
            // As in the vehicle picker, a match on the zero-valued member does not assign
            // selectedValue.
            if ((EnumTypeOfVehicle)item == filterEdit.typeOfVehicle && (byte)(EnumTypeOfVehicle)item != 0)
                selectedValue = fill;
        }
        PikerFahrzeugart.ItemsSource = listVehicle;
        PikerFahrzeugart.SelectedItem = selectedValue;

        // Numeric bounds are shown only when positive, and 0 or below leaves the entry empty. For
        // example, preisVon 0 shows "" and preisVon 15000 shows "15000". The same rule repeats for
        // kilometres, registration years, power, seats and radius.
        if (filterEdit.preisVon > 0)
            EntryPriceFrom.Text = filterEdit.preisVon.ToString();
        else
            EntryPriceFrom.Text = "";

        if (filterEdit.preisBis > 0)
            EntryPriceTo.Text = filterEdit.preisBis.ToString();
        else
            EntryPriceTo.Text = "";

        listVehicle = new List<BaseEnumTranslator>();
        foreach (var item in Enum.GetValues(typeof(EnumMwst)))
        {
            var fill = new EnumMwstTranslator((EnumMwst)item);
            listVehicle.Add(fill);
            if ((EnumMwst)item == filterEdit.VAT)
                selectedValue = fill;
        }
        PikerMwsT.ItemsSource = listVehicle;
        // Any (not chosen) is listed in the picker but shown as no selection. Clearing the picker
        // maps back to it in PikerMwsTSelected.
        if (filterEdit.VAT != EnumMwst.Any)
            PikerMwsT.SelectedItem = selectedValue;
        else
            PikerMwsT.SelectedItem = null;

        if (filterEdit.kilometerVon > 0)
            EntryKilometersFrom.Text = filterEdit.kilometerVon.ToString();
        else
            EntryKilometersFrom.Text = "";

        if (filterEdit.kilometerBis > 0)
            EntryKilometersTo.Text = filterEdit.kilometerBis.ToString();
        else
            EntryKilometersTo.Text = "";

        if (filterEdit.erstzulassungVonJahr > 0)
            EntryErstzulassungFrom.Text = filterEdit.erstzulassungVonJahr.ToString();
        else
            EntryErstzulassungFrom.Text = "";

        if (filterEdit.erstzulassungBisJahr > 0)
            EntryErstzulassungTo.Text = filterEdit.erstzulassungBisJahr.ToString();
        else
            EntryErstzulassungTo.Text = "";

        if (filterEdit.leistungVon > 0)
            EntryLeistungFrom.Text = filterEdit.leistungVon.ToString();
        else
            EntryLeistungFrom.Text = "";

        if (filterEdit.leistungBis > 0)
            EntryLeistungTo.Text = filterEdit.leistungBis.ToString();
        else
            EntryLeistungTo.Text = "";

        if (filterEdit.seatsFrom > 0)
            EntrySizeFrom.Text = filterEdit.seatsFrom.ToString();
        else
            EntrySizeFrom.Text = "";

        if (filterEdit.seatsTo > 0)
            EntrySizeTo.Text = filterEdit.seatsTo.ToString();
        else
            EntrySizeTo.Text = "";

        TreibstoffLabel.Text = "";
        // Each fuel is wrapped in its translator, and string concatenation uses that object's
        // ToString for the displayed text.
        foreach (EnumFuelType item in filterEdit.kraffstoffe)
        {
            TreibstoffLabel.Text += new EnumFuelTypeTranslator(item) + ", ";
        }
        if (TreibstoffLabel.Text.Equals(""))
            TreibstoffLabel.Text = "";

        listVehicle = new List<BaseEnumTranslator>();
        foreach (var item in Enum.GetValues(typeof(EnumTransmission)))
        {
            var fill = new EnumTransmissionTranslator((EnumTransmission)item);
            listVehicle.Add(fill);
            if ((EnumTransmission)item == filterEdit.transmission)
                selectedValue = fill;
        }
        PikerGetriebe.ItemsSource = listVehicle;
        PikerGetriebe.SelectedItem = selectedValue;

        FarbeLabel.Text = "";
        foreach (string item in filterEdit.farben)
        {
            // Colours are stored as strings, but they are displayed through ColorTranslator in the
            // same way.
            FarbeLabel.Text += new ColorTranslator(item) + ", ";
        }
        if (FarbeLabel.Text.Equals(""))
            FarbeLabel.Text = "";

        // OnSaveClicked reads the metallic value back from this switch, not from filterEdit.
        SwitchMetallic.IsToggled = filterEdit.farbeMetallic;

        listVehicle = new List<BaseEnumTranslator>();
        foreach (var item in Enum.GetValues(typeof(EnumTueren)))
        {
            var fill = new EnumTuerenTranslator((EnumTueren)item);
            listVehicle.Add(fill);
            if ((EnumTueren)item == filterEdit.tueren)
                selectedValue = fill;
        }
        PickerDoors.ItemsSource = listVehicle;
        PickerDoors.SelectedItem = selectedValue;

        listVehicle = new List<BaseEnumTranslator>();
        foreach (var item in Enum.GetValues(typeof(EnumAuswahl)))
        {
            var fill = new EnumAuswahlTranslator((EnumAuswahl)item);
            listVehicle.Add(fill);
            if ((EnumAuswahl)item == filterEdit.unfall)
                selectedValue = fill;
        }
        PikerUnfall.ItemsSource = listVehicle;
        PikerUnfall.SelectedItem = selectedValue;

        listVehicle = new List<BaseEnumTranslator>();
        foreach (var item in Enum.GetValues(typeof(EnumAirConditioner)))
        {
            var fill = new EnumAirConditionerTranslator((EnumAirConditioner)item);
            listVehicle.Add(fill);
            if ((EnumAirConditioner)item == filterEdit.airConditioner)
                selectedValue = fill;
        }
        PickerKlimatisierung.ItemsSource = listVehicle;
        PickerKlimatisierung.SelectedItem = selectedValue;

        InnenausstattungLabel.Text = "";
        foreach (EnumInterior item in filterEdit.Interior)
        {
            InnenausstattungLabel.Text += new EnumInteriorTranslator(item) + ", ";
        }
        // Only the interior label falls back to the text "(beliebig)" when its list is empty; the
        // other list labels stay blank.
        if (InnenausstattungLabel.Text.Equals(""))
            InnenausstattungLabel.Text = "(beliebig)";

        listVehicle = new List<BaseEnumTranslator>();
        foreach (var item in Enum.GetValues(typeof(EnumUmweltplakette)))
        {
            var fill = new EnumUmweltplaketteTranslator((EnumUmweltplakette)item);
            listVehicle.Add(fill);
            if ((EnumUmweltplakette)item == filterEdit.umweltplakette)
                selectedValue = fill;
        }
        PickerUmweltplakette.ItemsSource = listVehicle;
        PickerUmweltplakette.SelectedItem = selectedValue;

        listVehicle = new List<BaseEnumTranslator>();
        foreach (var item in Enum.GetValues(typeof(EnumSchadstoffklasse)))
        {
            var fill = new EnumSchadstoffklasseTranslator((EnumSchadstoffklasse)item);
            listVehicle.Add(fill);
            if ((EnumSchadstoffklasse)item == filterEdit.schadstoffklasse)
                selectedValue = fill;
        }
        PickerSchadstoffklasse.ItemsSource = listVehicle;
        PickerSchadstoffklasse.SelectedItem = selectedValue;

        AnbieterLabel.Text = "";
        foreach (EnumSellerType item in filterEdit.anbieter)
        {
            AnbieterLabel.Text += new EnumSellerTypeTranslator(item) + ", ";
        }
        if (AnbieterLabel.Text.Equals(""))
            AnbieterLabel.Text = "";

        listVehicle = new List<BaseEnumTranslator>();
        // Country entries come ready-made from ResourceManager.Länder() and are matched on their
        // Key string against filterEdit.land, not on an enum value.
        foreach (var item in SolroNex.Shared.ResourceManager.Länder())
        {
            listVehicle.Add(item);
            if (item.Key == filterEdit.land)
                selectedValue = item;
        }
        PickerLand.ItemsSource = listVehicle;
        PickerLand.SelectedItem = selectedValue;

        if (filterEdit.umkreisKm > 0)
            EntryKM.Text = filterEdit.umkreisKm.ToString();
        else
            EntryKM.Text = "";

        EntryPlz.Text = filterEdit.umkreisPlz;

        SeitenLabel.Text = "";
        foreach (string item in filterEdit.Börsen)
        {
            SeitenLabel.Text += item + ", ";
        }
        if (SeitenLabel.Text.Equals(""))
            SeitenLabel.Text = "";

        listVehicle = new List<BaseEnumTranslator>();
        // EnumAuswahl is used a second time here, for the aktualisierte field. This picker gets
        // its own new list instance, separate from the one given to PikerUnfall.
        foreach (var item in Enum.GetValues(typeof(EnumAuswahl)))
        {
            var fill = new EnumAuswahlTranslator((EnumAuswahl)item);
            listVehicle.Add(fill);
            if ((EnumAuswahl)item == filterEdit.aktualisierte)
                selectedValue = fill;
        }
        PickerGeanderteinserate.ItemsSource = listVehicle;
        PickerGeanderteinserate.SelectedItem = selectedValue;

        VolltextSuchenLabel.Text = "";
        foreach (string item in filterEdit.Suchen)
        {
            VolltextSuchenLabel.Text += item + ", ";
        }
        if (VolltextSuchenLabel.Text.Equals(""))
            VolltextSuchenLabel.Text = "";
        CheckBoxUndSuchen.IsChecked = filterEdit.UNDSuchen;

        VolltextBlockierenLabel.Text = "";
        foreach (string item in filterEdit.Blockieren)
        {
            VolltextBlockierenLabel.Text += item + ", ";
        }
        if (VolltextBlockierenLabel.Text.Equals(""))
            VolltextBlockierenLabel.Text = "";
        CheckBoxUndBlickieren.IsChecked = filterEdit.UNDBlockeren;


        // The equipment switches mirror the filter flags one to one. OnSaveClicked copies these
        // flags from filterEdit, not from the switches.
        SwitchAbs.IsToggled = filterEdit.Abs;
        SwitchAllradantrieb.IsToggled = filterEdit.Allradantrieb;
        SwitchAnhaengerkupplung.IsToggled = filterEdit.Anhaengerkupplung;
        SwitchBehindertengerecht.IsToggled = filterEdit.Behindertengerecht;
        SwitchEinparkhilfe.IsToggled = filterEdit.Einparkhilfe;
        SwitchElFensterheber.IsToggled = filterEdit.el_fensterheber;
        SwitchWegfahrsperre.IsToggled = filterEdit.el_wegfahrsperre;
        SwitchHuAuNeu.IsToggled =  filterEdit.HuNeu;
        SwitchIsofix.IsToggled = filterEdit.Isofix;
        SwitchLedScheinwerfer.IsToggled =filterEdit.LEDScheinwerfer;
        SwitchLeichtmetallfelgen.IsToggled = filterEdit.Leichtmetallfelgen;
        SwitchNavigation.IsToggled = filterEdit.Navigationsystem;
        SwitchNotbremsassistent.IsToggled =filterEdit.Notbremsassistent;
        SwitchPanoramaDach.IsToggled = filterEdit.PanoramaDach;
        SwitchPartikelfilter.IsToggled = filterEdit.Partikelfilter;
        SwitchSchiebedach.IsToggled = filterEdit.Schiebedach;
        SwitchSitzheizung.IsToggled = filterEdit.Sitzheizung;
        SwitchSportpaket.IsToggled = filterEdit.Sportpaket;
        SwitchSpurhalteassistent.IsToggled = filterEdit.Spurhalteassistent;
        SwitchStabilitätskontrolleESP.IsToggled = filterEdit.Stabilitaetskontrolle;
        SwitchStandheizung.IsToggled = filterEdit.Standheizung;
        SwitchTaxi.IsToggled = filterEdit.Taxi;
        SwitchTempomat.IsToggled = filterEdit.Tempomat;
        SwitchXenonscheinwerfer.IsToggled = filterEdit.Xenonscheinwerfer;
        SwitchZentralverriegelung.IsToggled = filterEdit.Zentralverrigelung;

    }

    /// <summary>
    /// Reloads the manufacturer list for the newly chosen type before storing the type. Clearing
    /// the picker stores EnumVehicleMainType.Any.
    /// </summary>
    private void PikerFahrzeugSelected(object sender, EventArgs e)
    {
        ChangeSource();
        if (PikerFahrzeug.SelectedItem != null)
            filterEdit.fahrzeug = ((EnumVehicleMainTypeTranslator)PikerFahrzeug.SelectedItem).Value;
        else
            filterEdit.fahrzeug = EnumVehicleMainType.Any;
    }

    /// <summary>
    /// Reads the type straight from the picker, so it does not depend on filterEdit.fahrzeug having
    /// been updated yet. With no selection, the previous manufacturer list stays in place.
    /// </summary>
    private void ChangeSource()
    {
        if(PikerFahrzeug.SelectedItem!=null)
        {
            // The picked type's enum name is passed to ResourceManager.Hersteller as the key, the
            // same way SetValuesToControls passes filterEdit.fahrzeug.ToString().
            string mainType = ((EnumVehicleMainTypeTranslator)PikerFahrzeug.SelectedItem).Value.ToString();
            PikerHersteller.ItemsSource = ResourceManager.Hersteller(mainType);
        }
    }

    /// <summary>
    /// Copies filterEdit into filterOriginal field by field. The filter name and farbeMetallic are
    /// the exceptions and are read from their controls.
    /// </summary>
    private async void OnSaveClicked(object sender, EventArgs e)
    {
        filterOriginal.Name = EntryFiltername.Text;
        filterOriginal.Status = filterEdit.Status;
        filterOriginal.hersteller = filterEdit.hersteller;
        filterOriginal.fahrzeug = filterEdit.fahrzeug;
        // List fields are cleared and refilled rather than reassigned, so filterOriginal keeps its
        // own list objects and any holder of those lists sees the new contents.
        filterOriginal.kategorie.Clear();
        filterOriginal.kategorie.AddRange(filterEdit.kategorie);
        filterOriginal.modelle.Clear();
        filterOriginal.modelle.AddRange(filterEdit.modelle);
        filterOriginal.typeOfVehicle = filterEdit.typeOfVehicle;
        filterOriginal.preisVon = filterEdit.preisVon;
        filterOriginal.preisBis = filterEdit.preisBis;
        filterOriginal.VAT = filterEdit.VAT;
        filterOriginal.kilometerVon = filterEdit.kilometerVon;
        filterOriginal.kilometerBis = filterEdit.kilometerBis;
        filterOriginal.erstzulassungVonJahr = filterEdit.erstzulassungVonJahr;
        filterOriginal.erstzulassungBisJahr = filterEdit.erstzulassungBisJahr;
        filterOriginal.leistungVon = filterEdit.leistungVon;
        filterOriginal.leistungBis = filterEdit.leistungBis;
        filterOriginal.seatsFrom = filterEdit.seatsFrom;
        filterOriginal.seatsTo = filterEdit.seatsTo;
        filterOriginal.kraffstoffe.Clear();
        filterOriginal.kraffstoffe.AddRange(filterEdit.kraffstoffe);
        filterOriginal.transmission = filterEdit.transmission;
        filterOriginal.farben.Clear();
        filterOriginal.farben.AddRange(filterEdit.farben);
        filterOriginal.farbeMetallic = SwitchMetallic.IsToggled;
        filterOriginal.tueren = filterEdit.tueren;
        filterOriginal.unfall = filterEdit.unfall;
        filterOriginal.airConditioner = filterEdit.airConditioner;
        filterOriginal.Interior.Clear();
        filterOriginal.Interior.AddRange(filterEdit.Interior);
        filterOriginal.schadstoffklasse = filterEdit.schadstoffklasse;
        filterOriginal.umweltplakette = filterEdit.umweltplakette;
        filterOriginal.anbieter.Clear();
        filterOriginal.anbieter.AddRange(filterEdit.anbieter);
        filterOriginal.land = filterEdit.land;
        filterOriginal.umkreisKm = filterEdit.umkreisKm;
        filterOriginal.umkreisPlz = filterEdit.umkreisPlz;
        filterOriginal.Börsen.Clear();
        filterOriginal.Börsen.AddRange(filterEdit.Börsen);
        filterOriginal.aktualisierte = filterEdit.aktualisierte;
        filterOriginal.Allradantrieb = filterEdit.Allradantrieb;
        filterOriginal.Abs = filterEdit.Abs;
        filterOriginal.Anhaengerkupplung = filterEdit.Anhaengerkupplung;
        filterOriginal.Behindertengerecht = filterEdit.Behindertengerecht;
        filterOriginal.Einparkhilfe = filterEdit.Einparkhilfe;
        filterOriginal.el_fensterheber = filterEdit.el_fensterheber;
        filterOriginal.el_wegfahrsperre = filterEdit.el_wegfahrsperre;   
        filterOriginal.HuNeu = filterEdit.HuNeu;
        filterOriginal.Isofix = filterEdit.Isofix;
        filterOriginal.LEDScheinwerfer = filterEdit.LEDScheinwerfer;
        filterOriginal.Leichtmetallfelgen = filterEdit.Leichtmetallfelgen;
        filterOriginal.Navigationsystem = filterEdit.Navigationsystem;
        filterOriginal.Notbremsassistent = filterEdit.Notbremsassistent;
        filterOriginal.PanoramaDach = filterEdit.PanoramaDach;
        filterOriginal.Partikelfilter = filterEdit.Partikelfilter;
        filterOriginal.Schiebedach = filterEdit.Schiebedach;
        filterOriginal.Sitzheizung = filterEdit.Sitzheizung;
        filterOriginal.Sportpaket = filterEdit.Sportpaket;
        filterOriginal.Spurhalteassistent = filterEdit.Spurhalteassistent;
        filterOriginal.Stabilitaetskontrolle = filterEdit.Stabilitaetskontrolle;
        filterOriginal.Standheizung = filterEdit.Standheizung;
        filterOriginal.Taxi = filterEdit.Taxi;
        filterOriginal.Tempomat = filterEdit.Tempomat;
        filterOriginal.Xenonscheinwerfer = filterEdit.Xenonscheinwerfer;
        filterOriginal.Zentralverrigelung = filterEdit.Zentralverrigelung;
        filterOriginal.UNDSuchen = filterEdit.UNDSuchen;
        filterOriginal.Suchen.Clear();
        filterOriginal.Suchen.AddRange(filterEdit.Suchen);
        filterOriginal.UNDBlockeren = filterEdit.UNDBlockeren;
        filterOriginal.Blockieren.Clear();
        filterOriginal.Blockieren.AddRange(filterEdit.Blockieren);

        // All fields are copied before any client call is made. If a call throws, filterOriginal
        // already holds the edits, and PopAsync is not reached.
        if (filterOriginal.ID <= 0)
            // true -> neu angelegt , false = update
            await App.client.AddFilterAsync(filterOriginal);
        else
        {
            // AfterUpdated runs on the original only after the awaited update has completed.
            await App.client.UpdateFilterAsync(filterOriginal);
            filterOriginal.AfterUpdated();
        }

        // The page is left only after the add or update has finished.
        await Navigation.PopAsync();
    }

    /// <summary>
    /// Opens MultiSelectPage without animation and hands it filterEdit itself, so its choices land
    /// directly in the working copy. The Disappearing handler is attached to this one dialog
    /// instance after the push completes. When the dialog goes away, the handler refills every
    /// control from filterEdit so the label texts show the new lists.
    /// </summary>
    private async System.Threading.Tasks.Task ShowDialogForSelection(MultiSelectPage.EnumSelectionFor forType)
    {
        var multiSelectPage = new MultiSelectPage(forType, filterEdit);
        await Navigation.PushModalAsync(multiSelectPage, false);
        multiSelectPage.Disappearing += (s, args) => {
            // For example:update ui after screen is not current
            SetValuesToControls();
        };
    }

    /// <summary>
    /// Each tapped label opens the MultiSelectPage mode that matches the list it shows.
    /// </summary>
    private async void OnCategoryLabelTapped(object sender, EventArgs e)
    {
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.Kategorie);
    }

    private async void OnModellLabelTapped(object sender, EventArgs e)
    {
        // Stores the currently shown manufacturer into filterEdit before the model dialog opens,
        // so the MultiSelectPage for Modell receives it with the working copy. With no selection,
        // the earlier hersteller value stays.
        if (PikerHersteller.SelectedItem != null)
        {
            filterEdit.hersteller = PikerHersteller.SelectedItem.ToString();
        }
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.Modell);
    }

    private async void OnTreibstoffLabelTapped(object sender, EventArgs e)
    {
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.Kraffstoff);
    }

    private async void OnFarbeLabelTapped(object sender, EventArgs e)
    {
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.Farben);
    }

    private async void OnInnenausstattungLabelTapped(object sender, EventArgs e)
    {
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.Innenaustattung);
    }

    private async void OnAnbieterLabelTapped(object sender, EventArgs e)
    {
        // hack -> because focus not work after resume the app 
        AnbieterLabel.Focus();
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.Anbieter);
    }

    private async void OnVolltextSuchenTapped(object sender, TappedEventArgs e)
    {
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.VolltextSuchen);
    }

    private async void OnVolltextBlockierenTapped(object sender, TappedEventArgs e)
    {
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.VolltextBlockieren);
    }

    private async void OnSeitenTapped(object sender, TappedEventArgs e)
    {
        await ShowDialogForSelection(MultiSelectPage.EnumSelectionFor.Börsen);
    }

    /// <summary>
    /// A cleared picker stores an empty string rather than null.
    /// </summary>
    private void PikerHerstellerSelected(object sender, EventArgs e)
    {
        if (PikerHersteller.SelectedItem != null)
            filterEdit.hersteller = PikerHersteller.SelectedItem.ToString();
        else
            filterEdit.hersteller = "";
    }

    private void PikerFahrzeugartSelected(object sender, EventArgs e)
    {
        // No selection stores default, the enum's zero member, which SetValuesToControls never
        // preselects for this picker.
        if (PikerFahrzeugart.SelectedItem != null)
           filterEdit.typeOfVehicle = ((EnumTypeOfVehicleTranslator)PikerFahrzeugart.SelectedItem).Value;
        else
            filterEdit.typeOfVehicle = default;
    }
   
    /// <summary>
    /// No selection stores Any so that it round-trips with the check in
    /// SetValuesToControls.
    /// </summary>
    private void PikerMwsTSelected(object sender, EventArgs e)
    {
        // The picker can hold the Any wrapper itself, since it is part of the list, and choosing
        // it stores Any the same way as clearing does.
        if (PikerMwsT.SelectedItem != null)
            filterEdit.VAT = ((EnumMwstTranslator)PikerMwsT.SelectedItem).Value;
        else
            filterEdit.VAT = EnumMwst.Any;
    }

    private void PikerGetriebeSelected(object sender, EventArgs e)
    {
        // This handler and the enum pickers below reset to default, the zero member, when cleared.
        // Unlike the two vehicle pickers, their zero member can be preselected when it is the
        // stored value.
        if (PikerGetriebe.SelectedItem != null)
            filterEdit.transmission = ((EnumTransmissionTranslator)PikerGetriebe.SelectedItem).Value;
        else
            filterEdit.transmission = default;
    }

    private void PikerTuerenSelected(object sender, EventArgs e)
    {
        // PickerDoors is filled with EnumTueren wrappers in SetValuesToControls, so this cast
        // matches those items.
        if (PickerDoors.SelectedItem != null)
            filterEdit.tueren = ((EnumTuerenTranslator)PickerDoors.SelectedItem).Value;
        else
            filterEdit.tueren = default;
    }

    private void PikerUnfallfahrzeugSelected(object sender, EventArgs e)
    {
        // The accident picker and PickerGeanderteinserate use the same EnumAuswahl wrapper type,
        // but this handler writes only the unfall field.
        if (PikerUnfall.SelectedItem != null)
            filterEdit.unfall = ((EnumAuswahlTranslator)PikerUnfall.SelectedItem).Value;
        else
            filterEdit.unfall = default;
    }

    private void PikerKlimatisierungSelected(object sender, EventArgs e)
    {
        if (PickerKlimatisierung.SelectedItem != null)
            filterEdit.airConditioner = ((EnumAirConditionerTranslator)PickerKlimatisierung.SelectedItem).Value;
        else
            filterEdit.airConditioner = default;
    }

    private void PikerLandSelected(object sender, EventArgs e)
    {
        // The list holds the country objects from ResourceManager.Länder(). The cast to
        // LandTranslator reads the same Key that SetValuesToControls matched against, and a
        // cleared picker stores "".
        if (PickerLand.SelectedItem != null)
            filterEdit.land = ((LandTranslator)PickerLand.SelectedItem).Key;
        else
            filterEdit.land = "";
    }
}
