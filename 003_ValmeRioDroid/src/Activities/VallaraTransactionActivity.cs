/*
 * Fetches the user's past transactions from UserAPIService behind a loading dialog. On failure it
 * shows the server's error, or a fixed message when that error is empty, and never binds the list.
 * Otherwise the list is bound to the transactions, and the no-data label shows when the list is
 * null or empty.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using Acr.UserDialogs;
using ValmeRio.Droid.Adapters;
using ValmeRio.Helpers;
using ValmeRio.Services.User;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Lists the signed-in user's past transactions in the order the server sends them.
    /// </summary>
    [Activity(Label = "Transactions")]
    public class VallaraTransactionActivity : VallaraBaseActivity<VallaraViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VallaraListActivity_layout);

            InitActivity();
            Title = "Transactions";

            LoadTransactions();
        }

        private async void LoadTransactions()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                var response = await new UserAPIService().GetTransactionAsync();
                if (response.Result != Status.Success)
                {
                    UserDialogs.Instance.Alert(string.IsNullOrEmpty(response.ErrMsg) ? "Loading transactions was unsuccessful, please try again." : response.ErrMsg);
                    // Returns before an adapter is set, so the list stays empty and tvNoData keeps
                    // the visibility its layout gives it.
                    return;
                }

                // Worked out before binding because Transactions can be null; the adapter gets
                // that null as it is.
                bool hasData = response.Transactions != null && response.Transactions.Count > 0;
                FindViewById<ListView>(Resource.Id.listView).Adapter = new TransactionAdapter(this, response.Transactions);
                FindViewById<TextView>(Resource.Id.tvNoData).Visibility = hasData ? ViewStates.Gone : ViewStates.Visible;
            }
        }
    }
}
