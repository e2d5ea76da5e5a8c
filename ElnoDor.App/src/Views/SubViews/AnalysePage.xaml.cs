/*
 * Shows cars comparable to one given car and lets the user open, call, park or sort them. The
 * constructor finds the search filter whose ID matches the car's FilterID. It asks a SOAP service
 * to combine that filter with the car, then sends the combined filter and the car again to fetch
 * matching cars, which fill the list view. Both requests run synchronously before the page is
 * shown, and each logs any exception and returns null. A single FahrzeugPage is created per
 * instance and reused by row selection and image taps.
 */
using SolroNex.Shared;
using ElnoDor.App.Services;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using System.IO;
using System.Linq;
using System.Web;

namespace ElnoDor.App.Views.SubViews;

public partial class AnalysePage : ContentPage
{

    public FahrzeugPage? CachedFahrzeugPage { get; private set; } // Wird nur beim ersten Mal erstellt
    /// <summary>
    /// Bound as the list view's ItemsSource, so adding cars here updates the view. The sort handler
    /// also hands this collection to ErgebnissePage.AfterSortSelected.
    /// </summary>
    public ObservableCollection<Car> FoundCars = new ObservableCollection<Car>();

    /// <summary>
    /// Field initializers run before the constructor body, so the credentials are read once from
    /// App.client when the page is built.
    /// </summary>
    string username = App.client.Username;
    string password = App.client.Password;
    /// <summary>
    /// The environment variable, when set, replaces the default endpoint for both SOAP calls.
    /// </summary>
    string serverUrl = Environment.GetEnvironmentVariable("ELNODOR_ANALYSE_URL") ?? "https://cdapi.example/FenvoNixClientService.asmx";

    Car car;
    FilterItem filterItem;

    public AnalysePage(Car c)
    {
        InitializeComponent();

        car = c;
        FahrzeugListview.ItemsSource = FoundCars;

        // The first filter with a matching ID wins. If none matches, filterItem stays null, and
        // CombineFilterWithCar throws on ToSaveString, logs the error and returns null.
        // GetAllCarsFromFilter(null) then fails the same way, so the list stays empty.
        foreach (FilterItem item in App.client.SearchFilters)
        {
            if(item.ID == car.FilterID)
            {
                filterItem = item;
                break;
            }
        }

        var combinedFilter = CombineFilterWithCar();
        var vergleichbareFahrzeuge = GetAllCarsFromFilter(combinedFilter);

        // Null means a request failed or the service returned no usable result; the page then
        // opens with an empty list.
        if (vergleichbareFahrzeuge != null)
        {
            foreach (var item in vergleichbareFahrzeuge)
            {
                FoundCars.Add(item);
            }
        }

        // Created only after the list is filled. It is never reassigned, so both handlers that use
        // it find it set.
        CachedFahrzeugPage = new FahrzeugPage();
    }


    private async void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Guards against selection changes that clear the selection.
        if (e.CurrentSelection == null || e.CurrentSelection.Count == 0)
            return; // Nichts ausgewählt? Dann versuche es garnicht erst!      
                
        // The as-cast yields null for a non-Car item, and that null then becomes the details
        // page's binding context.
        Car ausgewaehltesFahrzeug = e.CurrentSelection.FirstOrDefault() as Car;

