/*
 * Builds a screen's view once and caches it. GetView inflates a shared layout that holds a title
 * and a container, fills the container with whatever a subclass returns from InflateAccessView,
 * and returns the same root on later calls. The title and background helpers use views and the
 * context set there, so GetView must run first. OnBring2Front and OnBring2Back record whether the
 * screen is in the back and start or stop the flashing view when one is present.
 */
using Android.Content;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ValmeRio.Droid.Utilities;
using ValmeRio.Droid.Views;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Fragments.Access
{
    public class AccessBaseFragment
    {
        protected Context mContext;

        protected LinearLayout mAccessRootView;

        protected TextView mTitleTextView;

        protected FlashingView mFlashView;

        protected View mRootView;

        protected bool mHasCreatedView = false;

        public bool HasBeenSent2Back { get; protected set; } = false;

        public AccessViewModel ViewModel { get; set; }

        public View GetView(Context context)
        {
            // Later calls return the cached root and ignore the context passed in, so mContext
            // stays the one from the first call.
            if (mHasCreatedView)
            {
                return mRootView;
            }

            mContext = context;
            mRootView = LayoutInflater.From(context).Inflate(Resource.Layout.AccessBaseView, null);

            mTitleTextView = mRootView.FindViewById<TextView>(Resource.Id.tvTitle);
            // Adds no extra spacing and multiplies the line height by 1.5.
            mTitleTextView.SetLineSpacing(0, 1.5f);
            mAccessRootView = mRootView.FindViewById<LinearLayout>(Resource.Id.accessview);

            // Subclasses supply their content here; the base returns null, which leaves the
            // container empty.
            View viewAccess = InflateAccessView(context);
            if (viewAccess != null)
            {
                mAccessRootView.AddView(viewAccess,LayoutHelper.CreateLinear(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0, 0, 0, 0));
            }

            mHasCreatedView = true;
            return mRootView;
        }

        protected virtual View InflateAccessView(Context context)
        {
            return null;
        }

        protected void SetBackgroundColor(int resId)
        {
            mRootView.SetBackgroundColor(AndroidUtilities.GetColor(mContext, resId));
        }

        protected void SetTitle(string text)
        {
            mTitleTextView.Text = text;
        }

        protected void SetTitle(int resId)
        {
            mTitleTextView.Text = mContext.GetString(resId);
        }

        protected void SetFormattedTitle(ICharSequence formattedText)
        {
            mTitleTextView.TextFormatted = formattedText;
        }

        protected string GetCarParkName()
        {
            var cpName = string.Empty;
            // Inside a car park the name comes from the current user status, otherwise from the
            // view model; in both cases a missing or empty name becomes "N/A".
            if(VallaraApp.Instance.InCarPark()) 
            {
                cpName = string.IsNullOrEmpty(VallaraApp.Instance.CurUserStatus?.CarParkName) ? "N/A" : VallaraApp.Instance.CurUserStatus.CarParkName;
            }
            else
            {
                cpName = string.IsNullOrEmpty(ViewModel?.CarParkName) ? "N/A" : ViewModel.CarParkName;
            }
            return cpName;
        }

        public virtual void OnBring2Front()
        {
            HasBeenSent2Back = false;

            // Resets the background to white each time the screen comes forward; when mFlashView
            // is null, flashing is skipped.
            SetBackgroundColor(Resource.Color.white);
            mFlashView?.StartFlashing();
        }

        public virtual void OnBring2Back()
        {
            HasBeenSent2Back = true;
            mFlashView?.StopFlashing();
        }

    }
}
