using ElnoDor.App.Resources.Languages;
using SolroNex.Shared;
using SolroNex.Shared.Language;
using Plugin.InAppBilling;
using ElnoDor.App.Services;
using static System.Net.Mime.MediaTypeNames;
using System.Timers;
using Microsoft.Maui;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace ElnoDor.App.Views;

public partial class LizenzPage : ContentPage
{
    static System.Timers.Timer TimerRefresh;
    static System.Timers.Timer TimerCheck;
    static bool firstTimeInit = false;
    string productID;
    InAppBillingProduct product;

    public LizenzPage()
	{
		InitializeComponent();

        App.client.UserInfoChanged += Client_UserInfoChanged;
		HandleControls();

		TimerRefresh = new System.Timers.Timer(5000);
        TimerRefresh.Elapsed += TimerRefresh_Elapsed;
        TimerRefresh.Start();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        MessagingCenter.Send<object>(this, "HideLoginPage");

        await LoadProducts();
    }

    private void TimerRefresh_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        HandleControls();
    }

    private void Client_UserInfoChanged(object sender, EventArgs e)
    {
        HandleControls();
    }

    void HandleControls()
    {
        MainThread.BeginInvokeOnMainThread(() => {
            if (App.client.Info.CurrentLicenseType == ClientTyp.Gold && App.client.Info.PayTo < App.client.CurrentDate.AddDays(8))
            {
                GridKaufen.IsVisible = true;
                GridLizenzKaufenInfo.IsVisible = true;
            }
            else
            {
                GridKaufen.IsVisible = false;
                GridLizenzKaufenInfo.IsVisible = false;
            }


            LabelKundennummer.Text = App.client.Info.Kundennummer;
            LabelLoggedAs.Text = App.client.Username;

            if (App.client.InternetError)
            {
                LabelSuche.Text = Strings.TranslateWordFromDE("Internet Fehler!");
                LabelSuche.TextColor = Colors.Red;
            }
            else if (App.client.OtherClientOnline)
            {
                LabelSuche.Text = Strings.TranslateWordFromDE("Andere Version Online");
                LabelSuche.TextColor = Colors.Red;
            }
            else if (App.client.Info.SearchRunning && !App.client.CarsCountLimitReached)
            {
                LabelSuche.Text = Strings.TranslateWordFromDE("läuft.");
                LabelSuche.TextColor = Colors.Green;
            }
            else
            {
                LabelSuche.Text = Strings.TranslateWordFromDE("angehalten!");
                LabelSuche.TextColor = Colors.Red;
            }

            LabelAktuelleLizenz.Text = App.client.Info.CurrentLicenseType.ToString();

            if (!App.client.Info.Expired)
            {
                LabelBezahltBis.Text = App.client.Info.PayTo.ToShortDateString();
                LabelBezahltBis.TextColor = Colors.Green;
            }
            else
            {
                LabelBezahltBis.Text = Strings.TranslateWordFromDE("Abgelaufen!");
                LabelBezahltBis.TextColor = Colors.Red;
            }

#if ANDROID
            LabelPurchaseState.Text = "";
            LabelPurchaseState.IsVisible = false;
            String purchaseToken = Preferences.Get("purchase", null);
            if (((purchaseToken != null) || App.client.Info.PaymentPending))
            {
                GridKaufen.IsVisible = true;
                GridLizenzKaufenInfo.IsVisible = false;
                LabelPurchaseState.IsVisible = true;
                if (App.client.Info.PaymentPending || ((purchaseToken != null) && (purchaseToken.Equals("PaymentPending"))))
                    LabelPurchaseState.Text = "Warte auf bestätigiung durch App-Store";
                else
                    LabelPurchaseState.Text = purchaseToken.ToString();
            }
#endif
        });
    }

    async void OnPayGoldClicked(object sender, EventArgs e)
    {
        App.client.DebugP=2;
        if (App.client.DebugP == 0)
        {
            await PayWitchAppStore();
        }
        else if (App.client.DebugP == 1)
        {
            String Method = await DisplayActionSheet(Strings.TranslateWordFromDE("Bezahlen mit"), Strings.TranslateWordFromDE("Abbrechen"), null, "PayPal", "App Store");
            if (Method == "PayPal")
            {
                await PayWitchPaypal();
            }
            else if (Method == "App Store")
            {
                await PayWitchAppStore();
            }
        } else if (App.client.DebugP == 2) {
            await PayWitchPaypal();
        }
        HandleControls();

    }

    async Task PayWitchPaypal()
    {
        try
        {
            var uri = new Uri(App.client.DebugPUrl + "?mid=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(App.client.Username + "\t" + App.client.Password)) + "&Language=" + System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName + "&artnr=MG1");


            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        }
        catch (Exception e)
        {
            await DisplayAlert(Strings.TranslateWordFromDE("Fehler"), e.Message, "OK");
            return;
        }
    }

    async Task PayWitchAppStore()
    {
        try
        {
            await CrossInAppBilling.Current.ConnectAsync();

            if (!CrossInAppBilling.Current.CanMakePayments)
            {
                System.Diagnostics.Debugger.Break();
                return;
            }

            InAppBillingPurchase purchase = null;

            var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);
            if (purchases?.FirstOrDefault(p => p.ProductId == product.ProductId) is { } p)
                purchase = p;

            if (purchase == null)
            {
                //not purchased, launch the purchase flow
                purchase = await CrossInAppBilling.Current.PurchaseAsync(product.ProductId);
            }

            if (purchase.State == PurchaseState.Purchased)
            {
                this.GridLizenzKaufenInfo.IsVisible = false;
                await ConsumePurchaseAsync(purchase);
                //we have finished and have bought it!
                await DisplayAlert(Strings.TranslateWordFromDE("Erfolgreich"), Strings.TranslateWordFromDE("es kann einige Zeit dauern, bis Ihr kauf bestätigt wurde!"), "OK");
            } else if (purchase.State == PurchaseState.PaymentPending) { 
                Preferences.Set("purchase", "PaymentPending");             
            }
        }
        catch (Exception e)
        {
            await DisplayAlert(Strings.TranslateWordFromDE("Fehler"), e.Message, "OK");
            return;

        }
    }

    static async Task ConsumePurchaseAsync(InAppBillingPurchase purchase)
    {
        string purchaseToken = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(purchase.OriginalJson + "\t" + purchase.Signature));

        App.client.CheckPaymentToken(purchaseToken, "Android");

        if (await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.TransactionIdentifier))
        {
            Preferences.Remove("purchase");
        }
    }
    public static void StartCheckPendingPayments()
    {
        TimerCheck = new System.Timers.Timer(5000);
        TimerCheck.Elapsed += TimerCheck_Elapsed;
        TimerCheck.Start();
    }

    async private static void TimerCheck_Elapsed(object sender, ElapsedEventArgs e)
    {
        bool needCheck = false;
        string purchase = Preferences.Get("purchase", null);
        if(purchase != null)
            needCheck = true;
        else if(firstTimeInit == false)
            needCheck = true;

        if (needCheck)
            await CheckPendingPayments();
    }

    public static async Task CheckPendingPayments()
    {
        try
        {
            await CrossInAppBilling.Current.ConnectAsync();
     
            var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);

            int numberOfPurchases = purchases.Count();

            foreach (var p in purchases)
            {
                if (p.State == PurchaseState.Purchased)
                {
                    await ConsumePurchaseAsync(p);
                }
            }

            if (numberOfPurchases == 0)
            {
                Preferences.Remove("purchase");
            }

            firstTimeInit = true;
        }
        catch (Exception e)
        {
            if(Microsoft.Maui.Devices.DeviceInfo.DeviceType != DeviceType.Virtual) 
                App.AddLog("LizenzPage.CheckPendingPayments()", e.Message);
        }
    }

    async Task LoadProducts()
    {
        var billing = CrossInAppBilling.Current;

        try
        {
            productID = "com.fenvonix.autosuchprogramm.purchase.gold1monat";

            string[] productIds = new[] {
                    productID
                };
            var connected = await billing.ConnectAsync();
            if (connected)
            {
                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                foreach (var item in items)
                {
                    product = item;
                    break;
                }

                LabelPrice.Text = product.LocalizedPrice.ToString();
            }
        }
        catch (InAppBillingPurchaseException purchaseEx)
        {
            App.AddLog("LizenzPage.LoadProducts()", purchaseEx.Message);
        }
        catch (Exception ex)
        {
            App.AddLog("LizenzPage.LoadProducts()", ex.Message);
        }
        finally
        {

            await billing.DisconnectAsync();


        }
    }


}
