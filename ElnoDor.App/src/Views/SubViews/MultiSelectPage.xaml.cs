/*
 * A modal page that lets the user pick several values for one list of a FilterItem, chosen by
 * EnumSelectionFor. The constructor copies the filter's saved values, builds the options from
 * resources, enum translators or the filter itself, turns them into SelectionItem rows, and ticks
 * the rows already saved. For the model and free-text kinds, a text entry mirrors the ticked rows
 * as a comma-separated list, and two event handlers keep the entry and the ticks in step, using
 * flags so that neither undoes the other. The filter changes only on OK, which clears the chosen
 * list and refills it from the ticked rows plus any free words; Back closes the page without
 * touching the filter.
 */
using ElnoDor.App.Resources.Languages;
using SolroNex.Shared;
using SolroNex.Shared.Translators;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ElnoDor.App.Views.SubViews
{
    public partial class MultiSelectPage : ContentPage
    {
        /// <summary>
        /// Rows shown by the collection view. All adding and inserting happens in the constructor
        /// before this list becomes the ItemsSource; as a plain List it would not report later
        /// additions to the view.
        /// </summary>
        public List<SelectionItem> SelectionItems = new List<SelectionItem>();

        /// <summary>
        /// Each value picks one list of the FilterItem to edit, and with it where the options come
        /// from and which type OnOkClicked stores back.
        /// </summary>
        public enum EnumSelectionFor
        {
            Kategorie, Modell, Kraffstoff, Farben, Innenaustattung, Anbieter, VolltextSuchen, VolltextBlockieren, Börsen
        }
        public EnumSelectionFor SelectionFor;
        FilterItem filter;
        /// <summary>
        /// Options offered for the chosen kind. Entries are strings or enum/colour translators,
        /// depending on the branch taken in the constructor. LoadVorlageList copies them into
        /// SelectionItems.
        /// </summary>
        List<object> VorlageList = new List<object>();
        /// <summary>
        /// Set only for Modell, VolltextSuchen and VolltextBlockieren. These are the kinds that
        /// show the text row and keep words that match no row.
        /// </summary>
        bool useManuell = false;
        /// <summary>
        /// True while CheckBox_CheckedChanged rewrites the entry, so that EntryText_TextChanged
        /// ignores those programmatic text changes instead of re-deriving ticks from half-built
        /// text.
        /// </summary>
        bool CheckBoxCheckedChanged = false;
        /// <summary>
        /// Stays true until the end of the constructor, so tick changes made while filling the rows
        /// do not rewrite the entry.
        /// </summary>
        bool loading = true;
        /// <summary>
        /// True while EntryText_TextChanged sets IsSelected, so a CheckedChanged raised by those
        /// changes does not overwrite the text the user is typing.
        /// </summary>
        bool TextChanged = false;

        /// <summary>
        /// The order matters: saved values and options are collected first, LoadVorlageList builds
        /// and sizes the rows, then saved values are ticked, and the rows are bound last.
        /// </summary>
        public MultiSelectPage(EnumSelectionFor selectionFor, FilterItem f)
        {
            InitializeComponent();
            filter = f;
            SelectionFor = selectionFor;
            HorizontalStackLayoutModellText.IsVisible = false;

            // A copy of the filter's saved values for the chosen kind, used only to decide which
            // rows start ticked; the filter itself is not changed here.
            List<object> useList = new List<object>();
            if (selectionFor == EnumSelectionFor.Kategorie)
            {
                useList.AddRange(filter.kategorie);
                VorlageList.AddRange(ResourceManager.Kategorien(SolroNex.Shared.Converter.FahrzeugString(filter.fahrzeug)));
            }
            else if (selectionFor == EnumSelectionFor.Modell)
            {
                useManuell = true;
                useList.AddRange(filter.modelle);
                VorlageList.AddRange(ResourceManager.Modelle(SolroNex.Shared.Converter.FahrzeugString(filter.fahrzeug), filter.hersteller));
                // When the resources know no models for this vehicle and maker, the saved models
                // become the options, so they still appear as rows.
                if(VorlageList.Count==0)
                {
                    VorlageList.AddRange(filter.modelle);
                }

                HorizontalStackLayoutModellText.IsVisible = true;
                LineTop.IsVisible = true;
                LabelTextBezeichnung.Text = "Modelle: ";
                EntryText.Placeholder = "Modell1, Modell2, Modell3";
            }
            else if (selectionFor == EnumSelectionFor.Kraffstoff)
            {
                foreach (var k in filter.kraffstoffe)
                {
                    useList.Add(k);
                }
                // Every EnumFuelType value except Any becomes an option, wrapped in a translator
                // that gives the row its displayed text and its Value.
                List<BaseEnumTranslator> eList = new List<BaseEnumTranslator>();
                foreach (EnumFuelType ef in Enum.GetValues(typeof(EnumFuelType)))
                {
                    if (ef != EnumFuelType.Any)
                    {
                        var e = new EnumFuelTypeTranslator(ef);
                        eList.Add(e);
                    }

                }
                VorlageList.AddRange(eList);
            }
            else if (selectionFor == EnumSelectionFor.Farben)
            {
                useList.AddRange(filter.farben);
                foreach (var f2 in ResourceManager.Farben())
                {
                    VorlageList.Add(new ColorTranslator(f2));
                }
            }
            else if (selectionFor == EnumSelectionFor.Innenaustattung)
            {
                foreach (var k in filter.Interior)
                {
                    useList.Add(k);
                }
                List<BaseEnumTranslator> eList = new List<BaseEnumTranslator>();
                foreach (EnumInterior ei in Enum.GetValues(typeof(EnumInterior)))
                {
                    if (ei != EnumInterior.Any)
                    {
                        var e = new EnumInteriorTranslator(ei);
                        eList.Add(e);
                    }

                }
                VorlageList.AddRange(eList);
            }
            else if (selectionFor == EnumSelectionFor.Anbieter)
            {
                foreach (var k in filter.anbieter)
                {
                    useList.Add(k);
                }
                List<BaseEnumTranslator> eList = new List<BaseEnumTranslator>();
                foreach (EnumSellerType es in Enum.GetValues(typeof(EnumSellerType)))
                {
                    if (es != EnumSellerType.Any)
                    {
                        var e = new EnumSellerTypeTranslator(es);
                        eList.Add(e);
                    }
                }
                VorlageList.AddRange(eList);
            }
            else if (selectionFor == EnumSelectionFor.VolltextSuchen)
            {
                useManuell = true;
                useList.AddRange(filter.Suchen);
                // For free text, the saved words are both the saved values and the options. Each
                // therefore becomes a row that the later loops tick.
                VorlageList.AddRange(filter.Suchen);

                HorizontalStackLayoutModellText.IsVisible = true;
                LineTop.IsVisible = true;
                LabelTextBezeichnung.Text = "Suchen: ";
                EntryText.Placeholder = "Wort1, Wort2, Wort2";
            }
            else if (selectionFor == EnumSelectionFor.VolltextBlockieren)
            {
                useManuell = true;
                useList.AddRange(filter.Blockieren);
                VorlageList.AddRange(filter.Blockieren);

                HorizontalStackLayoutModellText.IsVisible = true;
                LineTop.IsVisible = true;
                LabelTextBezeichnung.Text = "Blockieren: ";
                EntryText.Placeholder = "Wort1, Wort2, Wort2";
            }
            else if (selectionFor == EnumSelectionFor.Börsen)
            {
                useList.AddRange(filter.Börsen);
                VorlageList.AddRange(ResourceManager.Börsen());

                if (App.client.Info.Konfiguration != null) //hier kommen noch die Boersen des Accounts dazu
                {
                    var konfBörsen = App.client.Info.Konfiguration.GetSupportedExtraSites();
                    foreach (var ks in konfBörsen)
                    {
                        VorlageList.Add(ks);
                    }
                }
            }

            // The bottom line is shown only when there is at least one option. The list itself is
            // hidden in LoadVorlageList when it is empty.
            if(VorlageList.Count>0)
            {
                LineBottom.IsVisible = true;
            }

            LoadVorlageList();

            // For free-text filters, saved values that are in the template are ticked, and those
            // that are not are added at the top as ticked items, so the user can still see and
            // untick them; then the entry shows them all. This runs after LoadVorlageList, so
            // these extra items are not counted in the list height.
            if (useManuell)//ungelistete Daten der Suchen dem Filter dem Selction hinzufügen und auswählen
            {
                foreach (string use in useList)
                {
                    bool contains = false;
                    foreach (var select in SelectionItems)
                    {
                        if (use.Equals(select.Value))
                        {
                            contains = true;
                            select.IsSelected = true;
                            break;
                        }
                    }
                    if (!contains)
                    {
                        SelectionItem si = new SelectionItem();
                        si.Text = use; si.Value = use; si.IsSelected = true;
                        SelectionItems.Insert(0, si);
                    }
                }
                FillManuallTexfield();
            }

            // This pass runs for every kind. It uses the row Value's Equals, so a saved value is
            // ticked only when it equals the Value set in LoadVorlageList in both type and value.
            // For free-text kinds, the earlier pass has already ticked these rows.
            foreach (var use in useList)
            {
                foreach (var select in SelectionItems)
                {
                    if (select.Value.Equals(use))
                    {
                        select.IsSelected = true;
                        break;
                    }
                }
            }

            // Bound only after every insert and tick, because the plain List gives the view no
            // change notifications.
            CollectionViewHersteller.ItemsSource = SelectionItems;

            // From here on, tick changes rebuild the entry text.
            loading = false;
        }

        /// <summary>
        /// Turns each option into an unticked row, then sizes the list and the page from the row
        /// count and the screen height.
        /// </summary>
        private void LoadVorlageList()
        {
            // The cap of 330 from XAML is lifted, so the HeightRequest set below is what sizes the
            // list.
            CollectionViewHersteller.MaximumHeightRequest = double.PositiveInfinity;
            foreach (var v in VorlageList)
            {
                SelectionItem si = new SelectionItem();
                // Only strings and the four translator types are recognised. Any other object
                // still becomes a row, but its Text and Value stay null.
                if (v is string) { si.Text = v.ToString(); si.Value = v; }
                else if (v is EnumFuelTypeTranslator) { var e = (EnumFuelTypeTranslator)v; si.Text = e.ToString(); si.Value = e.Value; }
                else if (v is ColorTranslator) { var c = (ColorTranslator)v; si.Text = c.ToString(); si.Value = c.Value; }
                else if (v is EnumInteriorTranslator) { var e = (EnumInteriorTranslator)v; si.Text = e.ToString(); si.Value = e.Value; }
                else if (v is EnumSellerTypeTranslator) { var e = (EnumSellerTypeTranslator)v; si.Text = e.ToString(); si.Value = e.Value; }
                si.IsSelected = false;
                SelectionItems.Add(si);
            }

            // Pixel height divided by density gives device-independent units. For example, 2400 px
            // at density 3.0 gives 800, so the list is capped at 800 / 1.4 ≈ 571.
            int displayInfoHeight = (int)(DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density);
            int usedHeight = 0;
            if (SelectionItems.Count > 0)
            {
                // At 45 per row, 5 rows request 225. 20 rows would need 900, which exceeds the 571
                // cap in the example above and is cut to 571.
                usedHeight = SelectionItems.Count * 45; // Height of each list item
                if (usedHeight > displayInfoHeight / 1.4)
                {
                    usedHeight = (int)(displayInfoHeight / 1.4);
                }
                CollectionViewHersteller.HeightRequest = usedHeight;
            }
            else
            {
                // With no rows, usedHeight stays 0, so the page height comes from the padding
                // alone.
                CollectionViewHersteller.IsVisible = false;
            }

            // The page may grow to the list height plus 130, plus 50 more when the text row is
            // shown. For example, 225 + 130 + 50 = 405 for five models.
            int stackPadding = 130;
            int maxHeight = usedHeight + stackPadding;
            if (HorizontalStackLayoutModellText.IsVisible)
            {
                maxHeight += 50;
            }

            VerticalStackLayoutMain.MaximumHeightRequest = maxHeight;
        }

        /// <summary>
        /// Writes every ticked item's Text into the entry as "a, b, " with a trailing separator.
        /// This only covers listed items; free words are appended by the caller. The text is set
        /// once, so its TextChanged sees all the ticked items.
        /// </summary>
        private void FillManuallTexfield()
        {
            string text = "";
            foreach (var selectionItem in SelectionItems)
            {
                if (selectionItem.IsSelected)
                {
                    text += selectionItem.Text + ", ";
                }
            }
            EntryText.Text = text;
        }

        /// <summary>
        /// Returns the comma-separated parts of Text, trimmed, that match neither a VorlageList
        /// entry exactly (case-sensitive) nor an item's Value ignoring case, as the entry ticks
        /// items, so they can be kept as free text.
        /// Empty parts, e.g. from a trailing ", ", are dropped. The (string) cast assumes
        /// VorlageList holds only strings, which the constructor gives only for Modell,
        /// VolltextSuchen and VolltextBlockieren, the cases where useManuell is set.
        /// </summary>
        private List<string> GetManuelleEinträge(string Text)//soll die Einträge in Entry.text ermitteln, die nicht in der Vorlage oder im SelectionItems gefunden wurden
        {
            // For example, "Golf, Polo, xyz, " splits into "Golf", " Polo", " xyz" and " "; after
            // trimming, the last part is empty and is skipped.
            var sl1 = Text.Split(",");
            List<string> manuel = new List<string>();
            foreach (var s in sl1)
            {
                string sm = s.Trim();
                if (sm.Length > 0)
                {
                    bool contains = false;
                    foreach (var v in VorlageList)
                    {
                        if (((string)v).Equals(sm))
                        {
                            contains = true;
                            break;
                        }
                    }
                    // Matching rows ignores case, so "golf" typed for a row whose Value is "Golf"
                    // is not treated as a free word.
                    foreach (SelectionItem si in SelectionItems)
                    {
                        if (si.Value.ToString().Equals(sm, StringComparison.OrdinalIgnoreCase))
                        {
                            contains = true;
                            break;
                        }
                    }
                    if (!contains)
                    {
                        manuel.Add(sm);
                    }
                }
            }
            return manuel;
        }

        private async void OnBackClicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync(false);
        }

        private async void OnOkClicked(object sender, EventArgs e)
        {
            // These four kinds store strings. Only the first three lines are skipped if l stays
            // null, which cannot happen for these four kinds.
            if (SelectionFor == EnumSelectionFor.Kategorie || SelectionFor == EnumSelectionFor.Modell || SelectionFor == EnumSelectionFor.VolltextSuchen || SelectionFor == EnumSelectionFor.VolltextBlockieren)
            {
                List<string> l = null; if (SelectionFor == EnumSelectionFor.Kategorie) { l = filter.kategorie; } else if (SelectionFor == EnumSelectionFor.Modell) { l = filter.modelle; } else if (SelectionFor == EnumSelectionFor.VolltextSuchen) { l = filter.Suchen; } else if (SelectionFor == EnumSelectionFor.VolltextBlockieren) { l = filter.Blockieren; }

                if (l != null)
                {
                    // The filter's own list is cleared and refilled in place: first the ticked
                    // rows in display order, then, for free-text kinds, the words in the entry
                    // that match no row or option.
                    l.Clear();
                    foreach (SelectionItem si in SelectionItems)
                    {
                        if (si.IsSelected && (si.Value != null)) { l.Add(si.Value.ToString()); }
                    }
                    if (useManuell)
                    {
                        l.AddRange(GetManuelleEinträge(EntryText.Text));
                    }
                }
            }
            else if (SelectionFor == EnumSelectionFor.Kraffstoff)
            {
                filter.kraffstoffe.Clear();
                foreach (SelectionItem si in SelectionItems)
                {
                    // The cast requires each ticked row's Value to be a boxed EnumFuelType, as the
                    // translator's Value supplies in LoadVorlageList.
                    if (si.IsSelected && (si.Value != null)) { filter.kraffstoffe.Add((EnumFuelType)si.Value); }
                }
            }
            else if (SelectionFor == EnumSelectionFor.Farben)
            {
                // Colours are stored as the string form of the translator's Value.
                filter.farben.Clear();
                foreach (SelectionItem si in SelectionItems)
                {
                    if (si.IsSelected && si.Value != null) { filter.farben.Add(si.Value.ToString()); }
                }
            }
            else if (SelectionFor == EnumSelectionFor.Innenaustattung)
            {
                filter.Interior.Clear();
                foreach (SelectionItem si in SelectionItems)
                {
                    // As with fuels, each ticked row's Value must be an EnumInterior for this
                    // cast.
                    if (si.IsSelected && si.Value != null) { filter.Interior.Add((EnumInterior)si.Value); }
                }
            }
            else if (SelectionFor == EnumSelectionFor.Anbieter)
            {
                filter.anbieter.Clear();
                foreach (SelectionItem si in SelectionItems)
                {
                    // Each ticked row's Value must be an EnumSellerType for this cast.
                    if (si.IsSelected && si.Value != null) { filter.anbieter.Add((EnumSellerType)si.Value); }
                }
            }
            else if (SelectionFor == EnumSelectionFor.Börsen)
            {
                filter.Börsen.Clear();
                foreach (SelectionItem si in SelectionItems)
                {
                    // Exchange rows are stored by their Value's string form, including any extra
                    // sites added from the account configuration.
                    if (si.IsSelected && si.Value != null) { filter.Börsen.Add(si.Value.ToString()); }
                }
            }

            ButtonOk.Focus();

            await Navigation.PopModalAsync(false);
        }

        /// <summary>
        /// Tapping a row's label flips the tick on the SelectionItem in its binding context.
        /// Senders that are not a Label, or labels bound to something else, are ignored.
        /// </summary>
        private void OnLabelTapped(object sender, EventArgs e)
        {
            var label = sender as Label;
            if (label != null)
            {
                var checkItem = label.BindingContext as SelectionItem;
                if (checkItem != null)
                {
                    checkItem.IsSelected = !checkItem.IsSelected;
                }
            }
        }

        /// <summary>
        /// Rebuilds the entry from the ticks while keeping any free words. For example, with "Golf,
        /// xyz, " in the entry, ticking Polo gives "Golf, Polo, " followed by "xyz, ".
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (!loading && !TextChanged)
            {
                // Skipped while the entry's Text is null. For free-text kinds, FillManuallTexfield
                // in the constructor has already set it, to at least an empty string.
                if (EntryText.Text != null)
                {
                    CheckBoxCheckedChanged = true;
                    // The old text is kept before FillManuallTexfield overwrites it, because the
                    // free words must be read from what the user had typed.
                    var text = EntryText.Text;
                    FillManuallTexfield();
                    if (useManuell)
                    {
                        foreach (var s in GetManuelleEinträge(text))
                        {
                            EntryText.Text += s + ", ";
                        }
                    }
                    CheckBoxCheckedChanged = false;
                }
            }
        }

        /// <summary>
        /// Each row is ticked exactly when its Value matches some comma-separated part, trimmed and
        /// ignoring case. While typing "golf, po", Golf is ticked and Polo is unticked until "polo"
        /// is complete. Free words tick nothing.
        /// </summary>
        private void EntryText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CheckBoxCheckedChanged)
            {
                TextChanged = true;
                var sl1 = e.NewTextValue.Split(",");

                foreach (SelectionItem si in SelectionItems)
                {
                    bool f = false;
                    foreach (string s1 in sl1)
                    {
                        string s = s1.Trim();
                        if (si.Value.ToString().Equals(s, StringComparison.OrdinalIgnoreCase))
                        {
                            si.IsSelected = true;
                            f = true;
                            break;
                        }
                    }
                    if (!f)
                    {
                        si.IsSelected = false;
                    }
                }
                TextChanged = false;
            }
        }

        /// <summary>
        /// A row of the list. Changes to Text and IsSelected are announced through PropertyChanged,
        /// so bound views update when code changes a tick.
        /// </summary>
        public class SelectionItem : INotifyPropertyChanged
        {
            private string _text;
            private bool _isSelected;

            /// <summary>
            /// Value is a plain property that raises no notification. It holds a string or an enum
            /// value, depending on the kind.
            /// </summary>
            public object Value { get; set; }

            public string Text
            {
                get => _text;
                set => SetProperty(ref _text, value);
            }

            public bool IsSelected
            {
                get => _isSelected;
                set => SetProperty(ref _isSelected, value);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Stores the value and raises PropertyChanged only when the value differs. Setting
            /// IsSelected to its current value therefore returns false and notifies nobody.
            /// </summary>
            protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
            {
                if (Equals(storage, value))
                {
                    return false;
                }

                storage = value;
                OnPropertyChanged(propertyName);
                return true;
            }
        }
    }
}
