/*
 * Finishes a Facebook-based sign-up by asking only for a phone number, then registers with the
 * view model's Facebook token. The phone editor validates when editing ends and on Done, and the
 * terms text view calls OnTC. The Register button runs Verify, which calls OnNext after a
 * successful registration or when validation fails.
 */
using System;
using Acr.UserDialogs;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using ValmeRio.Droid.Utilities;
using ValmeRio.Droid.Views;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Fragments.Register
{
    public class RegFbFragment : RegBaseFragment
    {
        TextEditor mPhoneEditor;

        public Action OnTC { get; set; }

        protected override View InflateAccessView(Context context)
        {
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.RegFbView, null);

            mPhoneEditor = view.FindViewById<TextEditor>(Resource.Id.tePhone);

            mPhoneEditor.KeyboardType = InputTypes.ClassPhone;
            mPhoneEditor.ImeOptions = Android.Views.InputMethods.ImeAction.Done;

            // The phone number reaches the view model only when it passes VerifyPhoneNumber. Empty
            // input and rejected input each get their own error text.
            mPhoneEditor.OnEditEnded = (text) =>
            {
                var result = true;
                if (string.IsNullOrEmpty(text))
                {
                    mPhoneEditor.ErrorText = "Phone Number is mandatory";
                    result = false;
                }
                else if (UserViewModel.VerifyPhoneNumber(text))
                {
                    ViewModel.PhoneNum = text;
                }
                else
                {
                    mPhoneEditor.ErrorText = "Please check your phone number";
                    result = false;
                }

                mPhoneEditor.SetValide(result);
            };

            // The keyboard is hidden only once the number is valid.
            mPhoneEditor.OnImeDone = () =>
            {
                if (!mPhoneEditor.HasVerified)
                    mPhoneEditor.OnEditEnded(mPhoneEditor.Text);

                if (!mPhoneEditor.IsValid)
                    return;

                HideKeyboard(mPhoneEditor);
            };

            // tv Term 
            var tvTC = view.FindViewById<Android.Widget.TextView>(Resource.Id.tvTC);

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
            // The grey span ends at 30, the length of the agreement sentence. The whole string is
            // 49 characters, so the link span covers 30 to 49: the newline and the 18 characters
            // of the terms.
            var end = agreeText.Length;

            formattedOutputString.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray)), start, end, SpanTypes.InclusiveInclusive);
            formattedOutputString.SetSpan(new AbsoluteSizeSpan(14, true), start, end, SpanTypes.InclusiveInclusive);

            start = end;
            end = totalString.Length;

            formattedOutputString.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.activeText)), start, end, SpanTypes.InclusiveInclusive);
            formattedOutputString.SetSpan(new AbsoluteSizeSpan(14, true), start, end, SpanTypes.InclusiveInclusive);
            formattedOutputString.SetSpan(new UnderlineSpan(), start, end, SpanTypes.InclusiveInclusive);
 
            tvTC.TextFormatted = formattedOutputString;

            view.FindViewById<Android.Widget.Button>(Resource.Id.btnReg).Click += (sender, e) =>
            {
                Verify();
            };
            
            return view;
        }

        async void Verify()
        {
            if (!mPhoneEditor.HasVerified)
                mPhoneEditor.OnEditEnded.Invoke(mPhoneEditor.Text);
            
            IsValid = mPhoneEditor.IsValid;
            if (IsValid)
            {
                // The loading dialog is hidden when the using block ends, after OnNext has run or
                // the alert has been started.
                using (UserDialogs.Instance.Loading("Creating your account...", null, null, true))
                {
                    var result = await ViewModel.Register(-1, null, ViewModel.FBToken);
                    if (result.Result == Helpers.Status.OK)
                    {
                        var userStatus = await new UserViewModel().GetCurUserStatus();
                        // A null status only raises an alert. The account still counts as created,
                        // and OnNext runs.
                        if (userStatus == null)
                            UserDialogs.Instance.Alert("Loading data failed");
                        OnNext?.Invoke(this);
                    }
                    else
                    {
                        // Falls back to a fixed message when the result has none. OnNext is not
                        // called on this path.
                        var message = result.Message ?? "Register failed";
                        UserDialogs.Instance.Alert(message);
                    }
                }
            }
            else
            {
                // Invalid input still calls OnNext, with IsValid false.
                OnNext?.Invoke(this);
            }
        }
    }
}
