/*
 * Collects the first name, last name and phone number, checks each one, and registers the account.
 * Each editor's OnEditEnded validates its text, then either shows an error or writes the value
 * into the view model, and marks the editor valid or not. The IME actions reuse that check before
 * they pass on to the next editor. Verify runs from the Next button: it checks any field not yet
 * verified, registers when all three pass, and then calls OnNext.
 */
using System;
using Acr.UserDialogs;
using Android.Content;
using Android.Text;
using Android.Views;
using ValmeRio.Droid.Views;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Fragments.Register
{
    public class RegDetailFragment : RegBaseFragment
    {
        TextEditor mFirstNameEditor;
        TextEditor mLastNameEditor;
        TextEditor mPhoneNumEditor;

        protected override View InflateAccessView(Context context)
        {
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.RegDetailView, null);

            mFirstNameEditor = view.FindViewById<TextEditor>(Resource.Id.teFirstName);
            mLastNameEditor = view.FindViewById<TextEditor>(Resource.Id.teLastName);
            mPhoneNumEditor = view.FindViewById<TextEditor>(Resource.Id.tePhone);

            // Only the last field gets Done, so its IME action raises OnImeDone instead of
            // OnImeNext.
            mPhoneNumEditor.ImeOptions = Android.Views.InputMethods.ImeAction.Done;

            mFirstNameEditor.KeyboardType = InputTypes.TextVariationPersonName;
            // The view model is written only on valid input, so an empty entry leaves any earlier
            // first name in place.
            mFirstNameEditor.OnEditEnded = (text) =>
            {
                var result = true;

                if (string.IsNullOrEmpty(text))
                {
                    mFirstNameEditor.ErrorText = "First Name is mandatory";
                    result = false;
                }
                else
                {
                    ViewModel.FirstName = text;
                }

                mFirstNameEditor.SetValide(result);
            };

            // Runs the check first when the field was never verified, so pressing next on an
            // untouched empty field shows its error and goes no further.
            mFirstNameEditor.OnImeNext = () =>
            {
                if (!mFirstNameEditor.HasVerified)
                    mFirstNameEditor.OnEditEnded(mFirstNameEditor.Text);
                
                if (!mFirstNameEditor.IsValid)
                    return;

                mLastNameEditor.TriggleActive();
            };

            mLastNameEditor.KeyboardType = InputTypes.TextVariationPersonName;
            mLastNameEditor.OnEditEnded = (text) =>
            {
                var result = true;
                if (string.IsNullOrEmpty(text))
                {
                    mLastNameEditor.ErrorText = "Last name is mandatory";
                    result = false;
                }
                else
                {
                    ViewModel.LastName = text;

                }

                mLastNameEditor.SetValide(result);
            };

            mLastNameEditor.OnImeNext = () =>
            {
                if (!mLastNameEditor.HasVerified)
                    mLastNameEditor.OnEditEnded(mLastNameEditor.Text);

                if (!mLastNameEditor.IsValid)
                    return;

                mPhoneNumEditor.TriggleActive();
            };

            mPhoneNumEditor.KeyboardType = InputTypes.ClassPhone;
            // Three outcomes: empty text, text that UserViewModel.VerifyPhoneNumber accepts (which
            // is stored), and anything else, which gets the check-your-number error.
            mPhoneNumEditor.OnEditEnded = (text) =>
            {
                var result = true;
                if (string.IsNullOrEmpty(text))
                {
                    mPhoneNumEditor.ErrorText = "Phone Number is mandatory";
                    result = false;
                }
                else if (UserViewModel.VerifyPhoneNumber(text))
                {
                    ViewModel.PhoneNum = text;
                }
                else
                {
                    mPhoneNumEditor.ErrorText = "Please check your phone number";
                    result = false;
                }

                mPhoneNumEditor.SetValide(result);
            };

            mPhoneNumEditor.OnImeDone = () =>
            {
                if (!mPhoneNumEditor.HasVerified)
                    mPhoneNumEditor.OnEditEnded(mPhoneNumEditor.Text);

                if (!mPhoneNumEditor.IsValid)
                    return;

                HideKeyboard(mPhoneNumEditor);
            };

            view.FindViewById<Android.Widget.Button>(Resource.Id.btnNext).Click += (sender, e) =>
            {
                Verify();
            };

            return view;
        }

        async void Verify()
        {
            // Checks the fields the user never left, so their errors appear before the combined
            // result is read.
            if (!mFirstNameEditor.HasVerified)
                mFirstNameEditor.OnEditEnded.Invoke(mFirstNameEditor.Text);

            if (!mLastNameEditor.HasVerified)
                mLastNameEditor.OnEditEnded.Invoke(mLastNameEditor.Text);

            if (!mPhoneNumEditor.HasVerified)
                mPhoneNumEditor.OnEditEnded.Invoke(mPhoneNumEditor.Text);
            
            IsValid = mFirstNameEditor.IsValid && mLastNameEditor.IsValid && mPhoneNumEditor.IsValid;

            if (IsValid)
            {
                // Disposing the loading dialog at the end of the using block hides it, including
                // on the early return after a failed registration.
                using (UserDialogs.Instance.Loading("Creating your account...", null, null, true))
                {
                    var result = await ViewModel.Register(-1);

                    if (result.Result == Helpers.Status.OK)
                    {
                        // After a successful registration, a null status is replaced with a status
                        // that holds only the current user's id.
                        var userStatus = await new UserViewModel().GetCurUserStatus();

                        if (userStatus == null)
                            VallaraApp.Instance.CurUserStatus = new UserStatusModel
                            {
                                UserId = VallaraApp.Instance.CurrentUser.UserId
                            };
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(result.Message);
                        return;
                    }
 
                }
            }

            // Reached after a successful registration or after failed validation, in the second
            // case with IsValid false. Only a failed registration returns before this call.
            OnNext?.Invoke(this);
        }
    }
}
