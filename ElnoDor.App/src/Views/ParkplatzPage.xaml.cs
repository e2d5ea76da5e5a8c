using ElnoDor.App.Resources.Languages;
using ElnoDor.App.Views.SubViews;
using SolroNex.Shared;
using SolroNex.Shared.Language;
using Microsoft.Maui.ApplicationModel.Communication;
using ZXing.Net.Maui;

namespace ElnoDor.App.Views;

public partial class ParkplatzPage : ContentPage
{
	public FahrzeugPage CachedFahrzeugPage { get; private set; }

	// Konstruktor
	public ParkplatzPage()
	{
		InitializeComponent();

		// The list binds to the client's collection directly, so parking, deleting and clearing
		// show up without reloading the page.
		FahrzeugListview.ItemsSource = App.client.ParkingCars;

		// Event abonnieren
		App.client.ParkedCarsReloaded += (sender, e) =>
		{
			UpdateTitle();
		};

		App.client.CarParked += (sender, e) =>
		{
			UpdateTitle();
		};
		App.client.CarDeleted += (sender, e) =>
		{
			UpdateTitle();
		};

		UpdateTitle();

		// Cache FahrzeugPage
		CachedFahrzeugPage = new FahrzeugPage();
	}

	// Überschreibe OnSizeAllocated
	protected override void OnSizeAllocated(double width, double height)
	{
		base.OnSizeAllocated(width, height);
		// Runs on every size change so rotating the device switches between one and two columns.
		HandleSpanCount();
	}

	// Funktion zur Bestimmung der Spaltenanzahl
	private void HandleSpanCount()
	{
		var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
		var screenWidth = mainDisplayInfo.Width / mainDisplayInfo.Density;
		var screenHeight = mainDisplayInfo.Height / mainDisplayInfo.Density;

		// Überprüfe, ob das Gerät ein großes Gerät ist und im Querformat verwendet wird
		if (screenWidth > screenHeight && screenWidth > 700) // Beispiel: 700 Dips als Schwellenwert setzen
		{
			// Setze den Span auf 2 Spalten
			((GridItemsLayout)FahrzeugListview.ItemsLayout).Span = 2;
		}
		else
		{
			// Standard ist 1 Spalte
			((GridItemsLayout)FahrzeugListview.ItemsLayout).Span = 1;
		}
	}

	// Funktion zum Aktualisieren des Titels
	private void UpdateTitle()
	{
		MainThread.BeginInvokeOnMainThread(() =>
		{
			// Client events may arrive off the UI thread, so the title is always set via the main
			// thread; for five parked cars it reads "Parkplatz (5)".
			Title = $"{Strings.TranslateWordFromDE("Parkplatz")} ({App.client.ParkingCars.Count})";
		});
	}

	// Event-Handler für die Auswahl eines Fahrzeugs aus der List oder im Grid
	private async void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (e.CurrentSelection == null || e.CurrentSelection.Count == 0)
		{
			return;
		}

		var selectedFahrzeug = e.CurrentSelection.FirstOrDefault() as Car;
		// One cached FahrzeugPage is reused for every car, so its BindingContext and ShowParking
		// must be set on each push, before navigating.
		CachedFahrzeugPage.BindingContext = selectedFahrzeug;
		CachedFahrzeugPage.ShowParking = false;
		await Navigation.PushAsync(CachedFahrzeugPage);
		// Clearing the selection lets the same car be tapped again; with single selection a repeat
		// tap on the still-selected item raises no SelectionChanged.
		FahrzeugListview.SelectedItem = null;
	}

	// Event-Handler für das Löschen aller Fahrzeuge aus der Listview mit Toolbar-Button
	private async void OnRemoveAllClicked(object sender, EventArgs e)
	{
		try
		{			
			var result = await DisplayAlert(Strings.TranslateWordFromDE("Löschen"), Strings.TranslateWordFromDE("Möchten Sie alles löschen?"), Strings.TranslateWordFromDE("Ja"), Strings.TranslateWordFromDE("Nein"));
			if (result)
			{
				await App.client.ClearParkedCarsAsync();
				UpdateTitle();
			}
		}
		catch (Exception ex)
		{
			App.AddLog("ParkplatzPage.OnRemoveAllClicked()", ex.Message);
		}
	}

	private async void ButtonDelete_Clicked(object sender, EventArgs e)
	{
		try
		{
			if (sender is ImageButton btn && btn.BindingContext is Car car)
			{
				var result = await DisplayAlert(Strings.TranslateWordFromDE("Löschen"), Strings.TranslateWordFromDE("Auswahl löschen?"), Strings.TranslateWordFromDE("Ja"), Strings.TranslateWordFromDE("Nein"));
				if (result)
				{
					App.client.DeleteCar(car);
				}
			}
		}
		catch (Exception ex)
		{
			App.AddLog("ParkplatzPage.ButtonDelete_Clicked()", ex.Message);
		}
	}

	private void ButtonCall_Clicked(object sender, EventArgs e)
	{
		try
		{
			// CommandParameter holds the first phone number; the button is hidden by the converter
			// when that number is null.
			PhoneDialer.Open(((ImageButton)sender).CommandParameter.ToString());
		}
		catch (Exception ex)
		{
			App.AddLog("ParkplatzPage.OnPhoneButtonClicked()", ex.Message);
		}
	}

	private async void OnImageTapped(object sender, EventArgs e)
	{
		try
		{
			var car = (sender as Image)?.BindingContext as Car;
			if (car is null)
				return;
			// Only a real photo opens the carousel; the placeholder or an empty URL falls through
			// to the detail page, without parking, as the row's selection does.
			if (!car.ErstesBildUrl.Equals(Car.keinBildVorlage) && !car.ErstesBildUrl.Equals(""))
			{
				await Navigation.PushAsync(new ImageCarouselWithThumbnailPage(car, false));
				return;
			}

			CachedFahrzeugPage.BindingContext = car;
			CachedFahrzeugPage.ShowParking = false;
			await Navigation.PushAsync(CachedFahrzeugPage);
		}
		catch (Exception ex)
		{
			App.AddLog("ErgebnissePage.OnImageTapped()", ex.Message);
		}
	}

	private async void OnSort_Clicked(object sender, EventArgs e)
	{
		var result = await DisplayActionSheet(Strings.TranslateWordFromDE("Fahrzeuge Sortieren"), Strings.TranslateWordFromDE("Abbrechen"), null, ErgebnissePage.GetSortFileds());
		// A cancelled action sheet still passes its result on; the shared sorter decides what that
		// means.
		ErgebnissePage.AfterSortSelected(result, App.client.ParkingCars);
	}

	private async void ButtonSource_Clicked(object sender, EventArgs e)
	{
		try
		{
			var fahrzeug = (sender as ImageButton)?.BindingContext as Car;
			await App.OpenInBrowser(fahrzeug);
		}
		catch (Exception ex)
		{
			App.AddLog("OnOpenUrlClicked()", ex.Message);
		}
	}
}
