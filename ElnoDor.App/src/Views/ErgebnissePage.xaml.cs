/*
 * Shows the client's found cars in a grid, keeps the page title's count current and reacts to
 * events the shared client raises. When new cars arrive, two timers act as one-shot delays. One
 * scrolls to the newest entry, but only while the page is on top; otherwise the scroll waits for
 * OnAppearing. The other refreshes the title and gives vibration or sound feedback. Timer and
 * client callbacks can run off the UI thread, so every UI change is posted to the main thread. Row
 * buttons delete, park, call or open a car, and sorting maps the translated action-sheet labels
 * back to sort keys.
 */
using SolroNex.Shared;
using SolroNex.Shared.Language;
using ElnoDor.App.Services;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Timers;
using Microsoft.Maui.Controls;
using ElnoDor.App.Resources.Languages;
using ElnoDor.App.Views.SubViews;
namespace ElnoDor.App.Views
{
	public partial class ErgebnissePage : ContentPage
	{
        /// <summary>
        /// A single detail page is reused for every car: only its BindingContext and ShowParking
        /// are replaced before each push.
        /// </summary>
        public FahrzeugPage CachedFahrzeugPage { get; private set; }
        /// <summary>
        /// True between OnAppearing and OnDisappearing; decides whether a new batch scrolls now or
        /// later.
        /// </summary>
        private bool onTop = false;
        /// <summary>
        /// Set after the first stop alert and never cleared here, so that alert appears at most
        /// once per page instance.
        /// </summary>
        private bool SearchStoppedMessageShowed = false;
        /// <summary>
        /// This initializer's timer is replaced in the constructor; only the replacement gets the
        /// Elapsed handler.
        /// </summary>
        private System.Timers.Timer timerScroll = new System.Timers.Timer();
        private System.Timers.Timer timerVibrateAndShowState = new System.Timers.Timer();
        /// <summary>
        /// Set when cars arrive while another page covers this one; OnAppearing consumes and clears
        /// it.
        /// </summary>
        bool scrollAfterOnTop = false;
        /// <summary>
        /// Written per batch or on reappearing, read later by the scroll callback on the main
        /// thread.
        /// </summary>
        bool animatedScroll = false;
        public ErgebnissePage()
        {
            InitializeComponent();

            // XAML bindings on this page resolve against the page's own properties.
            this.BindingContext = this;

            // The grid is bound to the client's collection itself, so adds, removes and in-place
            // sorting show up without copying.
            FahrzeugListview.ItemsSource = App.client.FoundCars;

            App.client.NewCarsReceived += NewCarsReceived;
            // These client events may fire off the UI thread; each handler posts its UI work to
            // the main thread.
            App.client.SearchStopped += (sender, args) => ClientSearchStopped();
            App.client.CarDeleted += (sender, e) => UpdateTitle();
            App.client.FoundCarsReloaded += (sender, e) => UpdateTitle();
            App.client.CarParked += (sender, e) => UpdateTitle();
            // Sets the count once at start, before any client event has fired.
            UpdateTitle();

            timerScroll = new System.Timers.Timer();
            // 700 ms lets a burst of batches end in one scroll, because the handler stops the
            // timer on its first tick.
            timerScroll.Interval = 700;
            timerScroll.Elapsed += OnTimerScrollElapsed;

            timerVibrateAndShowState = new System.Timers.Timer();
            timerVibrateAndShowState.Interval = 500;
            timerVibrateAndShowState.Elapsed += OnTimerVibrateAndShowState;

            App.client.LoggedOut += Client_LoggedOut;

            // Built once here so later taps only rebind it instead of constructing a new page.
            CachedFahrzeugPage = new FahrzeugPage();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            onTop = true;
            // Cars arrived while hidden; they may be many, so the delayed scroll jumps without
            // animation.
            if (scrollAfterOnTop)
            {
                animatedScroll = false;
                timerScroll.Start();
            }
            scrollAfterOnTop = false;
            // Tells the subscriber of "HideLoginPage" to remove the login page once the results
            // are visible.
            MessagingCenter.Send<object>(this, "HideLoginPage");
            // Orientation can change while another page is shown, so the column count is
            // recalculated here too.
            HandleSpanCount();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            onTop = false;
        }
        private void Client_LoggedOut(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The continuation runs on the UI context after the alert is dismissed and then
                // ends the process with exit code 0.
                DisplayAlert("FenvoNix Autosuchprogramm", Strings.TranslateWordFromDE("Sie wurden abgemeldet!"), "OK").ContinueWith((task) =>
                {
                    System.Environment.Exit(0);    // Nach Anzeigen der Meldung sofort Programm beenden (wg. Pause von "Ok")
                },
                TaskScheduler.FromCurrentSynchronizationContext());
            });
        }
        /// <summary>
        /// Called on every layout pass with a new size, which includes rotation.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            HandleSpanCount();
        }
        private void HandleSpanCount()
        {
            var width = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            var height = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

            // This measures the whole display in device-independent units, not the size the page
            // was given. Two columns appear only in landscape when the display is wider than 700.
            // This runs from OnSizeAllocated and OnAppearing, so a rotation relays out the grid.
            if(width > height && width > 700)
            {
                ((GridItemsLayout)FahrzeugListview.ItemsLayout).Span = 2;
            }
            else
            {
                ((GridItemsLayout)FahrzeugListview.ItemsLayout).Span = 1;
            }
        }
        private void UpdateTitle()
        {
            // Posted to the main thread so any thread can call it; with 12 cars the title reads
            // the translated "Ergebnisse" followed by " (12)".
            MainThread.BeginInvokeOnMainThread(() => { Title = Strings.TranslateWordFromDE("Ergebnisse") + " (" + App.client.FoundCars.Count + ")"; });
        }
        private void ClientSearchStopped()
		{
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Runs on the main thread, so a second stop event queued behind the first sees the
                // flag and shows nothing.
                if (SearchStoppedMessageShowed)
                    return;

                var title = Strings.TranslateWordFromDE("Die Suche wurde angehalten!");
                var message = "";

                // A reached car limit gives the storage-full text; any other reason gives the
                // licence text.
                if (App.client.Info.CountCarsReached)
                {
                    message = Strings.TranslateWordFromDE("Ihr Speicher ist voll, bitte löschen Sie einige Fahrzeuge!");
                }
                else
                {
                    message = Strings.TranslateWordFromDE("Bitte verlängern Sie Ihre Lizenz.");
                }
                DisplayAlert(title, message, "OK");

                // The alert is not awaited, so the flag is set as soon as the alert is shown.
                SearchStoppedMessageShowed = true;
            });
		}
        private void NewCarsReceived(object sender, EventArgs e)
        {
            // The cast assumes the client always raises this event with NewCarsReceivedEventArgs;
            // any other type throws here.
            NewCarsReceivedEventArgs args = (NewCarsReceivedEventArgs)e;
            if (onTop)
            {
                // Small batches scroll smoothly and large ones jump: 3 new cars animate, 25 do
                // not.
                animatedScroll = args.carList.Count < 10;
                timerScroll.Start();
            }
            else
            {
                scrollAfterOnTop = true;
            }
            // Feedback runs even while the page is hidden, unlike the scroll.
            timerVibrateAndShowState.Start();
        }
        private void OnTimerScrollElapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first turns the repeating timer into a single delayed call per Start.
            timerScroll.Stop();

            try
            {
                // The try only covers posting the work; an exception inside the lambda happens
                // later on the main thread and is not caught here.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Checks onTop again because the page may have been covered during the 700 ms
                    // delay.
                    if (onTop && App.SettingAutomatischScrollen)
                    {
                        // When new cars are added at the top, index 0 is the newest; otherwise the
                        // last index, Count - 1, is.
                        if (App.SettingNeueFahrzeugeOben)
                            FahrzeugListview.ScrollTo(0, -1, ScrollToPosition.Start, animatedScroll);
                        else
                            FahrzeugListview.ScrollTo(App.client.FoundCars.Count - 1, -1, ScrollToPosition.End, animatedScroll);
                    }
                });
            }
            catch (Exception ex)
            {
                App.AddLog("ErgebnissePage.OnTimerElapsed()", ex.Message);
            }
        }
        private void OnTimerVibrateAndShowState(object sender, ElapsedEventArgs e)
        {
            // Same one-shot pattern as the scroll timer, with a 500 ms delay.
            timerVibrateAndShowState.Stop();

            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The title is refreshed once per burst here rather than once per batch.
                    UpdateTitle();

                    if (App.SettingVibration)
                    {
                        Vibration.Vibrate(100);
                    }

                    if (App.SettingSound)
                    {
                        MainActivity.PlaySound();
                    }
                });
            }
            catch (Exception ex)
            {
                App.AddLog("ErgebnissePage.OntimerVibrate()", ex.Message);
            }
        }
        private async void OnRemoveAllClicked(object sender, EventArgs e)
        {
            try
            {
                // Only the "Ja" answer clears; "Nein" or dismissing the alert leaves the list
                // untouched.
                if (await DisplayAlert(Strings.TranslateWordFromDE("Löschen"), Strings.TranslateWordFromDE("Möchten Sie alles löschen?"), Strings.TranslateWordFromDE("Ja"), "Nein"))
                {
                    await App.client.ClearFoundCarsAsync();
                    // Runs after the clear has finished, so the count shown is the new one.
                    UpdateTitle();
                }
            }
            catch (Exception ex)
            {
                App.AddLog("ErgebnissePage.OnRemoveAllClicked()", ex.Message);
            }
        }
        private async void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with an empty selection;
            // this guard ignores that second call.
            if (e.CurrentSelection == null || e.CurrentSelection.Count == 0)
                return;

            Car? c = e.CurrentSelection.FirstOrDefault() as Car;
            CachedFahrzeugPage.BindingContext = c;
            CachedFahrzeugPage.ShowParking = true;

            await Navigation.PushAsync(CachedFahrzeugPage);

            // Clears the selection after navigation so tapping the same car again raises the
            // event.
            FahrzeugListview.SelectedItem = null;
        }
        private void ButtonDelete_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The button's BindingContext is the car of the template row it sits in.
                Car? c = (sender as ImageButton)!.BindingContext as Car;
                if (c != null)
                {
                    App.client.DeleteCar(c);
                    UpdateTitle();
                }
            }
            catch (Exception ex)
            {
                App.AddLog("ErgebnissePage.ButtonDelete_Clicked()", ex.Message);
            }
        }
        private void ButtonCall_Clicked(object? sender, EventArgs e)
        {
            try
            {
                // The phone number comes from the button's CommandParameter as an object and is
                // turned into text before dialing.
                var phoneNumberToCall = ((ImageButton)sender!).CommandParameter;
                Services.PhoneDialer.CallPhone(phoneNumberToCall.ToString()!);
            }
            catch (Exception ex)
            {
                App.AddLog("ErgebnissePage.OnPhoneButtonClicked()", ex.Message);
            }
        }
        private async void ButtonPark_Clicked(object sender, EventArgs e)
        {
            try
            {
                Car? c = (sender as ImageButton)!.BindingContext as Car;
                if (c != null)
                {
                    await App.client.ParkCarAsync(c);
                }
                // The title is refreshed even when no car could be taken from the button.
                UpdateTitle();
            }
            catch (Exception ex)
            {
                App.AddLog("ErgebnissePage.ButtonPark_Clicked()", ex.Message);
            }
        }
        private async void OnImageTapped(object? sender, EventArgs e)
        {
            try
            {
                Car? c = (sender as Image)?.BindingContext as Car;
                if (c != null)
                {
                    // Cars without real pictures, whether the placeholder URL or an empty one,
                    // open the detail page instead of the image carousel.
                    if (c.ErstesBildUrl.Equals(Car.keinBildVorlage) || c.ErstesBildUrl.Equals(""))
                    {
                        CachedFahrzeugPage.BindingContext = c;
                        CachedFahrzeugPage.ShowParking = true;
                        await Navigation.PushAsync(CachedFahrzeugPage);
                    }
                    else
                    {
                        await Navigation.PushAsync(new SubViews.ImageCarouselWithThumbnailPage(c, true));
                    }
                }
            }
            catch (Exception ex)
            {
                App.AddLog("ErgebnissePage.OnImageTapped()", ex.Message);
            }
        }
        /// <summary>
        /// The labels are translated on each call and listed in action-sheet order;
        /// AfterSortSelected compares against the same translated strings, so every label must be
        /// spelled identically in both methods.
        /// </summary>
        public static string[] GetSortFileds()
        {
            return new string[] { Strings.TranslateWordFromDE("Hersteller"),
                                            Strings.TranslateWordFromDE("Farbe"),
                                            Strings.TranslateWordFromDE("Kraftstoff"),
                                            Strings.TranslateWordFromDE("Getriebe"),
                                            Strings.TranslateWordFromDE("Preis aufsteigend"),
                                            Strings.TranslateWordFromDE("Preis absteigend"),
                                            Strings.TranslateWordFromDE("Kilometer aufsteigend"),
                                            Strings.TranslateWordFromDE("Kilometer absteigend"),
                                            Strings.TranslateWordFromDE("Ertzulassung aufsteigend"),
                                            Strings.TranslateWordFromDE("Erstzulassung absteigend"),
                                            Strings.TranslateWordFromDE("Älterste Inserate zuerst"),
                                            Strings.TranslateWordFromDE("Neuste Inserate zuerst"),
                                            Strings.TranslateWordFromDE("Postleitzahl aufsteigend"),
                                            Strings.TranslateWordFromDE("Postleitzahl absteigend")
            };
        }
        private async void OnSort_Clicked(object sender, EventArgs e)
        {
            // Cancel returns the translated "Abbrechen" or null; neither matches a label, so
            // nothing gets sorted.
            var actionString = await DisplayActionSheet(Strings.TranslateWordFromDE("Fahrzeuge Sortieren"), Strings.TranslateWordFromDE("Abbrechen"), null, ErgebnissePage.GetSortFileds());
            AfterSortSelected(actionString, App.client.FoundCars);
        }
        public static void AfterSortSelected(string? actionString, System.Collections.ObjectModel.ObservableCollection<Car> list)
        {
            // Stays null when the choice matches no label, which leaves the list unchanged.
            List<Car>? sorted = null;
            if (actionString == Strings.TranslateWordFromDE("Hersteller"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.Hersteller);

            }
            else if (actionString == Strings.TranslateWordFromDE("Preis absteigend"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.PreisAbsteigend);
            }
            else if (actionString == Strings.TranslateWordFromDE("Preis aufsteigend"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.PreisAufsteigend);
            }
            else if (actionString == Strings.TranslateWordFromDE("Kilometer aufsteigend"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.KilometerAufsteigend);
            }
            else if (actionString == Strings.TranslateWordFromDE("Kilometer absteigend"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.KilometerAbsteigend);
            }
            else if (actionString == Strings.TranslateWordFromDE("Ertzulassung aufsteigend"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.ErstzulassungAufsteigend);
            }
            else if (actionString == Strings.TranslateWordFromDE("Erstzulassung absteigend"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.ErstzulassungAbsteigend);
            }
            else if (actionString == Strings.TranslateWordFromDE("Älterste Inserate zuerst"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.AeltesteInserateZuerst);
            }
            else if (actionString == Strings.TranslateWordFromDE("Neuste Inserate zuerst"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.NeusteInserateZuerst);
            }
            else if (actionString == Strings.TranslateWordFromDE("Postleitzahl aufsteigend"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.PostleitzahlAufsteigend);
            }
            else if (actionString == Strings.TranslateWordFromDE("Postleitzahl absteigend"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.PostleitzahlAbsteigend);
            }
            else if (actionString == Strings.TranslateWordFromDE("Farbe"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.Farbe);
            }
            else if (actionString == Strings.TranslateWordFromDE("Kraftstoff"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.Kraftstoff);
            }
            else if (actionString == Strings.TranslateWordFromDE("Getriebe"))
            {
                sorted = Car.Sort(list, Car.EnumCarValue.Getriebe);
            }

            if (sorted != null)
            {
                try
                {
                    // The lock excludes only other code that also locks this collection object.
                    Monitor.Enter(list);
                    // Refills the same instance rather than assigning a new list, so the bound
                    // grid and other holders of the collection see the new order; this raises one
                    // reset followed by one add per car.
                    list.Clear();
                    foreach (Car c in sorted)
                    {
                        list.Add(c);
                    }
                }
                finally
                {
                    Monitor.Exit(list);
                }
            }
        }
        private async void ButtonSource_Clicked(object? sender, EventArgs e)
        {
            try
            {
                // When the sender is not an ImageButton, c is null and is passed on unchanged.
                Car? c = (sender as ImageButton)?.BindingContext as Car;
                await App.OpenInBrowser(c);
            }
            catch (Exception ex)
            {
                App.AddLog("OnOpenUrlClicked()", ex.Message);
            }
        }
    }
}
