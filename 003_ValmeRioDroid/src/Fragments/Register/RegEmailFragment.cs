/*
 * Collects the e-mail and password for the account and reports the result through OnNext. It also
 * offers the terms link and a Facebook sign-up button through OnTC and OnRegFb. The e-mail handler
 * is asynchronous: it checks the format locally, asks the view model whether the address is taken,
 * and keeps that task in mEmailCheck so the IME action and Verify can wait for it. The terms text
 * is built as one string with two styled spans.
 */
using System;
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Utilities;
using ValmeRio.Droid.Views;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Fragments.Register
{
    public class RegEmailFragment : RegBaseFragment
    {
        TextEditor mEmailEditor;
        TextEditor mPwdEditor;
        /// <summary>
        /// The latest e-mail check, awaited before the e-mail's validity is read.
        /// </summary>
        System.Threading.Tasks.Task<Helpers.CmdResult> mEmailCheck;

        public Action OnTC { get; set; }
        public Action OnRegFb { get; set; }

        protected override View InflateAccessView(Context context)
        {
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.RegEmailView, null);

            mEmailEditor = view.FindViewById<TextEditor>(Resource.Id.teEmail);
            mPwdEditor = view.FindViewById<TextEditor>(Resource.Id.tePwd);

            mEmailEditor.KeyboardType = InputTypes.TextVariationEmailAddress;
            // The password variation takes effect only when combined with the text class.
            mPwdEditor.KeyboardType = InputTypes.TextVariationPassword | InputTypes.ClassText;
            mPwdEditor.ImeOptions = Android.Views.InputMethods.ImeAction.Done;

            // Declared async, so callers get control back at the first await. mEmailCheck is
            // assigned before that await, so it already holds the new check when callers reach
            // their own await.
            mEmailEditor.OnEditEnded = async (text) =>
            {
                bool bValid = true;

                if (string.IsNullOrEmpty(text))
                {
                    bValid = false;
                    mEmailEditor.ErrorText = "Please input your email address.";
                }
                else if ((bValid = UserViewModel.VerifyEmail(text)))
                {
                    // Reached only when VerifyEmail accepts the format. For empty or malformed
                    // text, mEmailCheck keeps the previous task, or null if none has run.
                    mEmailCheck = ViewModel.IsEmailTaken(text);
                    var result = await mEmailCheck;
                    // Only an Error status rejects the address, using the message from the result;
                    // any other status stores the e-mail.
                    if (result.Result == Helpers.Status.Error)
                    {
                        mEmailEditor.ErrorText = result.Message;
                        bValid = false;
                    }
                    else
                    {
                        ViewModel.Email = text;
                    }
                }
                else
                {
                    mEmailEditor.ErrorText = "Invalid email address";
                    bValid = false;
                }

                mEmailEditor.SetValide(bValid);
            };

            mEmailEditor.OnImeNext = async () =>
            {
                if (!mEmailEditor.HasVerified)
                    mEmailEditor.OnEditEnded(mEmailEditor.Text);
                // When the field was verified earlier, this awaits the last stored check again,
                // which resumes at once if that task has already finished.
                if (mEmailCheck != null)
                    await mEmailCheck;
 
                if (!mEmailEditor.IsValid)
                    return;

                mPwdEditor.TriggleActive();
            };

            mPwdEditor.OnEditEnded = (text) =>
            {
                bool bValid = true;

                if (string.IsNullOrEmpty(text))
                {
                    bValid = false;
                    mPwdEditor.ErrorText = "Please input your password";
                }
                else if (text.Length < 6)
                {
                    // Six characters is the minimum: five characters fail here and six are stored.
                    bValid = false;
                    mPwdEditor.ErrorText = "Password is at least 6 characters.";
                }
                else
                {
                    ViewModel.Password = text;
                }

                mPwdEditor.SetValide(bValid);
            };

            mPwdEditor.OnImeDone = () =>
            {
                if (!mPwdEditor.HasVerified)
                    mPwdEditor.OnEditEnded(mPwdEditor.Text);

                if (!mPwdEditor.IsValid)
                    return;

                HideKeyboard(mPwdEditor);
            };

            // TC text view
            var tvTC = view.FindViewById<TextView>(Resource.Id.tvTC);

            tvTC.Clickable = true;
            tvTC.Click += (sender, e) => 
            {
                OnTC?.Invoke();
            };

            // format text
            var agreeText = "By signing up you agree to our";
            var termsText = "Terms & Conditions";

            var totalString = string.Format("{0}\n{1}", agreeText, termsText);
            var formattedOutputString = new SpannableString(totalString);

            var start = 0;
            // For example, agreeText is 30 characters long, so the grey span covers 0–30. The link
            // span runs from 30 to the end, and includes the newline.
            var end = agreeText.Length;

            formattedOutputString.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray)), start, end, SpanTypes.InclusiveInclusive);
            // The second argument makes 14 a size in density-independent pixels.
            formattedOutputString.SetSpan(new AbsoluteSizeSpan(14, true), start, end, SpanTypes.InclusiveInclusive);

            start = end;
            end = totalString.Length;

            formattedOutputString.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.activeText)), start, end, SpanTypes.InclusiveInclusive);
            formattedOutputString.SetSpan(new AbsoluteSizeSpan(14, true), start, end, SpanTypes.InclusiveInclusive);
            // Only the terms part gets the active-text colour and the underline.
            formattedOutputString.SetSpan(new UnderlineSpan(), start, end, SpanTypes.InclusiveInclusive);

            tvTC.TextFormatted = formattedOutputString;

            view.FindViewById<Button>(Resource.Id.btnReg).Click += (sender, e) =>
            {
                Verify();
            };

            SetFbButton(view);

            return view;
        }

        void SetFbButton(View view)
        {
            var shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            // The radius is in pixels. The zero-width transparent stroke below leaves the button
            // with no border.
            shape.SetCornerRadius(120);
            shape.SetColor((int)AndroidUtilities.GetColor(mContext, Resource.Color.actionButtonBackground));
            shape.SetStroke(0, Color.Transparent);

            var btnFb = view.FindViewById<Button>(Resource.Id.btnRegFb);
            btnFb.Background = shape;

            btnFb.Click += (sender, e) => 
            {
                OnRegFb?.Invoke();
            };
        }

        async void Verify()
        {
            if (!mEmailEditor.HasVerified)
                mEmailEditor.OnEditEnded(mEmailEditor.Text);
            // The e-mail is checked and awaited before the password so that IsValid reads both
            // final results. Unlike the detail step, this one registers nothing and always calls
            // OnNext.
            if (mEmailCheck != null)
                await mEmailCheck;

            if (!mPwdEditor.HasVerified)
                mPwdEditor.OnEditEnded(mPwdEditor.Text);

            IsValid = mEmailEditor.IsValid && mPwdEditor.IsValid;

            OnNext?.Invoke(this);
        }
    }
}
