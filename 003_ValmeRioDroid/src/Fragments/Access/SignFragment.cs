/*
 * Shows the register and sign-in choice. It inflates the sign layout and wires its register
 * button, sign-in button and learn-more text to three callbacks supplied by the owner. Each
 * handler does nothing while the fragment has been sent to the back. The inherited title view is
 * hidden, so only this layout's own controls show.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Java.Lang;

using ValmeRio;
using ValmeRio.Droid;
using ValmeRio.Droid.Utilities;
using ValmeRio.Models;
using ValmeRio.Droid.Views;

namespace ValmeRio.Droid.Fragments.Access
{
   

    public class SignFragment : AccessBaseFragment
    {
        /// <summary>
        /// Any of the three callbacks may be left unset; the handlers invoke them with ?., so an
        /// unset one is skipped.
        /// </summary>
        public System.Action OnReg { get; set; }
        public System.Action OnLogin { get; set; }
        public System.Action OnLearnMore { get; set; }

        protected override View InflateAccessView(Context context)
        {
            View view = LayoutInflater.From(context).Inflate(Resource.Layout.AccessSignView, null);
            Button btnReg = view.FindViewById<Button>(Resource.Id.btnReg);
            Button btnSignIn = view.FindViewById<Button>(Resource.Id.btnSignIn);
            TextView tvLearnMore = view.FindViewById<TextView>(Resource.Id.tvLearnMore);

            btnReg.Click += (object sender, System.EventArgs e) =>
            {
                // Ignores taps while HasBeenSent2Back is true, so a view that is no longer in
                // front cannot fire the callback.
                if (HasBeenSent2Back) return;

                OnReg?.Invoke();
            };

            btnSignIn.Click += (object sender, System.EventArgs e) =>
            {
                if (HasBeenSent2Back) return;

                OnLogin?.Invoke();
            };

            tvLearnMore.Click += (object sender, System.EventArgs e) =>
            {
                if (HasBeenSent2Back) return;

                OnLearnMore?.Invoke();
            };

            // mTitleTextView is inherited and is dereferenced here, so it must already exist when
            // InflateAccessView runs.
            mTitleTextView.Visibility = ViewStates.Gone;

            return view;
        }



    }
}