        CachedFahrzeugPage.BindingContext = ausgewaehltesFahrzeug;
        // Parking is hidden when the page is opened from a row. The image-tap path without
        // pictures shows it.
        CachedFahrzeugPage.ShowParking = false;
        await Navigation.PushAsync(CachedFahrzeugPage);
    }



    private async void OnImageTapped(object? sender, EventArgs e)
    {
        try
        {
            var fahrzeug = (sender as Image)?.BindingContext as Car;

            if (fahrzeug != null)
            {
                // A first image URL other than Car.keinBildVorlage opens the image carousel.
                // Otherwise the tap falls back to the cached details page with parking shown.
                if (!fahrzeug.ErstesBildUrl.Equals(Car.keinBildVorlage))
                {
                    await Navigation.PushAsync(new ImageCarouselWithThumbnailPage(fahrzeug, false));
                    return;
                }
                else
                {
                    CachedFahrzeugPage.BindingContext = fahrzeug;
                    CachedFahrzeugPage.ShowParking = true;
                    await Navigation.PushAsync(CachedFahrzeugPage);
                }
            }
        }
        catch(Exception ex)
        {
            App.AddLog("ErgebnissePage.OnImageTapped()", ex.Message);
        }               
    }

    
    private void ButtonCall_Clicked(object sender, EventArgs e)
    {
        try
        {
            // A sender that is not an ImageButton, or a null CommandParameter, throws here and is
            // only logged.
            Services.PhoneDialer.CallPhone(((ImageButton)sender).CommandParameter.ToString());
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
            // CommandParameter is the row's Car.
            await App.client.ParkCarAsync((Car)((ImageButton)sender).CommandParameter);
        }
        catch (Exception ex)
        {
            App.AddLog("AnalysePage.ButtonPark_Clicked()", ex.Message);
        }
    }

    private async void OnSort_Clicked(object sender, EventArgs e)
    {
        // The chosen text is passed on unchecked, including "Cancel" or null when the sheet is
        // dismissed.
        string selectedfield = await DisplayActionSheet("Fahrzeuge Sortieren", "Cancel", null, ErgebnissePage.GetSortFileds());
        ErgebnissePage.AfterSortSelected(selectedfield, FoundCars);
    }



    /// <summary>
    /// Sends filterItem and car to the service and parses the CombineFilterWithCarResult element
    /// back into a FilterItem. Credentials are XML-escaped, while the filter and car strings are
    /// sent as Base64 of their UTF-8 bytes, so their contents cannot break the envelope.
    /// </summary>
    FilterItem CombineFilterWithCar()
    {
        try
        {
            string soapRequest1 = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
                "<soap:Body>" +
                "<CombineFilterWithCar xmlns=\"http://tempuri.org/\">" +
                "<username>" + System.Security.SecurityElement.Escape(username) + "</username>" +
                "<password>" + System.Security.SecurityElement.Escape(password) + "</password>" +
                "<FilterItemString>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(filterItem.ToSaveString())) + "</FilterItemString>" +
                "<CarString>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(car.CarBufferString)) + "</CarString>" +
                "</CombineFilterWithCar>" +
                "</soap:Body>" +
                "</soap:Envelope>";

            byte[] buffer1 = System.Text.Encoding.UTF8.GetBytes(soapRequest1);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serverUrl);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.ContentLength = buffer1.Length;
            // The SOAPAction header names the same operation as the body element; the service uses
            // it to dispatch the call.
            request.Headers.Add("SOAPAction", "\"http://tempuri.org/CombineFilterWithCar\"");

            // The body must be fully written and the stream closed before GetResponse sends the
            // request.
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(buffer1, 0, buffer1.Length);
            }

            Console.WriteLine("Anfrage gesendet.");

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (StreamReader readStream = new StreamReader(responseStream))
                    {
                        return FilterItem.fromString((Client.GetPropertyValue(readStream.ReadToEnd(), "CombineFilterWithCarResult")));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            App.AddLog("AnalysePage.CombineFilterWithCar()", ex.Message);
        }

        return null;
    }


    /// <summary>
    /// Posts the car and the given filter and turns the GetAllCarsFromFilterResult element into
    /// cars. The response is HTML-decoded first because the nested string elements arrive escaped.
    /// </summary>
    List<Car> GetAllCarsFromFilter(FilterItem f)
    {
        try
        {
            string soapRequest1 = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
                "<soap:Body>" +
                "<GetAllCarsFromFilter xmlns=\"http://tempuri.org/\">" +
                "<username>" + System.Security.SecurityElement.Escape(username) + "</username>" +
                "<password>" + System.Security.SecurityElement.Escape(password) + "</password>" +
                "<carToCompareString>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(car.CarBufferString)) + "</carToCompareString>" +
                "<carfilter>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(f.ToSaveString())) + "</carfilter>" +
                "</GetAllCarsFromFilter>" +
                "</soap:Body>" +
                "</soap:Envelope>";

            byte[] buffer1 = System.Text.Encoding.UTF8.GetBytes(soapRequest1);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serverUrl);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.ContentLength = buffer1.Length;
            request.Headers.Add("SOAPAction", "\"http://tempuri.org/GetAllCarsFromFilter\"");

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(buffer1, 0, buffer1.Length);
            }

            Console.WriteLine("Anfrage gesendet.");

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (StreamReader readStream = new StreamReader(responseStream))
                    {
                        // Decodieren der XML-formatierten Antwort
                        string tmp = Client.GetPropertyValue(HttpUtility.HtmlDecode(readStream.ReadToEnd()), "GetAllCarsFromFilterResult");

                        if (tmp != null && tmp.Length > 8)// Start- und End-Tag entfernen
                        {
                            // Splitting on the closing tag leaves each piece starting with the
                            // 8-character "<string>", which Substring(8) removes. For example,
                            // "<string>A</string><string>B</string>" gives "<string>A",
                            // "<string>B" and "", which yield "A" and "B". The empty last piece is
                            // skipped by the length check.
                            string[]results = tmp.Split(new string[] { "</string>" }, StringSplitOptions.None);
                            List<Car> finalCars = new List<Car>();

                            foreach (string carStr in results)
                            {
                                if (carStr.Length > 0)
                                {
                                    var tmpcar = Car.fromString(carStr.Substring(8, carStr.Length - 8));

                                    if (tmpcar != null)
                                    {
                                        // Each parsed car passes through
                                        // App.client.UpdateCarParameter before it is kept. Strings
                                        // that Car.fromString turns into null are dropped.
                                        App.client.UpdateCarParameter(tmpcar);
                                        finalCars.Add(tmpcar);
                                    }
                                }
                            }

                            return finalCars;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            App.AddLog("AnalysePage.CombineFilterWithCar()", ex.Message);
        }

        // Reached on any exception, and also when the result is null or at most 8 characters long.
        // The constructor treats both cases alike as no results.
        return null;
    }


}
