/*
 * Drives the billing screen by stacking three views in one RelativeLayout: email verification,
 * card registration and linked-card details. Users whose email is not confirmed see verification
 * first, and its OnNext calls LoadCard. LoadCard awaits the view model's card and shows
 * registration when none comes back, or the details otherwise. Each view is built once on first
 * show, pinned to fill the root and kept in a field; later calls unhide it and bring it to front.
 * A registered card is reloaded unless OnLinkedCard is set. Deleting a card switches back to
 * registration and announces the removal by local broadcast.
 */
using System;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Fragments.Register;
using ValmeRio.Droid.Views;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Billing Options")]
    public class BillingActivity : VallaraBaseActivity<BillViewModel>
    {
        //UI
        RelativeLayout mRootLayout;
        /// <summary>
        /// Each view holder stays null until its view is first shown, and is then reused instead of
        /// rebuilt.
        /// </summary>
        RegPaymentFragment mPaymentFragment;
        CreditCardDetailView mCardDetailView;
        RegVerifyFragment mVerifyFragment;

        /// <summary>
        /// When set, runs instead of LoadCard after a valid card registration, so a caller can
        /// decide what happens next.
        /// </summary>
        public Action OnLinkedCard { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.BillingActivity_layout);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.closewhite);
            mRootLayout = FindViewById<RelativeLayout>(Resource.Id.billRootLayout);
            BindingContext = new BillViewModel();
            // Card data is only requested once the email is confirmed.
            if (VallaraApp.Instance.CurUserStatus.EmailConfirmed)
            {
                LoadCard();
            }
            else
            {
                ShowEmailVerifyView();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

        }

        async void LoadCard()
        {
            // The loading dialog is disposed when the block ends, so it covers both the await and
            // the switch to the chosen view.
            using (UserDialogs.Instance.Loading("Loading....", null, null, true))
            {
                var card = await BindingContext.GetCard();
                if(card == null)
                {
                    ShowRegCreditCardView();
                }
                else
                {
                    ShowCreditCardDetailView(card);
                }
            }
        }

        void ShowRegCreditCardView()
        {
            // Hides the detail view so that, after a deleted card, only the registration form
            // remains in view.
            if (mCardDetailView != null)
            {
                mCardDetailView.GetView(this).Visibility = ViewStates.Gone;
            }
            if (mPaymentFragment != null)
            {
                // A reused registration view is notified, made visible and raised above its
                // siblings in the root.
                mPaymentFragment.OnBringToFront();
                var paymentView = mPaymentFragment.GetView(this);
                paymentView.Visibility = ViewStates.Visible;
                mRootLayout.BringChildToFront(paymentView);
            }
            else
            {
                mPaymentFragment = new RegPaymentFragment();
                mPaymentFragment.ViewModel = new UserViewModel()
                {
                    FirstName = VallaraApp.Instance.CurrentUser.FirstName,
                    LastName = VallaraApp.Instance.CurrentUser.LastName,
                    UserId = VallaraApp.Instance.CurrentUser.UserId
                };
                mPaymentFragment.OnNext = (paymentView) =>
                {
                    // Invalid input keeps the form open with an alert and neither calls
                    // OnLinkedCard nor reloads.
                    if(!paymentView.IsValid)
                    {
                        UserDialogs.Instance.Alert("Please check your input");
                        return;
                    }

                    if (OnLinkedCard != null)
                    {
                        OnLinkedCard();
                    }
                    else
                    {
                        LoadCard();
                    }
                };
                View view = mPaymentFragment.GetView(this);
                view.Id = View.GenerateViewId();
                RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                // The four parent-alignment rules plus MatchParent size make the view cover the
                // whole root, offset 10 pixels from the top.
                layoutParams.AddRule(LayoutRules.AlignParentLeft, view.Id);
                layoutParams.AddRule(LayoutRules.AlignParentRight, view.Id);
                layoutParams.AddRule(LayoutRules.AlignParentTop, view.Id);
                layoutParams.AddRule(LayoutRules.AlignParentBottom, view.Id);
                layoutParams.TopMargin = 10;
                view.LayoutParameters = layoutParams;
                // Added last, the new view is drawn over the root's earlier children.
                mRootLayout.AddView(view);
            }

        }

        void ShowCreditCardDetailView(CreditCardModel card)
        {
            if (mPaymentFragment != null)
            {
                // Hides the registration view, if one exists, so it does not stay under the card
                // details.
                mPaymentFragment.GetView(this).Visibility = ViewStates.Gone;
            }
            if (mCardDetailView != null)
            {
                View detailView = mCardDetailView.GetView(this);
                detailView.Visibility = ViewStates.Visible;
                mRootLayout.BringChildToFront(detailView);
            }
            else
            {
                mCardDetailView = new CreditCardDetailView();
                View view = mCardDetailView.GetView(this);
                view.Id = View.GenerateViewId();
                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                lp.AddRule(LayoutRules.AlignParentLeft, view.Id);
                lp.AddRule(LayoutRules.AlignParentRight, view.Id);
                lp.AddRule(LayoutRules.AlignParentTop, view.Id);
                lp.AddRule(LayoutRules.AlignParentBottom, view.Id);
                lp.TopMargin = 10;
                view.LayoutParameters = lp;
                mRootLayout.AddView(view);
            }
            // Card and OnDelete are set on every call, so a reused detail view shows the latest
            // card and holds only the newest delete handler.
            mCardDetailView.Card = card;
            mCardDetailView.OnDelete = async (CreditCardModel model) =>
            {
                using(UserDialogs.Instance.Loading("Request to delete your linked card...", null, null, true))
                {
                    var res = await BindingContext.DeleteCard();
                    // On success the screen goes back to registration, the cached user status
                    // loses its card flag, and SendBroadcastSync runs the removal receivers before
                    // this handler goes on.
                    if (res.Result == Status.Success)
                    {
                        ShowRegCreditCardView();
                        // The status may be null, in which case only the view switch and broadcast
                        // happen.
                        if (VallaraApp.Instance.CurUserStatus != null)
                        {
                            VallaraApp.Instance.CurUserStatus.HasCard = false;
                        }
                        Intent removeCardintent = new Intent(LOCAL_BROADCAST_ACTION_CREDIT_CARD_REMOVED);
                        LocalBroadcastManager.GetInstance(this).SendBroadcastSync(removeCardintent);
                    }
                    else
                    {
                        // On failure the detail view stays and the result's message is shown.
                        UserDialogs.Instance.Alert(res.Message);
                    }
                }
                
            };
        }

        void ShowEmailVerifyView()
        {
            if (mVerifyFragment != null)
            {
                // A reused verification view is notified and brought to front; its visibility is
                // left as it is.
                mVerifyFragment.OnBringToFront();
                var verifyView = mVerifyFragment.GetView(this);
                mRootLayout.BringChildToFront(verifyView);
            }
            else
            {
                mVerifyFragment = new RegVerifyFragment();
                mVerifyFragment.ViewModel = new UserViewModel()
                {
                    FirstName = VallaraApp.Instance.CurrentUser.FirstName,
                    Email = VallaraApp.Instance.CurrentUser.UserEmail,
                    UserId = VallaraApp.Instance.CurrentUser.UserId
                };
                mVerifyFragment.OnNext = (verifyView) =>
                {
                    // Whatever the input, verification moves on to LoadCard, whose view is added
                    // or raised over this one.
                    LoadCard();
                };
                View view = mVerifyFragment.GetView(this);
                view.Id = View.GenerateViewId();
                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                // Start and End rules follow the layout direction, unlike the Left and Right rules
                // used for the other two views.
                lp.AddRule(LayoutRules.AlignParentStart, view.Id);
                lp.AddRule(LayoutRules.AlignParentEnd, view.Id);
                lp.AddRule(LayoutRules.AlignParentTop, view.Id);
                lp.AddRule(LayoutRules.AlignParentBottom, view.Id);
                lp.TopMargin = 10;
                view.LayoutParameters = lp;
                mRootLayout.AddView(view);
            }
        }
    }
}
