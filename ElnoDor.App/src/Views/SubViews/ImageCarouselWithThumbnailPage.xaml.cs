/*
 * Shows a car's images in a carousel beside a thumbnail list, keeps the page title as a position
 * counter, and offers toolbar actions on that car. Both views share one URL collection, so a
 * tapped thumbnail's index in it is also the carousel position. Delete and park pass the car to
 * the client, then return to the root page; handler exceptions are logged rather than rethrown.
 */
using SolroNex.Shared;
using System.Collections.ObjectModel;

namespace ElnoDor.App.Views.SubViews;

public partial class ImageCarouselWithThumbnailPage : ContentPage
{
    Car car;
    
    /// <summary>
    /// Filled once in the constructor from the car's image URLs and bound to both the carousel and
    /// the thumbnail list.
    /// </summary>
    public ObservableCollection<string> ImageUrls = new ObservableCollection<string>();

    public ImageCarouselWithThumbnailPage(Car c, bool showParking)
    {
        InitializeComponent();
        
        car = c;
        foreach (var f in c.bildUrl)
        {
            ImageUrls.Add(f);
        }
        
        ImageCarousel.ItemsSource = ImageUrls;
        ImagesListview.ItemsSource = ImageUrls;


        // The carousel position is zero-based, hence the +1; with 5 images at position 2 the title
        // reads "3/5".
        Title = "1/" + c.bildUrl.Count;
        ImageCarousel.CurrentItemChanged += (_, _) =>
        {
            Title = (ImageCarousel.Position + 1) + "/" + c.bildUrl.Count;
        };
        
        ToolbarItemParken.IsEnabled = showParking;
    }

    private void OnThumbnailImageTapped(object sender, EventArgs e)
    {
        try
        {
            // Stripping the "Uri: " prefix from the source's text leaves the URL string to look up
            // in ImageUrls. A sender that is not an Image becomes null here, and the exception is
            // caught and logged below.
            string uri = ((sender as Image).Source).ToString().Replace("Uri: ", "");
            int pos = ImageUrls.IndexOf(uri);

            ImageCarousel.Position = pos;
        }
        catch (Exception ex)
        {
            App.AddLog("ImageCarouselPage.OnThumbnailImageTapped()", ex.Message);
        }
    }

    private async void CarouselViewImage_Tapped(object sender, EventArgs e)
    {
        
    }

    async void OnDeleteClicked(object sender, EventArgs e)
    {
        try
        {
            App.client.DeleteCar(car);
            await Navigation.PopToRootAsync();
        }
        catch (Exception ex)
        {
            App.AddLog("OnDeleteClicked()", ex.Message);
        }
    }
    
    async void OnParkingClicked(object sender, EventArgs e)
    { 
        try
        {
            await App.client.ParkCarAsync(car);
            await Navigation.PopToRootAsync();
        }
        catch (Exception ex)
        {
            App.AddLog("OnParkingClicked()", ex.Message);
        }
    }
    
    async void OnOpenUrlClicked(object sender, EventArgs e)
    { 
        try
        {
            await App.OpenInBrowser(car);
        }
        catch (Exception ex)
        {
            App.AddLog("OnOpenUrlClicked()", ex.Message);
        }
    }
    
    async void OnAnalyseClicked(object sender, EventArgs e)
    { 
        try
        {
            await Navigation.PushAsync(new AnalysePage(car));
        }
        catch (Exception ex)
        {
            App.AddLog("OnAnalyseClicked()", ex.Message);
        }
    }

}
