/*
 * Lists the access car parks for the user to pick a home car park. HomeCarParkViewModel.Init fills
 * CarParks behind a loading dialog, and the list adapter is then built on that same list. A tap
 * sends the chosen car park through a new UserViewModel. On success the activity returns its name
 * and closes; on failure it shows the server's message and stays open.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using Acr.UserDialogs;
using ValmeRio.Droid.Adapters;
using ValmeRio.Helpers;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Lists the access car parks. Choosing one asks the server to make it the user's home car
    /// park and returns Result.Ok with its name in the "CarParkName" extra.
    /// </summary>
    [Activity(Label = "Monthly Parking")]
    public class VallaraPerCarParkActivity : VallaraBaseActivity<HomeCarParkViewModel>
    {
        private ListView mListView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.MonthlyCarParkActivity);

            InitActivity();
            // Must be set before LoadCarParks and before any click, since both read
            // BindingContext.CarParks.
            BindingContext = new HomeCarParkViewModel();

            mListView = FindViewById<ListView>(Resource.Id.listView);
            mListView.ItemClick += (sender, e) =>
            {
                // The position indexes the same CarParks list the adapter was built on.
                ChangeCarPark(BindingContext.CarParks[e.Position]);
            };

            LoadCarParks();
        }

        private async void LoadCarParks()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                var result = await BindingContext.Init();
                if (result.Result != Status.Success)
                {
                    UserDialogs.Instance.Alert("Loading car parks was unsuccessful, please try again.");
                }

                // Runs even after a failed Init, so the list shows whatever CarParks holds after
                // the alert.
                mListView.Adapter = new PermanentCarParkAdapter(this, BindingContext.CarParks);
            }
        }

        private async void ChangeCarPark(Models.CarParkModel carPark)
        {
            using (UserDialogs.Instance.Loading("Sending your request..."))
            {
                var result = await new UserViewModel().ChangeCarPark(carPark);
                if (result.Result == Status.Success)
                {
                    var data = new Intent();
                    data.PutExtra("CarParkName", carPark.Name);
                    SetResult(Result.Ok, data);
                    // Finish is called inside the using block; the loading dialog closes when the
                    // block ends.
                    Finish();
                }
                else
                {
                    // Only the server's message is shown; the activity stays open so another car
                    // park can be tried.
                    UserDialogs.Instance.Alert(result.Message);
                }
            }
        }
    }
}
