/*
 * Drives the shell's page visibility and routing from MessagingCenter messages. A login message
 * shows the main pages, chooses a start page from the license state and the number of search
 * filters, starts receiving cars, requests permissions and starts the pending-payment check. Other
 * messages hide the login or loading page, or route to login.
 */
using ElnoDor.App.Resources.Languages;
using ElnoDor.App.Views;
using ZXing.Net.Maui;

namespace ElnoDor.App
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            MessagingCenter.Subscribe<object>(this, "UserLoggedIn", (sender) =>
            {
                LoadingPage.IsVisible = false;
                RegistrierenPage.IsVisible = false;
                ErgebnissePage.IsVisible = true;
                SuchfilterPage.IsVisible = true;
                ParkplatzPage.IsVisible = true;
                LizenzPage.IsVisible = true;
                EinstellungenPage.IsVisible = true;

                // The license page wins only once an expired license is more than 15 days past
                // PayTo; for example, 20 days past PayTo goes there, 10 days does not. Navigation
                // is not awaited.
                if (App.client.Info.Expired && App.client.Info.PayTo.AddDays(15) < DateTime.Now)
                    Shell.Current.GoToAsync("//LizenzPage");
                else if (App.client.SearchFilters.Count == 0)
                    Shell.Current.GoToAsync("//SuchfilterPage");
                else
                    Shell.Current.GoToAsync("//ErgebnissePage");

                if(App.client.Info.BetaTester)
                    DebugPage.IsVisible = true;

                App.client.StartReceiveCars();

                // Errors thrown by the permission request are discarded, so the payment check
                // still starts.
                try { RequestPermissionsNonAsync(); } catch (Exception) { }

                Views.LizenzPage.StartCheckPendingPayments();
            });


            MessagingCenter.Subscribe<object>(this, "HideLoginPage", (sender) =>
            {
                LoginPage.IsVisible = false;
            });
            MessagingCenter.Subscribe<object>(this, "HideLoadingPage", (sender) =>
            {
                LoadingPage.IsVisible = false;
            });


            MessagingCenter.Subscribe<object>(this, "UserMustLoggin", (sender) =>
            {
                LoadingPage.IsVisible = false;

                Shell.Current.GoToAsync("//LoginPage");
            });
        }

        private void RequestPermissionsNonAsync() 
        {
            // The phone permission is requested only after the notification request completes, and
            // neither result is checked.
            Permissions.RequestAsync<Permissions.PostNotifications>().GetAwaiter().OnCompleted(() =>
            {
                Permissions.RequestAsync<Permissions.Phone>();
            });
        }
    }
}
