/*
 * Shows the client's search filters in a grid and lets the user open, copy, delete, add or switch
 * a filter on and off. The constructor binds the list to the client's filter collection and
 * subscribes to client events. Those handlers drop the list header and refresh the title with the
 * filter count, doing the UI work on the main thread. The column count is recomputed each time the
 * page appears and whenever its size changes.
 */
using ElnoDor.App.Views.SubViews;
using SolroNex.Shared;
using SolroNex.Shared.Language;

namespace ElnoDor.App.Views;

public partial class SuchfilterPage : ContentPage
{
	public SuchfilterPage()
	{
		InitializeComponent();

		// The header is removed right away if filters already exist; otherwise the handler below
		// removes it just before the first filter is added.
		if (App.client.SearchFilters.Count > 0)
		{
			SuchfilterListview.Header = null;
		}
		App.client.BevoreFilterAdded += (sender, e) =>
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				SuchfilterListview.Header = null;
			});
		};
		App.client.FilterAdded += (sender, e) =>
		{
			UpdateTitle();
		};
		App.client.FilterDeleted += (sender, e) =>
		{
			UpdateTitle();
		};
		App.client.FilterReloaded += (sender, e) =>
		{
			UpdateTitle();
		};

		SuchfilterListview.ItemsSource = App.client.SearchFilters;
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		// Every time the page appears it sends the "HideLoginPage" message, with this page as the
		// sender.
		Microsoft.Maui.Controls.MessagingCenter.Send<object>(this, "HideLoginPage");

		HandleSpanCount();

		UpdateTitle();
	}

	protected override void OnSizeAllocated(double width, double height)
	{
		base.OnSizeAllocated(width, height);

		HandleSpanCount();
	}

	void HandleSpanCount()
	{
		var mainDisplayInfoWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
		var mainDisplayInfoHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

		// Two columns only in landscape wider than 700 device-independent units; e.g. a phone of
		// 2400x1080 pixels at density 2.75 (873x393) gives two, at density 3.5 (686x309) one.
		if (mainDisplayInfoWidth > mainDisplayInfoHeight && mainDisplayInfoWidth > 700)
		{
			((GridItemsLayout)SuchfilterListview.ItemsLayout).Span = 2;
		}
		else
		{
			((GridItemsLayout)SuchfilterListview.ItemsLayout).Span = 1;
		}
	}

	void UpdateTitle()
	{
		MainThread.BeginInvokeOnMainThread(() =>
		{
			// The title is the translated word plus the count, so three filters give the
			// translation followed by " (3)".
			Title = $"{Strings.TranslateWordFromDE("Suchfilter")} ({App.client.SearchFilters.Count})";
		});
	}

	async void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (e.CurrentSelection == null || e.CurrentSelection.Count == 0)
		{
			return;
		}
		var item = e.CurrentSelection.FirstOrDefault() as FilterItem;

		await Navigation.PushAsync(new FilterItemPage(item));

		// Clearing the selection lets the same filter be chosen again; the SelectionChanged raised
		// by this clearing has an empty selection and exits at the check above.
		SuchfilterListview.SelectedItem = null;
	}

	async void ButtonDelete_Clicked(object sender, EventArgs e)
	{
		try
		{
			var item = sender as ImageButton;
			var filter = item.BindingContext as FilterItem;
			if (filter != null)
			{
				// The filter is deleted only after the user confirms; any exception is logged
				// under the method name and not rethrown.
				if (await DisplayAlert(Strings.TranslateWordFromDE("Löschen"), Strings.TranslateWordFromDE("Auswahl löschen?"), Strings.TranslateWordFromDE("Ja"), Strings.TranslateWordFromDE("Nein")))
				{
					await App.client.DeleteFilterAsync(filter);
				}
			}
		}
		catch (Exception ex)
		{
			App.AddLog("ButtonDelete_Clicked()", ex.Message);
		}
	}

	async void ButtonCopy_Clicked(object sender, EventArgs e)
	{
		try
		{
			var item = sender as ImageButton;
			var filter = item.BindingContext as FilterItem;
			if (filter != null)
			{

				var newItem = filter.Clone();
				// The clone's ID is reset to 0 so the editor does not get the original filter's
				// ID.
				newItem.ID = 0;

				await Navigation.PushAsync(new FilterItemPage(newItem));
			}
		}
		catch (Exception ex)
		{
			App.AddLog("ButtonCopy_Clicked()", ex.Message);
		}
	}

	async void OnSwitchAktivToggled(object sender, ToggledEventArgs e)
	{
		try
		{
			var switch_ = sender as Switch;
			var filter = switch_.BindingContext as FilterItem;
			if (filter != null)
			{
				var actual = filter.Status == StatusItem.Aktiv;
				// An update is sent only when the switch differs from the stored status, so a
				// toggle that already matches it does nothing.
				if (actual != e.Value)
				{
					if(e.Value)
					{
						filter.Status = StatusItem.Aktiv;
					}
					else
					{
						filter.Status = StatusItem.Inaktiv;
					}
					await App.client.UpdateFilterAsync(filter);
				}
			}
		}
		catch (Exception ex)
		{
			App.AddLog("OnSwitchAktivToggled()", ex.Message);
		}
	}

	async void OnAddClicked(object sender, EventArgs e)
	{
		await Navigation.PushAsync(new FilterItemPage(new FilterItem()));
	}
}
