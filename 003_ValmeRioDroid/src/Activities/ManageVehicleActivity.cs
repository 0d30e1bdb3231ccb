/*
 * Shows the user's vehicles in a list and lets them open the edit screen for one or add a new one.
 * The list adapter reads vehicles straight from the activity's view model on every call, so rows
 * only change after the view model is re-initialised on resume and NotifyDataSetChanged runs. Each
 * row's view holder builds a two-line styled label and forwards its pencil tap to the adapter's
 * OnEdit callback, which starts the edit screen with the vehicle id. A failed load shows an alert
 * and closes the activity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using Acr.UserDialogs;

using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Manage Vehicle")]
    public class ManageVehicleActivity : VallaraBaseActivity<VehicleViewModel>
    {
        private ListView mVehicleListView;
        private VehicleViewModel mViewModel;
        private VehicleAdapter mAdapter;

        #region UIApplication methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ManageVehicleActivity);

            InitActivity();
            // InitActivity runs first, so the adapter is attached while mViewModel is still null;
            // the adapter's Count returns 0 in that state.
            InitViewModel();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Loading on every resume means that coming back from the edit screen re-runs Init, so
            // vehicles added or changed there appear in the list.
            LoadVehicle();
        }

        #endregion


        #region ACtrivity methods

        protected override void InitActivity()
        {
            base.InitActivity();

            mVehicleListView = FindViewById<ListView>(Resource.Id.listVehicle);

            mVehicleListView.Adapter = mAdapter = new VehicleAdapter(this) 
                                                { OnEdit = (VehicleModel model) =>
                                                {
                                                    var intent = new Intent(this, typeof(EditVehicleActivity));
                                                    // The edit path passes the vehicle id under
                                                    // "VehicleId"; the footer's add button below starts
                                                    // the same activity without this extra.
                                                    intent.PutExtra("VehicleId", model.VehicleId);
                                                    StartActivity(intent);
                                                } };

            // The footer holds the add button and follows the last row, so it is still shown when
            // the list is empty.
            var footer = LayoutInflater.From(this).Inflate(Resource.Layout.VehicleListFooter, null);

            footer.FindViewById<Button>(Resource.Id.btnAdd).Click += (s, e) =>
            {
                var intent = new Intent(this, typeof(EditVehicleActivity));
                StartActivity(intent);
            };

            mVehicleListView.AddFooterView(footer);
        }

        private void InitViewModel()
        {
            BindingContext = mViewModel = new VehicleViewModel();
            BindingContext.Title = "Manage Vehicle";
        }

        private async void LoadVehicle()
        {
            // Disposing the loading dialog at the end of the using block hides it on both the
            // success path and the early return after a failure.
            using (UserDialogs.Instance.Loading("Loading...", null, null, true))
            {
                var ret = await mViewModel.Init();
                if (ret.Result != Status.Success)
                {
                    UserDialogs.Instance.Alert(ret.Message);
                    Finish();
                    return;
                }

                mAdapter?.NotifyDataSetChanged();
                // The prompt depends on the loaded list: one or more vehicles asks the user to
                // pick one to edit, zero asks them to add one.
                FindViewById<TextView>(Resource.Id.tvTitle).Text = mViewModel.Vehicles.Count > 0 ? "Please select the vehicle you wish to edit." :
                                                                                                     "Please add your vehicle.";
            }
        }

        #endregion

        /// <summary>
        /// Holds no data of its own; Count and GetView index into the owner's mViewModel.Vehicles,
        /// with the position doubling as the item id.
        /// </summary>
        class VehicleAdapter : BaseAdapter
        {
            ManageVehicleActivity mOwner;

            public VehicleAdapter(ManageVehicleActivity owner)
            {
                mOwner = owner;
            }

            public Action<VehicleModel> OnEdit { get; set; }

            public override int Count
            {
                get
                {
                    int count = 0;

                    // Returns 0 until the view model exists and has a Vehicles list, so the
                    // ListView can lay out before the first load finishes.
                    if (mOwner.mViewModel?.Vehicles != null)
                    {
                        count = mOwner.mViewModel.Vehicles.Count;
                    }

                    return count;
                }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                VehicleCellViewHolder holder = null;

                // Rows are recycled: a new row stores its holder in Tag, and a reused row gets it
                // back from there instead of searching its views again.
                if (convertView == null)
                {
                    convertView = LayoutInflater.From(mOwner).Inflate(Resource.Layout.VehicleCell, parent, false);

                    holder = new VehicleCellViewHolder(convertView);
                    convertView.Tag = holder;
                }
                else
                {
                    holder = convertView.Tag as VehicleCellViewHolder;
                }

                // Every call rebinds the holder, so a recycled row shows the vehicle at its new
                // position and its pencil edits that vehicle.
                holder.Vehicle = mOwner.mViewModel.Vehicles[position];
                holder.Edit = OnEdit;

                return convertView;
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        class VehicleCellViewHolder : Java.Lang.Object
        {
            private TextView mTextView;
            private ImageView mImgIcon;
            private VehicleModel mModel;

            public VehicleCellViewHolder(View view)
            {
                mTextView = view.FindViewById<TextView>(Resource.Id.tvVehicleDesc);
                mImgIcon = view.FindViewById<ImageView>(Resource.Id.imgIcon);

                // The handler is attached once, when the row is created, and reads Vehicle at tap
                // time, so it follows whatever vehicle the row was last bound to.
                view.FindViewById<ImageButton>(Resource.Id.btnPencil).Click += (s, e) =>
                {
                    Edit?.Invoke(Vehicle);
                };
            }

            public VehicleModel Vehicle
            {
                get { return mModel; }
                set
                {
                    // Assigning a vehicle also refreshes the row's text and active icon.
                    mModel = value;
                    UpdateVehicleDesc(mModel);
                }
            }

            public Action<VehicleModel> Edit { get; set; }

            private void UpdateVehicleDesc(VehicleModel model)
            {
                mTextView.TextFormatted = GetVehicleDescText(model);
                // Invisible rather than Gone keeps the icon's space, so rows line up whether or
                // not the vehicle is active.
                mImgIcon.Visibility = model.IsActive ? ViewStates.Visible : ViewStates.Invisible;
            }

            private Android.Text.SpannableString GetVehicleDescText(VehicleModel model)
            {
                // For Desc "Civic" and plate "ABC123" the text is "Civic\nABC123": indices 0 to 5
                // get 15sp bold, and the plate is found at 6, so 6 to 12 gets 12sp.
                var desc = string.Format("{0}\n{1}", model.Desc, model.LicensePlate);

                var ss = new Android.Text.SpannableString(desc);

                int startIndex = 0;
                int endIndex = model.Desc.Length;

                ss.SetSpan(new Android.Text.Style.AbsoluteSizeSpan(15, true), startIndex, endIndex, Android.Text.SpanTypes.ExclusiveExclusive); // Set Description text size
                ss.SetSpan(new Android.Text.Style.StyleSpan(TypefaceStyle.Bold), startIndex, endIndex, Android.Text.SpanTypes.ExclusiveExclusive);

                startIndex = desc.IndexOf(model.LicensePlate, startIndex, StringComparison.Ordinal);
                endIndex = startIndex + model.LicensePlate.Length;

                ss.SetSpan(new Android.Text.Style.AbsoluteSizeSpan(12, true), startIndex, endIndex, Android.Text.SpanTypes.ExclusiveExclusive); // set License plate text size

                return ss;
            }
        }
    }
}
