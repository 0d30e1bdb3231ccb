/*
 * Shows the email-verification step of registration. On creation, the title, icon and detail text
 * are set for the pending state. Pressing Next queries the current user status and either advances
 * through OnNext or redraws both texts for the not-verified state, which also reveals an
 * underlined link for resending the email. SetTitleSymbol and SetDetailInfo rebuild their views
 * from the same AccountStatus value, and the detail text is styled with spans whose positions are
 * found in the composed string.
 */
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using System;

using ValmeRio.Droid.Utilities;
using ValmeRio.Helpers;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Fragments.Register
{
    public class RegVerifyFragment : RegBaseFragment
    {
        private TextView mTvTitleView;
        private TextView mTvInfoView;
        private TextView mTvResend;

        public Action OnSendLink { get; set; }

        protected override View InflateAccessView(Context context)
        {
            View rootView = LayoutInflater.From(context).Inflate(Resource.Layout.RegVerifyView, null);


            mTvTitleView = rootView.FindViewById<TextView>(Resource.Id.tvTitleView);
            mTvInfoView = rootView.FindViewById<TextView>(Resource.Id.tvInfo);

            Button btnNext = rootView.FindViewById<Button>(Resource.Id.btnNext);
            // Checks the status through a fresh UserViewModel. A confirmed email marks the step
            // valid and advances; otherwise the display switches to the not-verified state, which
            // shows the resend link.
            btnNext.Click += async (sender, e) => {
                using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Loading("Verify your status...", null, null, true))
                {
                    var userVM = new UserViewModel();
                    var result = await userVM.GetCurUserStatus();
                    if (result.EmailConfirmed)
                    {
                        IsValid = result.EmailConfirmed;
                        OnNext?.Invoke(this);
                    }
                    else
                    {
                        SetTitleSymbol(AccountStatus.notVerified);
                        SetDetailInfo(AccountStatus.notVerified);
                    }
                }
            };

            mTvResend = rootView.FindViewById<TextView>(Resource.Id.tvResend);
            mTvResend.Click += async (sender, e) =>
            {
                using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Loading("Resending verification email...", null, null, true))
                {
                    // On success the result message is shown; on failure a fixed message is used
                    // when none is returned.
                    var result = await ViewModel.ResendLink();
                    if (result.Result == Status.OK)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert(result.Message);
                    }
                    else
                    {
                        string messag = string.IsNullOrEmpty(result.Message) ? "Failed to resend the link, please try again." : result.Message;
                        Acr.UserDialogs.UserDialogs.Instance.Alert(messag);
                    }
                }
            };

            // The screen starts in the pending state with the resend link hidden.
            SetTitleSymbol(AccountStatus.pendingVerified);
            SetDetailInfo(AccountStatus.pendingVerified);

            return rootView;
        }

        private void SetTitleSymbol(AccountStatus accountStatus)
        {
            int drawableResId = 0;
            string strTitle = null;
            switch (accountStatus)
            {
                case AccountStatus.pendingVerified:
                    drawableResId = Resource.Drawable.roundTicked;
                    strTitle = "\n\nYour account needs\nto be verified!";
                    break;
                case AccountStatus.notVerified:
                    drawableResId = Resource.Drawable.TriangleWarning;
                    strTitle = "\n\nYour account has\nnot been verified!";
                    break;
                default:
                    break;
            }
            // Invisible rather than Gone keeps the link's space in the layout, so nothing shifts
            // when it appears.
            mTvResend.Visibility = (accountStatus == AccountStatus.notVerified) ? ViewStates.Visible : ViewStates.Invisible;
            var content = "Resend the link";
            SpannableString spanString = new SpannableString(content);
            spanString.SetSpan(new UnderlineSpan(), 0, content.Length, SpanTypes.InclusiveInclusive);
            mTvResend.TextFormatted = spanString;

            mTvTitleView.Text = strTitle;
            // The drawable goes in the top slot, above the title text.
            mTvTitleView.SetCompoundDrawablesWithIntrinsicBounds(null, ContextCompat.GetDrawable(mContext, drawableResId), null, null);
        }

        private void SetDetailInfo(AccountStatus accountStatus)
        {
            string strAction = null;
            string strEmail = ViewModel.Email ?? "";
            string strVerify = null;

            switch (accountStatus)
            {
                case AccountStatus.pendingVerified:
                    strAction = "A confirmation email has been sent to";
                    break;
                case AccountStatus.notVerified:
                    strAction = "A verification link has been sent to";
                    break;
                default:
                    break;
            }

            strVerify = "Please click on the link that has been sent\nto your email account to continue the\nregistration process.";

            // The text has three lines: action, email and instructions. In the pending state the
            // action is 37 characters, so the gray span covers 0 to 37, the email starts at 38
            // after the newline, and the blue span runs from 38 to 38 plus the email length.
            string strContent = $"{strAction}\n{strEmail}\n{strVerify}";

            var spanStr = new SpannableString(strContent);
            var start = 0;
            var end = strAction.Length;
            spanStr.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray)), start, end, SpanTypes.ExclusiveExclusive);

            // The email is searched for from the start of the text; an empty email gives an empty
            // span at 0.
            start = strContent.IndexOf(strEmail, start, StringComparison.CurrentCulture);
            end = start + strEmail.Length;
            spanStr.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.dark_blue)), start, end, SpanTypes.ExclusiveExclusive);
            // The email is also sized to 20 device-independent pixels.
            spanStr.SetSpan(new AbsoluteSizeSpan(20, true), start, end, SpanTypes.ExclusiveExclusive);

            // The instruction span runs from where that text is found to the end of the content.
            start = strContent.IndexOf(strVerify, start, StringComparison.CurrentCulture);
            end = strContent.Length;
            spanStr.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray)), start, end, SpanTypes.ExclusiveExclusive);

            mTvInfoView.SetLineSpacing(0, 1.5f);
            mTvInfoView.TextFormatted = spanStr;
        }

        /// <summary>
        /// The two states select both the title icon and text and the first line of the detail
        /// text.
        /// </summary>
        private enum AccountStatus
        {
            pendingVerified,
            notVerified
        }
    }
}
