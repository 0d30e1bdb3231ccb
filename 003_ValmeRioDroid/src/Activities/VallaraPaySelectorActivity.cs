/*
 * Lets the user choose a vehicle and a credit card for a parking zone, then opens the session
 * summary. The view model comes from the application's shared data, and the chosen items are
 * written into its SelVehicle and SelCreditCard. A single ListView acts as a dropdown that is
 * moved between the vehicle and payment sections, and mDatasetType decides which collection its
 * adapter and item-click handler use. A local broadcast receiver keeps the lists up to date when
 * vehicles or cards are added, changed or removed in other screens. Next only proceeds when both a
 * vehicle and a card are selected.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.Constraints;

using Acr.UserDialogs;

using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Zone")]
    public class VallaraPaySelectorActivity : VallaraBaseActivity<ParkingZoneViewModel>
    {
        /// <summary>
        /// Picks which collection the shared dropdown shows; the adapter's Count and GetView and
        /// the item-click handler all switch on it, so it must be set before ShowDropdownList
        /// attaches the adapter.
        /// </summary>
        private enum DataSourceType
        {
            vehicle,
            creditCard
        }

        ListView mDropDowList;
        DropDownListAdapter mAdapter;
        View mVehicleContainerView, mPaymentContainerView;
        ConstraintLayout mVehicleRootView, mPaymentRootView;
        TextView mTvVehicle, mTvPayment;
        /// <summary>
        /// Starts as vehicle, the enum's default value, until a dropdown arrow sets it.
        /// </summary>
        DataSourceType mDatasetType;
        LocalBroadcastManager mLocalBroadcastManager;
        BroadcaseReceiverImp mBroadcastReceiver;

        #region UIApplication methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VallaraPaySelectorActivity);

            InitActivity();

            var zoneId = Intent.GetLongExtra("ZoneId", 0);

            InitViewModel(zoneId);

            // The receiver is registered here, so vehicle and card changes made in the manage
            // screens this activity opens are delivered back to it.
            mLocalBroadcastManager = LocalBroadcastManager.GetInstance(this);
            mBroadcastReceiver = new BroadcaseReceiverImp(this);

            // The filter covers five actions, and BroadcaseReceiverImp tells them apart by
            // comparing intent.Action against the same constants.
            var filter = new IntentFilter(LOCAL_BROADCAST_ACTION_VEHICLE_ADDED);
            filter.AddAction(LOCAL_BROADCAST_ACTION_VEHICLE_UPDATED);
            filter.AddAction(LOCAL_BROADCAST_ACTION_VEHICLE_DELETE);
            filter.AddAction(LOCAL_BROADCAST_ACTION_CREDIT_CARD_ADDED);
            filter.AddAction(LOCAL_BROADCAST_ACTION_CREDIT_CARD_REMOVED);

            mLocalBroadcastManager.RegisterReceiver(mBroadcastReceiver, filter);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The title is reapplied each time the activity becomes visible, but only once the
            // view model has been set.
            if (BindingContext != null)
            {
                BindingContext.Title = "Zone";
            }
        }
        #endregion

        #region Activity methods

        protected override void InitActivity()
        {
            base.InitActivity();

            FindViewById<Button>(Resource.Id.btnNext).Click += (s, e) => OnNext();

            FindViewById<ImageButton>(Resource.Id.btnVehicleDrop).Click += (s, e) =>
            {
                // With no vehicles the arrow does nothing; tapping it again while the list is
                // already in the vehicle section also does nothing, so it opens but does not
                // toggle closed.
                if (!BindingContext.Vehicles.Any()) return;

                if (mDropDowList.Parent as ViewGroup == mVehicleRootView) return;

                // The list is detached from whichever section holds it first, because a view can
                // have only one parent and adding it to a second one would throw.
                RemoveDrowdownList();
                mDatasetType = DataSourceType.vehicle;
                ShowDropdownList(mVehicleRootView, mVehicleContainerView);
            };
            FindViewById<ImageButton>(Resource.Id.btnPaymentDrop).Click += (s, e) =>
            {
                if (!BindingContext.CreditCards.Any()) return;

                if (mDropDowList.Parent as ViewGroup == mPaymentRootView) return;

                RemoveDrowdownList();
                mDatasetType = DataSourceType.creditCard;
                ShowDropdownList(mPaymentRootView, mPaymentContainerView);
            };
            FindViewById<Button>(Resource.Id.btnMgrVehicle).Click += (s, e) =>
            {
                var intent = new Intent(this, typeof(ManageVehicleActivity));
                StartActivity(intent);
            };
            FindViewById<Button>(Resource.Id.btnMgrPayment).Click += (s, e) =>
            {
                var intent = new Intent(this, typeof(BillingActivity));
                StartActivity(intent);
            };

            mDropDowList = new ListView(this);
            mDropDowList.SetBackgroundResource(Resource.Drawable.drop_down_list_dark_blue_border);
            // A generated id is needed because ConstraintSet connects views by id, and this list
            // is created in code rather than inflated.
            mDropDowList.Id = View.GenerateViewId();
            // e.Position indexes whichever collection mDatasetType names, which matches the order
            // the adapter showed.
            mDropDowList.ItemClick += (s, e) =>
            {
                switch (mDatasetType)
                {
                    case DataSourceType.vehicle:

                        BindingContext.SelVehicle = BindingContext.Vehicles[e.Position];
                        mVehicleRootView.RemoveView(mDropDowList);
                        UpdateVehicleDesc(BindingContext.SelVehicle);
                        break;

                    case DataSourceType.creditCard:

                        BindingContext.SelCreditCard = BindingContext.CreditCards[e.Position];
                        mPaymentRootView.RemoveView(mDropDowList);
                        UpdatePaymentDesc(BindingContext.SelCreditCard);
                        break;
                }

                // After a pick the list is hidden, the adapter is detached, and both manage
                // buttons are shown again.
                mDropDowList.Visibility = ViewStates.Gone;
                mDropDowList.Adapter = null;
                FindViewById<Button>(Resource.Id.btnMgrVehicle).Visibility = ViewStates.Visible;
                FindViewById<Button>(Resource.Id.btnMgrPayment).Visibility = ViewStates.Visible;
            };

            mTvVehicle = FindViewById<TextView>(Resource.Id.tvVehicleDesc);
            mTvPayment = FindViewById<TextView>(Resource.Id.tvPaymentDesc);

            mVehicleContainerView = FindViewById(Resource.Id.vehicleDropDownListContainer);
            mPaymentContainerView = FindViewById(Resource.Id.paymentDropDownListContainer);

            mVehicleRootView = FindViewById<ConstraintLayout>(Resource.Id.vehicleSection);
            mPaymentRootView = FindViewById<ConstraintLayout>(Resource.Id.paymentSection);

            // Created once and attached to the list only while a dropdown is open.
            mAdapter = new DropDownListAdapter(this);
        }

        void InitViewModel(long zoneId)
        {
            // The view model must already be stored under "ParkingZoneViewModel" in the
            // application's SharedData before this activity starts, because UpdateUI reads its
            // Vehicles and CreditCards straight away.
            BindingContext = (Application as ElbeZaDroidApp).SharedData["ParkingZoneViewModel"] as ParkingZoneViewModel;
            UpdateUI();
        }

        /// <summary>
        /// The active vehicle is preferred, then the first one; the card is shown and selected only
        /// when one is marked Default, with no fallback to another card.
        /// </summary>
        private void UpdateUI()
        {
            var vehicle = BindingContext.Vehicles.FirstOrDefault(v => v.IsActive);
            if (vehicle == null)
            {
                vehicle = BindingContext.Vehicles.FirstOrDefault();
            }
            UpdateVehicleDesc(vehicle);

            var card = BindingContext.CreditCards.FirstOrDefault(c => c.Default);
            // When no card is marked Default, SelCreditCard becomes null and OnNext stops at the
            // card prompt.
            BindingContext.SelCreditCard = card;
            UpdatePaymentDesc(card);
        }

        /// <summary>
        /// Besides setting the label this also writes SelVehicle, so it is the point where the
        /// vehicle choice is stored; a null model picks the prompt from whether any vehicles exist.
        /// </summary>
        private void UpdateVehicleDesc(VehicleModel model)
        {
            if (model == null)
            {
                if (BindingContext.Vehicles.Any())
                    mTvVehicle.Text = "Please select a vehicle";
                else
                    mTvVehicle.Text = "No registered vehicle";
            }
            else
            {
                mTvVehicle.TextFormatted = GetVehicleDescText(model);
            }

            BindingContext.SelVehicle = model;
        }

        /// <summary>
        /// Only sets the label; callers store SelCreditCard themselves.
        /// </summary>
        private void UpdatePaymentDesc(UserCardAccountModel model)
        {
            if (model == null)
            {
                mTvPayment.Text = "Please select a credit card";
            }
            else
            {
                mTvPayment.TextFormatted = GetPaymentDesc(model);
            }
        }

        private SpannableString GetVehicleDescText(VehicleModel model)
        {
            // For Desc "Civic" and plate "ABC123" the text is "Civic\nABC123": indices 0 to 5 get
            // 15sp bold, and the search from index 5 finds the plate at 6, so 6 to 12 gets 12sp.
            var desc = string.Format("{0}\n{1}", model.Desc, model.LicensePlate);

            var ss = new SpannableString(desc);

            int startIndex = 0;
            int endIndex = model.Desc.Length;

            ss.SetSpan(new AbsoluteSizeSpan(15, true), startIndex, endIndex, SpanTypes.ExclusiveExclusive); // Set Description text size
            ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), startIndex, endIndex, SpanTypes.ExclusiveExclusive);

            // The search starts after Desc, so a plate that also appears inside Desc is not found
            // there and the 12sp span stays on the plate line.
            startIndex = desc.IndexOf(model.LicensePlate, endIndex, StringComparison.Ordinal);
            endIndex = startIndex + model.LicensePlate.Length;

            ss.SetSpan(new AbsoluteSizeSpan(12, true), startIndex, endIndex, SpanTypes.ExclusiveExclusive); // set License plate text size

            return ss;
        }

        private SpannableString GetPaymentDesc(UserCardAccountModel model)
        {
            // For an 8-character AccountNum the first line spans 0 to 8 and gets 15sp bold, the
            // newline sits at 8, and ExpiryDate starts at 9 for the 12sp span.
            var desc = string.Format("{0}\n{1}", model.AccountNum, model.ExpiryDate);

            var ss = new SpannableString(desc);

            int startIndex = 0;
            int endIndex = model.AccountNum.Length;

            ss.SetSpan(new AbsoluteSizeSpan(15, true), startIndex, endIndex, SpanTypes.ExclusiveExclusive); // Set account number text size
            ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), startIndex, endIndex, SpanTypes.ExclusiveExclusive);

            startIndex = desc.IndexOf(model.ExpiryDate, startIndex, StringComparison.Ordinal);
            endIndex = startIndex + model.ExpiryDate.Length;

            ss.SetSpan(new AbsoluteSizeSpan(12, true), startIndex, endIndex, SpanTypes.ExclusiveExclusive); // set expiry date text size

            return ss;
        }

        /// <summary>
        /// Places the list under the section's container and stretches it to the section's bottom,
        /// then attaches the adapter and hides the manage button of the open section.
        /// </summary>
        private void ShowDropdownList(ConstraintLayout parent, View containerView)
        {
            // A width of 0 in ConstraintLayout means match constraints, so the list takes the
            // width between the start and end it is connected to below.
            var layoutParam = new ViewGroup.MarginLayoutParams(0, ViewGroup.LayoutParams.WrapContent);

            mDropDowList.LayoutParameters = layoutParam;

            var constraints = new ConstraintSet();

            // The list is added before Clone so the cloned set already contains it and the Connect
            // calls and ApplyTo apply to it.
            parent.AddView(mDropDowList);

            constraints.Clone(parent);

            constraints.Connect(mDropDowList.Id, ConstraintSet.Start, containerView.Id, ConstraintSet.Start);
            constraints.Connect(mDropDowList.Id, ConstraintSet.End, containerView.Id, ConstraintSet.End);

            constraints.Connect(mDropDowList.Id, ConstraintSet.Top, containerView.Id, ConstraintSet.Bottom);
            constraints.Connect(mDropDowList.Id, ConstraintSet.Bottom, parent.Id, ConstraintSet.Bottom);

            constraints.ApplyTo(parent);

            mDropDowList.Visibility = ViewStates.Visible;

            mDropDowList.Adapter = mAdapter;
            // The adapter's Count depends on mDatasetType, so it is notified after each switch to
            // rebuild the rows for the new collection.
            mAdapter.NotifyDataSetChanged();

            FindViewById<Button>(Resource.Id.btnMgrVehicle).Visibility = mDatasetType == DataSourceType.vehicle ? ViewStates.Invisible : ViewStates.Visible;
            FindViewById<Button>(Resource.Id.btnMgrPayment).Visibility = mDatasetType == DataSourceType.creditCard ? ViewStates.Invisible : ViewStates.Visible;
        }

        private void RemoveDrowdownList()
        {
            // When the list has no parent, parentView is null and only the visibility and adapter
            // are reset.
            var parentView = mDropDowList.Parent as ViewGroup;
            parentView?.RemoveView(mDropDowList);

            mDropDowList.Visibility = ViewStates.Gone;
            mDropDowList.Adapter = null;

            parentView?.RequestLayout();
        }

        private void OnNext()
        {
            if (BindingContext.SelVehicle == null)
            {
                UserDialogs.Instance.Alert("Please select a vehicle.");
                return;
            }
            else if (BindingContext.SelCreditCard == null)
            {
                UserDialogs.Instance.Alert("Please select a credit card.");
                return;
            }

            var intent = new Intent(this, typeof(VallaraPaySessionSummaryActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// A new vehicle is appended but not selected; if nothing is selected, the label changes
        /// from "No registered vehicle" to the selection prompt.
        /// </summary>
        private void OnVehicleAdded(VehicleModel model)
        {
            if (model == null) return;

            BindingContext.Vehicles.Add(model);

            if (BindingContext.SelVehicle == null)
            {
                mTvVehicle.Text = "Please select a vehicle";
            }
        }

        private void OnVehicleUpdated(VehicleModel model)
        {
            if (model == null) return;

            // The entry is matched by VehicleId, and an id that is not in the list leaves it
            // unchanged.
            var vehicle = BindingContext.Vehicles.FirstOrDefault(v => v.VehicleId == model.VehicleId);
            vehicle?.Clone(model);

            // The label is only redrawn when the updated vehicle is the selected one, and it uses
            // the received model.
            if ((BindingContext.SelVehicle != null) && (BindingContext.SelVehicle.VehicleId == model.VehicleId))
            {
                mTvVehicle.TextFormatted = GetVehicleDescText(model);
            }
        }

        private void OnVehicleDeleted(VehicleModel model)
        {
            if (model == null) return;

            var index = BindingContext.Vehicles.FindIndex(v => v.VehicleId == model.VehicleId);
            // An id that is not in the list leaves both the list and the selection untouched.
            if (index < 0) return;

            BindingContext.Vehicles.RemoveAt(index);

            // Deleting the selected vehicle clears the selection, and the prompt then depends on
            // whether any vehicles remain.
            if ((BindingContext.SelVehicle != null) && (BindingContext.SelVehicle.VehicleId == model.VehicleId))
            {
                BindingContext.SelVehicle = null;
                mTvVehicle.TextFormatted = null;

                if (BindingContext.Vehicles.Any())
                {
                    mTvVehicle.Text = "Please select a vehicle";
                }
                else
                {
                    mTvVehicle.Text = "No registered vehicle";
                }
            }
        }

        private void OnCreditCardDeleted()
        {
            // Only acts when the app status reports the user has no card; otherwise the loaded
            // cards and the selection stay as they are.
            if (VallaraApp.Instance.CurUserStatus.HasCard == false)
            {
                BindingContext.CreditCards?.Clear();
                BindingContext.SelCreditCard = null;

                mTvPayment.Text = "Please select a credit card.";
            }
        }

        private void OnCreditCardAdded()
        {
            // The reload runs off the UI thread, and the label and selection are updated inside
            // RunOnUiThread.
            Task.Run(async () =>
            {

                var ret = await BindingContext.GetCreditCard();
                if (ret.Result != Status.Success)
                {
                    UserDialogs.Instance.Alert("Fail to load your payment information.");
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        // Reapplies and selects the default card after the reload, since the
                        // reload replaced the card objects.
                        BindingContext.SelCreditCard = BindingContext.CreditCards.FirstOrDefault(c => c.Default);
                        UpdatePaymentDesc(BindingContext.SelCreditCard);
                    });
                }

            });
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Reads the owner's mDatasetType on every Count and GetView call, so one instance serves
        /// both dropdowns.
        /// </summary>
        class DropDownListAdapter : BaseAdapter
        {
            VallaraPaySelectorActivity mOwner;

            public DropDownListAdapter(VallaraPaySelectorActivity owner)
            {
                mOwner = owner;
            }

            public override int Count
            {
                get
                {
                    int count = 0;

                    if (mOwner?.BindingContext != null)
                    {
                        switch (mOwner.mDatasetType)
                        {
                            case DataSourceType.vehicle: count = mOwner.BindingContext.Vehicles.Count; break;
                            case DataSourceType.creditCard: count = mOwner.BindingContext.CreditCards.Count; break;
                        }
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

            /// <summary>
            /// Rows use the owner's own formatting methods, so dropdown entries look like the
            /// section labels.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                TextCellViewHolder holder = null;

                if (convertView == null)
                {
                    convertView = LayoutInflater.From(mOwner).Inflate(Resource.Layout.TextViewCell, parent, false);

                    holder = new TextCellViewHolder(convertView);
                    convertView.Tag = holder;
                }
                else
                {
                    holder = convertView.Tag as TextCellViewHolder;
                }

                SpannableString desc = null;

                switch (mOwner.mDatasetType)
                {
                    case DataSourceType.vehicle:

                        desc = mOwner.GetVehicleDescText(mOwner.BindingContext.Vehicles[position]);

                        break;
                    case DataSourceType.creditCard:

                        desc = mOwner.GetPaymentDesc(mOwner.BindingContext.CreditCards[position]);
                        break;
                }

                holder.TextField.TextFormatted = desc;

                return convertView;
            }
        }

        class TextCellViewHolder : Java.Lang.Object
        {
            public TextView TextField { get; private set; }

            public TextCellViewHolder(View view)
            {
                TextField = view.FindViewById<TextView>(Resource.Id.textView);
            }
        }

        /// <summary>
        /// A single tap closes the dropdown through RemoveDrowdownList; the other callbacks return
        /// true, which marks those gestures as handled.
        /// </summary>
        class GestureDetectorListenerImpl : Java.Lang.Object, GestureDetector.IOnGestureListener
        {
            VallaraPaySelectorActivity mOwner;

            public GestureDetectorListenerImpl(VallaraPaySelectorActivity owner)
            {
                mOwner = owner;
            }

            public bool OnDown(MotionEvent e)
            {
                return true;
            }

            public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                return true;
            }

            public void OnLongPress(MotionEvent e)
            {
            }

            public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                return true;
            }

            public void OnShowPress(MotionEvent e)
            {
            }

            public bool OnSingleTapUp(MotionEvent e)
            {
                mOwner.RemoveDrowdownList();

                return true;
            }
        }

        /// <summary>
        /// Vehicle actions carry the model as a string extra named "payload", which
        /// VehicleModel.GetModel turns back into a model; the handlers ignore a null result. Card
        /// actions carry no payload and trigger a reload or a status check instead.
        /// </summary>
        class BroadcaseReceiverImp : BroadcastReceiver
        {
            VallaraPaySelectorActivity mOwner;

            public BroadcaseReceiverImp(VallaraPaySelectorActivity owner)
            {
                mOwner = owner;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                var action = intent.Action;

                if (action == VallaraPaySelectorActivity.LOCAL_BROADCAST_ACTION_VEHICLE_ADDED)
                {
                    var payload = intent.GetStringExtra("payload");
                    mOwner.OnVehicleAdded(VehicleModel.GetModel(payload));
                }
                else if (action == VallaraPaySelectorActivity.LOCAL_BROADCAST_ACTION_VEHICLE_UPDATED)
                {
                    var payload = intent.GetStringExtra("payload");
                    mOwner.OnVehicleUpdated(VehicleModel.GetModel(payload));
                }
                else if (action == VallaraPaySelectorActivity.LOCAL_BROADCAST_ACTION_VEHICLE_DELETE)
                {
                    var payload = intent.GetStringExtra("payload");
                    mOwner.OnVehicleDeleted(VehicleModel.GetModel(payload));
                }
                else if (action == VallaraPaySelectorActivity.LOCAL_BROADCAST_ACTION_CREDIT_CARD_ADDED)
                {
                    mOwner.OnCreditCardAdded();
                }
                else if (action == VallaraPaySelectorActivity.LOCAL_BROADCAST_ACTION_CREDIT_CARD_REMOVED)
                {
                    mOwner.OnCreditCardDeleted();
                }
            }
        }

        #endregion
    }
}
