using System.ComponentModel;
using Acr.UserDialogs;
using Android.Content;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    public partial class VallaraBaseActivity<TViewModel>
    {
        /// <summary>
        /// Passes view model changes on to PropertyChanged on the UI thread, since a view model may
        /// raise them from a background task; the title follows the view model's.
        /// </summary>
        void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(VallaraViewModel.Title))
                    Title = (sender as VallaraViewModel)?.Title;
                PropertyChanged(sender as VallaraViewModel, e.PropertyName);
            });
        }

        /// <summary>
        /// Pay-by-app in the zone: signed in, the zone's view model is loaded and shared with the pay
        /// screens through SharedData, and the vehicle and card selector opens; signed out, the
        /// sign-in screen opens.
        /// </summary>
        protected async void PayInZone(ZoneModel zone)
        {
            if (!VallaraApp.Instance.IsLoggedIn())
            {
                StartActivity(new Intent(this, typeof(LoginActivity)));
                return;
            }

            var viewModel = new ParkingZoneViewModel(zone);
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                var result = await viewModel.Init();
                if (result.Result != Status.Success)
                {
                    UserDialogs.Instance.Alert(result.Message);
                    return;
                }
            }

            (Application as ElbeZaDroidApp).SharedData["ParkingZoneViewModel"] = viewModel;
            var intent = new Intent(this, typeof(VallaraPaySelectorActivity));
            intent.PutExtra("ZoneId", zone.ZoneId);
            StartActivity(intent);
        }
    }
}
