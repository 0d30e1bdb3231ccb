/*
 * Lets the current user change one detail, picked by the EditField intent extra. The value
 * password builds three password editors, while firstName, lastName and mobile each build one
 * prefilled editor. Each editor's OnEditEnded validates its text and, only when valid, stores it
 * in mUser or the password fields. Next and Done actions run that check if it has not run yet, and
 * move on only when it passes. The update button forces the check on every unverified editor and
 * stops on any invalid one. It then sends either the detail update or the password change, and
 * finishes the activity on success.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Views;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "")]
    public class EditUserDetailActivity : VallaraBaseActivity<UserViewModel>
    {
        /// <summary>
        /// A field-by-field copy of the current user that collects accepted edits; OnUpdate sends
        /// its names and phone number together, so unedited fields go back unchanged.
        /// </summary>
        UserModel mUser;
        /// <summary>
        /// Set only when an editor accepts a value, so both stay empty until valid password input
        /// is entered.
        /// </summary>
        private string mCurPwd = string.Empty;
        private string mNewPwd = string.Empty;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EditUserDetail_layout);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

            // Read once and captured by the button handler, so the same field name drives both the
            // UI built and the request sent.
            var fieldName = Intent.GetStringExtra("EditField");
            FindViewById<Button>(Resource.Id.btnUpdate).Click += delegate
            {
                OnUpdate(fieldName);
            };

            var curUser = VallaraApp.Instance.CurrentUser;
            mUser = new UserModel()
            {
                UserId = curUser.UserId,
                FirstName = curUser.FirstName,
                LastName = curUser.LastName,
                UserEmail = curUser.UserEmail,
                PhoneNum = curUser.PhoneNum,
                HomeCarParkId = curUser.HomeCarParkId,
                HomeCarParkName = curUser.HomeCarParkName
            };

            SetupUI(fieldName);
        }

        void SetupUI(string fieldName)
        {
            var container = FindViewById<LinearLayout>(Resource.Id.editorLayout);
            // The password branch ends with a return, so none of the single-editor setup below
            // runs for it.
            if(fieldName == "password")
            {
                TextEditor curPwdEditor = new TextEditor(this);
                curPwdEditor.HintText = "Current password";
                curPwdEditor.LeadingIconResId = Resource.Drawable.password;
                curPwdEditor.KeyboardType = InputTypes.TextVariationPassword | InputTypes.ClassText |
                                InputTypes.TextVariationPassword;
                curPwdEditor.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
                curPwdEditor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                                ViewGroup.LayoutParams.WrapContent);

                TextEditor pwdEditor = new TextEditor(this);
                pwdEditor.HintText = "New password";
                pwdEditor.LeadingIconResId = Resource.Drawable.password;
                pwdEditor.AssistiveText = "Mininum 6 characters";
                pwdEditor.KeyboardType = InputTypes.TextVariationPassword |
                                InputTypes.ClassText | InputTypes.TextVariationPassword;
                pwdEditor.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
                LinearLayout.LayoutParams lParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                                LinearLayout.LayoutParams.WrapContent);
                lParams.SetMargins(0, 10, 0, 0);
                pwdEditor.LayoutParameters = lParams;
                TextEditor rePwdEditor = new TextEditor(this);
                rePwdEditor.HintText = "Confirm new password";
                rePwdEditor.LeadingIconResId = Resource.Drawable.password;
                rePwdEditor.KeyboardType = InputTypes.TextVariationPassword | InputTypes.ClassText |
                                InputTypes.TextVariationPassword;
                rePwdEditor.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                lParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                                LinearLayout.LayoutParams.WrapContent);
                lParams.SetMargins(0, 10, 0, 0);
                rePwdEditor.LayoutParameters = lParams;
                container.AddView(curPwdEditor);
                container.AddView(pwdEditor);
                container.AddView(rePwdEditor);
            
                curPwdEditor.OnEditEnded = (text) =>
                {
                    bool valid = true;
                    // An empty entry is rejected and a non-empty one replaces mCurPwd; after a
                    // rejection the last accepted value stays, but OnUpdate stops because the
                    // editor is then invalid.
                    if(string.IsNullOrEmpty(text))
                    {
                        valid = false;
                        curPwdEditor.ErrorText = "Please input your password";
                    }
                    else
                    {
                        mCurPwd = text;
                    }
                    curPwdEditor.SetValide(valid);
                };

                curPwdEditor.OnImeNext = () =>
                {
                    // Validation runs here only if it has not already run for this editor, and
                    // focus moves to the new-password editor only when the current one is valid.
                    if (curPwdEditor.HasVerified == false)
                    {
                        curPwdEditor.OnEditEnded(curPwdEditor.Text);
                    }
                    if (curPwdEditor.IsValid == false)
                    {
                        return;
                    }
                    pwdEditor.TriggleActive();
                };

                // Empty text or fewer than 6 characters is rejected; for example abc12 fails while
                // abc123 is stored in mNewPwd.
                pwdEditor.OnEditEnded = (text) =>
                {
                    bool valid = true;
                    if (string.IsNullOrEmpty(text))
                    {
                        valid = false;
                        pwdEditor.ErrorText = "Please input your new password";
                    }
                    else if (text.Length < 6)
                    {
                        valid = false;
                        pwdEditor.ErrorText = "Password is at least 6 characters.";
                    }
                    else
                    {
                        mNewPwd = text;
                    }
                    pwdEditor.SetValide(valid);
                    // A confirmation already checked is checked again against the changed password.
                    if (rePwdEditor.HasVerified)
                        rePwdEditor.OnEditEnded(rePwdEditor.Text);
                };

                pwdEditor.OnImeNext = () =>
                {
                    if (pwdEditor.HasVerified == false)
                    {
                        pwdEditor.OnEditEnded(pwdEditor.Text);
                    }
                    if (pwdEditor.IsValid == false)
                    {
                        return;
                    }
                    rePwdEditor.TriggleActive();
                };

                rePwdEditor.OnEditEnded = (text) =>
                {
                    bool valid = true;
                    if (string.IsNullOrEmpty(text))
                    {
                        valid = false;
                        rePwdEditor.ErrorText = "Please re-enter your new password";
                    }
                    else
                    {
                        // The match is checked against the new-password editor's current text, not
                        // mNewPwd; if the new password is itself invalid, that editor's own error
                        // still blocks OnUpdate.
                        valid = text == pwdEditor.Text;
                        if(text!= pwdEditor.Text)
                        {
                            rePwdEditor.ErrorText = "Password does not match";
                        }
                    }
                    rePwdEditor.SetValide(valid);
                };

                rePwdEditor.OnImeDone = () =>
                {
                    if (rePwdEditor.HasVerified == false)
                    {
                        rePwdEditor.OnEditEnded(rePwdEditor.Text);
                    }
                    if (rePwdEditor.IsValid == false)
                    {
                        return;
                    }
                    // The keyboard is hidden only once the confirmation is valid.
                    HideKeyboard(rePwdEditor);
                };

                return;
            }

            
            // Any field name other than password reaches this single editor; names not matched
            // below give it no hint, text or icon.
            TextEditor editor = new TextEditor(this);
            editor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            editor.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            editor.OnEditEnded = (text) =>
            {
                bool valid = true;
                if (string.IsNullOrEmpty(text))
                {
                    // The message is built from the hint, so an empty phone field shows Phone is
                    // mandatory.
                    editor.ErrorText = editor.HintText + " is mandatory";
                    valid = false;
                }
                else
                {
                    if (fieldName == "mobile")
                    {
                        // UserViewModel.VerifyPhoneNumber decides, and mUser keeps its old number
                        // when the check fails.
                        if (UserViewModel.VerifyPhoneNumber(text))
                        {
                            mUser.PhoneNum = text;
                        }
                        else
                        {
                            valid = false;
                            editor.ErrorText = "Please check your phone number";
                        }
                    }
                    else if (fieldName == "firstName")
                    {
                        // Names are accepted as any non-empty text.
                        mUser.FirstName = text;
                    }
                    else if (fieldName == "lastName")
                    {
                        mUser.LastName = text;
                    }
                }
                editor.SetValide(valid);
            };
            editor.OnImeDone = () =>
            {
                if (editor.HasVerified == false)
                {
                    editor.OnEditEnded?.Invoke(editor.Text);
                }
                if (editor.IsValid == false)
                {
                    return;
                }
                HideKeyboard(editor);
            };
            // Hint, icon and text are set after the handlers, and the text comes from mUser, so
            // the editor starts from the stored value.
            if (fieldName == "firstName")
            {
                editor.HintText = "First Name";
                editor.Text = mUser.FirstName;
                editor.LeadingIconResId = Resource.Drawable.username;
            }
            else if (fieldName == "lastName")
            {
                editor.HintText = "Last Name";
                editor.Text = mUser.LastName;
                editor.LeadingIconResId = Resource.Drawable.username;
            }
            else if (fieldName == "mobile")
            {
                editor.KeyboardType = Android.Text.InputTypes.ClassPhone;
                editor.HintText = "Phone";
                editor.Text = mUser.PhoneNum;
                editor.LeadingIconResId = Resource.Drawable.phoneIcon;
            }
            container.AddView(editor);
        }

        async void OnUpdate(string fieldName)
        {
            bool allValid = true;
            var container = FindViewById<LinearLayout>(Resource.Id.editorLayout);
            // Each TextEditor child not yet checked, such as an untouched prefilled field, is
            // validated now; allValid ends true only if every one is valid.
            for (int i=0;i< container.ChildCount;i++)
            {
                var child = container.GetChildAt(i) as TextEditor;
                if(child != null)
                {
                    if (child.HasVerified == false)
                    {
                        child.OnEditEnded?.Invoke(child.Text);
                    }
                    allValid &= child.IsValid;
                }
            }
            // One invalid editor stops the request, so nothing is sent.
            if(!allValid)
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert("Please check your input");
                return;
            }
            bool success = true;
            var vm = new UserViewModel();
            if (fieldName != "password")
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Updating....", null, null, true))
                {
                    // Sends both names and the phone from mUser together, with the literal -1 as
                    // the last argument.
                    var res = await vm.UpdateDetail(mUser.UserId, mUser.FirstName, mUser.LastName, mUser.PhoneNum, -1);
                    success = res.Result == Helpers.Status.Success;
                }
                // The result alert appears after the loading dialog has been disposed.
                Acr.UserDialogs.UserDialogs.Instance.Alert((success == true) ? "Update Successfully" : "Update Unsuccessfully");
            }
            else
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Updating...", null, null, true))
                {
                    // Sends the stored current and new passwords.
                    var res = await vm.UpdatePwd(mCurPwd, mNewPwd);
                    success = res.Result == Helpers.Status.Success;
                }
                Acr.UserDialogs.UserDialogs.Instance.Alert((success == true) ? "Updated Successfully" : "Updated Unsuccesfully");
            }
            // Only success closes the screen; after a failure the user stays here and can retry.
            if (success == true)
            {
                this.Finish();
            }
        }
    }
}
