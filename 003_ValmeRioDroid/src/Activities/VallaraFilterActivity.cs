/*
 * Shows an editable parking filter screen and hands the result back to its caller. OnCreate loads
 * the saved filter through a new FindViewModel, builds a working FilterModel from it, and pushes
 * its values into the switches and the clearance label through SetFilterUI. The user flips
 * switches directly and picks a clearance in ClearanceFilterDialog, whose callback only updates
 * mClearance and the label. Nothing is written back until the toolbar home button runs
 * ApplyFilter. ApplyFilter reads the switches into the working filter and replaces the view
 * model's filter only when they differ, and in that case it returns Result.Ok.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Fragments;
using ValmeRio.Droid.Extensions;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Filter")]
    public class VallaraFilterActivity : VallaraBaseActivity<FindViewModel>
    {
        Switch mSwtOffStrt;
        Switch mSwtOnStrt;
        Switch mSwtClearance;
        Switch mSwtVallaraPay;
        TextView mTvClearance;
        /// <summary>
        /// Holds the clearance picked in the dialog or loaded from the filter; ApplyFilter stores
        /// it only while the clearance switch is on.
        /// </summary>
        float mClearance;
        FindViewModel mViewModel;

        /// <summary>
        /// Working filter that this screen edits; on close it is compared with mViewModel.Filter to
        /// decide whether anything changed.
        /// </summary>
        private FilterModel mFilter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.VallaraFilter);

            BindingContext = mViewModel = new FindViewModel();
            mViewModel.LoadFilter();
            // Edits go to this new FilterModel rather than to mViewModel.Filter, so ApplyFilter
            // can detect changes by comparing the two.
            mFilter = new FilterModel(mViewModel.Filter);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

            mSwtOffStrt = FindViewById<Switch>(Resource.Id.switchOffStreet);
            mSwtOnStrt = FindViewById<Switch>(Resource.Id.switchOnStreet);
            mSwtClearance = FindViewById<Switch>(Resource.Id.switchMaxClearance);
            mSwtVallaraPay = FindViewById<Switch>(Resource.Id.switchVallaraPay);
            mTvClearance = FindViewById<TextView>(Resource.Id.tvClearance);
            mTvClearance.Click += delegate
            {
                // The clearance dialog opens only while the clearance switch is on.
                if (!mSwtClearance.Checked) return;
                var clearanceDialog = new ClearanceFilterDialog();
                var bundle = new Bundle();
                // Seeds the dialog with the stored clearance from mFilter, or 0 when none is set.
                bundle.PutFloat("Clearance", mFilter.MaxClearance.HasValue ? mFilter.MaxClearance.Value : 0);
                clearanceDialog.Arguments = bundle;
                clearanceDialog.OnValueChanged = delegate (float value)
                {
                    mClearance = value;
                    // Values within 0.01 of 999 show as "Open Air" and values within 0.01 of 0
                    // show as "N/A"; anything else is shown as the number, so 2.5 gives "2.5".
                    if (Math.Abs(999f - mClearance) < 0.01f)
                        mTvClearance.Text = "Open Air";
                    else if (Math.Abs(0f - mClearance) < 0.01f)
                        mTvClearance.Text = "N/A";
                    else
                        mTvClearance.Text = mClearance.ToString();
                };
                clearanceDialog.Show(SupportFragmentManager, "ClearanceFilter");
            };

            // Must come after the FindViewById calls above, because SetFilterUI writes to those
            // views.
            SetFilterUI(mFilter);
            CustomUIByApp();

            Title = "Filters";
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_reset_menu, menu);            
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var isHandled = true;
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Closing always finishes the activity, but the caller receives Result.Ok only
                // when ApplyFilter found a change.
                if (ApplyFilter())
                    SetResult(Result.Ok);
                this.Finish();
            }
            else if (item.ItemId == Resource.Id.resetMenu)
            {
                // Reset changes only the working filter and the UI; it is saved only if the user
                // then closes through the home button.
                Reset();
            }
            else
            {
                isHandled = false;
            }
            return isHandled;
        }

        private void CustomUIByApp()
        {
            // Each flag hides its own group of views, and both can apply at once.
            if (GlobalConfig.IsBrabeNoApp)
            {
                FindViewById<RelativeLayout>(Resource.Id.offStreetFilter).SetVisibility(false, false);
                FindViewById<RelativeLayout>(Resource.Id.onStreetFilter).SetVisibility(false, false);
                FindViewById<TextView>(Resource.Id.tvDisplayTitle).SetVisibility(false, false);
                FindViewById<View>(Resource.Id.seperator1).SetVisibility(false, false);
                FindViewById<View>(Resource.Id.seperator2).SetVisibility(false, false);
            }

            if(GlobalConfig.IsWelvovio)
            {
                FindViewById<TextView>(Resource.Id.tvFeaturesTitle).SetVisibility(false, false);
                FindViewById<RelativeLayout>(Resource.Id.featureSection).SetVisibility(false, false);
            }
        }

        private void Reset()
        {
            mFilter.EnableOffStreeParking = true;
            mFilter.EnableOnStreetParking = true;
            mFilter.UbipayAvailable = false;
            // In SetFilterUI, 0 maps to the "N/A" label with the clearance switch off.
            mFilter.MaxClearance = 0f;
            SetFilterUI(mFilter);
        }

        private bool ApplyFilter()
        {
            mFilter.EnableOffStreeParking = mSwtOffStrt.Checked;
            mFilter.EnableOnStreetParking = mSwtOnStrt.Checked;
            mFilter.UbipayAvailable = mSwtVallaraPay.Checked;
            // With the clearance switch off no clearance limit is saved.
            mFilter.MaxClearance = mSwtClearance.Checked ? mClearance : 0f;

            // With no difference the view model keeps its current filter, and the caller gets no
            // Ok result.
            var changed = mFilter.IsChanged(mViewModel.Filter);
            if (changed)
                mViewModel.Filter = mFilter;

            return changed;
        }

        private void SetFilterUI(FilterModel filter)
        {
            mSwtOffStrt.Checked = filter.EnableOffStreeParking;
            mSwtOnStrt.Checked = filter.EnableOnStreetParking;
            mSwtVallaraPay.Checked = filter.UbipayAvailable;
            // A null clearance becomes 0 here, so turning the switch on without opening the dialog
            // stores 0.
            mClearance = filter.MaxClearance ?? 0f;

            // Null values and values within 0.01 of 0 leave the switch off with "N/A". A value
            // near 999 shows "Open Air" with the switch on. Any other value turns the switch on
            // and shows the number.
            if (filter.MaxClearance != null)
            {
                if (Math.Abs(0f - filter.MaxClearance.Value) < 0.01f)
                {
                    mTvClearance.Text = "N/A";
                    mSwtClearance.Checked = false;
                }
                else if (Math.Abs(999f - filter.MaxClearance.Value) < 0.01f)
                {
                    mTvClearance.Text = "Open Air";
                    mSwtClearance.Checked = true;
                }
                else
                {
                    mSwtClearance.Checked = true;
                    mTvClearance.Text = filter.MaxClearance.Value.ToString();
                }
            }
            else
            {
                mSwtClearance.Checked = false;
                mTvClearance.Text = "N/A";
            }
        }        
    }
}
