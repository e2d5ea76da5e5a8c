/*
 * Keeps the page's filterEdit object in step with its input controls: each handler runs on one
 * control's change event and writes that control's current value into one filterEdit field, so the
 * object always holds the latest edit without re-reading the controls later. Pickers unwrap the
 * selected translator item into its enum Value, numeric entries are parsed as integers, and text
 * entries and toggles are copied across unchanged. No handler checks ranges or compares the From
 * and To pairs, so a lower bound above its upper bound is stored as typed.
 */
using SolroNex.Shared;
using SolroNex.Shared.Translators;
using System;
using System.Runtime.CompilerServices;

namespace ElnoDor.App.Views.SubViews
{
    public partial class FilterItemPage : Microsoft.Maui.Controls.ContentPage
    {
        /// <summary>
        /// Runs on every selection change, including when the selection is cleared; the selected
        /// item is used as an EnumUmweltplaketteTranslator wrapper whose Value is the enum stored
        /// on the filter.
        /// </summary>
        private void PickerUmweltplakette_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerUmweltplakette.SelectedItem != null)
            {
                this.filterEdit.umweltplakette = (PickerUmweltplakette.SelectedItem as EnumUmweltplaketteTranslator).Value;
            }
            else
            {
                // default(...) is the enum's zero value, so a cleared picker leaves the same field
                // state as choosing an item whose Value is zero.
                this.filterEdit.umweltplakette = default(EnumUmweltplakette);
            }
        }

        private void PickerSchadstoffklasse_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerSchadstoffklasse.SelectedItem != null)
            {
                this.filterEdit.schadstoffklasse = (PickerSchadstoffklasse.SelectedItem as EnumSchadstoffklasseTranslator).Value;
            }
            else
            {
                this.filterEdit.schadstoffklasse = default(EnumSchadstoffklasse);
            }
        }

        /// <summary>
        /// Same null-to-default rule as the pickers above; this picker writes the aktualisierte
        /// field.
        /// </summary>
        private void PickerGeanderteinserate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerGeanderteinserate.SelectedItem != null)
            {
                this.filterEdit.aktualisierte = (PickerGeanderteinserate.SelectedItem as EnumAuswahlTranslator).Value;
            }
            else
            {
                this.filterEdit.aktualisierte = default(EnumAuswahl);
            }
        }

        /// <summary>
        /// The text is copied on every keystroke, so Name holds whatever the entry shows, including
        /// nothing once it is cleared.
        /// </summary>
        private void EntryFiltername_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.filterEdit.Name = EntryFiltername.Text;
        }

        private void EntryKM_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The TryParse result is ignored and the method writes straight into the filter field,
            // setting it to 0 whenever parsing fails. Empty text, letters such as "12a",
            // separators such as "1.000" or a value beyond int range such as "3000000000" all
            // leave umkreisKm at 0, not at its previous value. Surrounding spaces and a leading
            // sign are accepted, so "-5" is stored as -5.
            int.TryParse(EntryKM.Text, out this.filterEdit.umkreisKm);
        }

        private void EntryPlz_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The postcode is kept as text and not parsed, so leading zeros such as "01067" are
            // preserved.
            this.filterEdit.umkreisPlz = EntryPlz.Text;
        }

        private void EntryPriceFrom_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same TryParse rule: typing "1" and then "1x" stores 1 on the first keystroke and 0
            // on the second.
            int.TryParse(EntryPriceFrom.Text, out this.filterEdit.preisVon);
        }

        private void EntryPriceTo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Mirrors the handler above for the upper price bound.
            int.TryParse(EntryPriceTo.Text, out this.filterEdit.preisBis);
        }

        private void EntryKilometersFrom_TextChanged(object sender, TextChangedEventArgs e)
        {
            int.TryParse(EntryKilometersFrom.Text, out this.filterEdit.kilometerVon);
        }

        private void EntryKilometersTo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int.TryParse(EntryKilometersTo.Text, out this.filterEdit.kilometerBis);
        }

        private void EntryErstzulassungFrom_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Expects a bare year: "2015" stores 2015, while "03/2015" fails to parse and stores
            // 0.
            int.TryParse(EntryErstzulassungFrom.Text, out this.filterEdit.erstzulassungVonJahr);
        }

        private void EntryErstzulassungTo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int.TryParse(EntryErstzulassungTo.Text, out this.filterEdit.erstzulassungBisJahr);
        }

        private void EntryLeistungFrom_TextChanged(object sender, TextChangedEventArgs e)
        {
            int.TryParse(EntryLeistungFrom.Text, out this.filterEdit.leistungVon);
        }

        private void EntryLeistungTo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int.TryParse(EntryLeistungTo.Text, out this.filterEdit.leistungBis);
        }

        private void EntrySizeFrom_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The Size controls write seatsFrom and seatsTo; a failed parse stores 0, as in the
            // other numeric entries.
            int.TryParse(EntrySizeFrom.Text, out this.filterEdit.seatsFrom);
        }

        private void EntrySizeTo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int.TryParse(EntrySizeTo.Text, out this.filterEdit.seatsTo);

        }

        /// <summary>
        /// Each switch handler copies ToggledEventArgs.Value, the switch's new state, into one flag
        /// on filterEdit, so turning a switch off writes false rather than leaving the field
        /// untouched.
        /// </summary>
        private void SwitchAbs_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Abs = e.Value;
        }

        private void SwitchAllradantrieb_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Allradantrieb = e.Value;
        }

        private void SwitchAnhaengerkupplung_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Anhaengerkupplung = e.Value;
        }

        private void SwitchBehindertengerecht_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Behindertengerecht = e.Value;
        }

        private void SwitchEinparkhilfe_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Einparkhilfe = e.Value;
        }

        private void SwitchElFensterheber_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.el_fensterheber = e.Value;
        }

        private void SwitchWegfahrsperre_Toggled(object sender, ToggledEventArgs e)
        {
            // The switch and field names differ here, so searching for the control name alone does
            // not lead to el_wegfahrsperre.
            this.filterEdit.el_wegfahrsperre = e.Value;
        }

        private void SwitchHuAuNeu_Toggled(object sender, ToggledEventArgs e)
        {
            // Only HuNeu is set here, even though the switch name mentions both HuAu and Neu.
            this.filterEdit.HuNeu = e.Value;
        }

        private void SwitchIsofix_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Isofix = e.Value;
        }

        private void SwitchLedScheinwerfer_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.LEDScheinwerfer = e.Value;
        }

        private void SwitchLeichtmetallfelgen_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Leichtmetallfelgen = e.Value;
        }

        private void SwitchNavigation_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Navigationsystem = e.Value;
        }

        private void SwitchNotbremsassistent_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Notbremsassistent = e.Value;
        }

        private void SwitchPanoramaDach_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.PanoramaDach = e.Value;
        }

        private void SwitchPartikelfilter_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Partikelfilter = e.Value;
        }

        private void SwitchSchiebedach_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Schiebedach = e.Value;
        }

        private void SwitchSitzheizung_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Sitzheizung = e.Value;
        }

        private void SwitchSportpaket_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Sportpaket = e.Value;
        }

        private void SwitchSpurhalteassistent_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Spurhalteassistent = e.Value;
        }

        private void SwitchStabilitätskontrolleESP_Toggled(object sender, ToggledEventArgs e)
        {
            // The handler name is spelled with an umlaut, while the field it sets is spelled
            // Stabilitaetskontrolle.
            this.filterEdit.Stabilitaetskontrolle = e.Value;
        }

        private void SwitchStandheizung_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Standheizung = e.Value;
        }

        private void SwitchTaxi_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Taxi = e.Value;
        }

        private void SwitchTempomat_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Tempomat = e.Value;
        }

        private void SwitchXenonscheinwerfer_Toggled(object sender, ToggledEventArgs e)
        {
            this.filterEdit.Xenonscheinwerfer = e.Value;
        }

        private void SwitchZentralverriegelung_Toggled(object sender, ToggledEventArgs e)
        {
            // The field is spelled Zentralverrigelung, unlike the switch name, which matters when
            // searching for it.
            this.filterEdit.Zentralverrigelung = e.Value;
        }

        private void SwitchFilterAktiv_Toggled(object sender, ToggledEventArgs e)
        {
            // The switch only maps to Aktiv or Inaktiv, so any other StatusItem value the filter
            // held is overwritten on the first toggle.
            this.filterEdit.Status = e.Value == true ? StatusItem.Aktiv : StatusItem.Inaktiv;
        }

        private void CheckBoxUndBlickieren_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Checkbox handlers copy CheckedChangedEventArgs.Value, the new checked state; the
            // control named UndBlickieren sets the UNDBlockeren field.
            this.filterEdit.UNDBlockeren = e.Value;
        }

        private void CheckBoxUndSuchen_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Same pattern for the UNDSuchen flag; unchecking the box stores false.
            this.filterEdit.UNDSuchen = e.Value;
        }
    }
}
