/*
 * Base for the registration steps. It builds each step's view once through the subclass's
 * InflateAccessView, caches it, and carries the context, the view model and the OnNext callback
 * for the step. GetView must run before OnBringToFront or HideKeyboard, which rely on the view and
 * context it stores.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Utilities;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Fragments.Register
{
    public class RegBaseFragment
    {
        protected Android.Views.View mRegView;

        protected Android.Content.Context mContext;

        protected TextView mTitleTextView;

        protected bool mHasCreatedView = false;

        public RegStep Tag { get; set; }

        public UserViewModel ViewModel { get; set; }

        public bool IsValid { get; set; } = false;

        public Action<RegBaseFragment> OnNext { get; set; }
        
        public Android.Views.View GetView(Android.Content.Context context)
        {
            if (mHasCreatedView)
                return mRegView;

            // Stored before inflation because subclasses read mContext inside InflateAccessView.
            // Later calls return the cached view and ignore their context argument.
            mContext = context;

            mRegView = InflateAccessView(context);
            mHasCreatedView = true;

            mRegView.SetBackgroundColor(AndroidUtilities.GetColor(context, Resource.Color.white));
            mRegView.Clickable = true;
            // A tap on an empty part of the step's view closes the soft keyboard.
            mRegView.Click += (sender, e) =>
            {
                HideKeyboard(sender as View);
            };
 
            return mRegView;
        }

        /// <summary>
        /// Subclasses must override this and return a non-null view, because GetView calls methods
        /// on the result.
        /// </summary>
        protected virtual Android.Views.View InflateAccessView(Android.Content.Context context)
        {
            return null;
        }

        public virtual void OnBringToFront()
        {
            mRegView.Visibility = ViewStates.Visible;
        }
        
        protected void HideKeyboard(Android.Views.View view)
        {
            var imm = mContext.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            imm.HideSoftInputFromWindow(view.WindowToken, 0);
        }
    }
}
