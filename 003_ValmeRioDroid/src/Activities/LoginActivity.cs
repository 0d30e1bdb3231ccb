/*
 * Sign-in screen. The e-mail and password fields are checked locally before signing in, while the
 * Facebook button passes the token and e-mail from the Facebook flow straight into the same
 * sign-in path. Both paths end in one Login overload: it shows a loading dialog, waits on the view
 * model, and then either closes with Result.Ok or shows the server's message. The reset link opens
 * the reset screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Widget;

using Acr.UserDialogs;
using ValmeRio.Droid.Views;
using ValmeRio.Helpers;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Signs in with e-mail and password, or with Facebook. On success the user is saved by the
    /// view model and the screen closes with Result.Ok.
    /// </summary>
    [Activity(Label = "Sign In")]
    public class LoginActivity : VallaraBaseActivity<UserViewModel>
    {
        private TextEditor mEmailEditor;
        private TextEditor mPwdEditor;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before the FindViewById calls below, which look up views in
            // it.
            SetContentView(Resource.Layout.LoginActivity_layout);

            InitActivity();

            BindingContext = new UserViewModel();
            Title = "Sign In";

            mEmailEditor = FindViewById<TextEditor>(Resource.Id.teEmail);
            mEmailEditor.KeyboardType = InputTypes.TextVariationEmailAddress;
            mPwdEditor = FindViewById<TextEditor>(Resource.Id.tePwd);
            // The text class combined with the password variation gives a masked field, and Done
            // sets the keyboard's action key for this last field.
            mPwdEditor.KeyboardType = InputTypes.TextVariationPassword | InputTypes.ClassText;
            mPwdEditor.ImeOptions = Android.Views.InputMethods.ImeAction.Done;

            FindViewById<Button>(Resource.Id.btnLogin).Click += (sender, e) =>
            {
                Login();
            };

            FindViewById<Button>(Resource.Id.btnRegFb).Click += (sender, e) =>
            {
                LoginWithFacebook((token, firstName, lastName, email) =>
                {
                    // Only the token and e-mail are used; the names are dropped. The call runs on
                    // the UI thread because Login shows dialogs and may finish the activity.
                    RunOnUiThread(() => Login(email, null, token));
                });
            };

            FindViewById<TextView>(Resource.Id.tvResetPwd).Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(ResetPwdActivity));
                StartActivity(intent);
            };
        }

        private void Login()
        {
            // Text may be null, hence ?.; a null or blank entry ends up null or empty and is
            // caught below. The password is not trimmed, so spaces in it count.
            string email = mEmailEditor.Text?.Trim();
            if (string.IsNullOrEmpty(email))
            {
                UserDialogs.Instance.Alert("Please input your email address.");
                return;
            }

            if (!UserViewModel.VerifyEmail(email))
            {
                UserDialogs.Instance.Alert("Invalid email address");
                return;
            }

            if (string.IsNullOrEmpty(mPwdEditor.Text))
            {
                UserDialogs.Instance.Alert("Please input your password.");
                return;
            }

            HideKeyboard(mPwdEditor);
            Login(email, mPwdEditor.Text, null);
        }

        /// <summary>
        /// Either the password or the Facebook token is given. The server's message is shown when
        /// the login fails, e.g. for a wrong password.
        /// </summary>
        private async void Login(string email, string pwd, string fbToken)
        {
            // The loading dialog closes when the using block ends, on both paths, after the await
            // has finished.
            using (UserDialogs.Instance.Loading("Signing in..."))
            {
                var result = await BindingContext.Login(email, pwd, fbToken);
                if (result.Result == Status.Success)
                {
                    SetResult(Result.Ok);
                    Finish();
                }
                else
                {
                    // An empty server message falls back to a generic retry prompt.
                    UserDialogs.Instance.Alert(string.IsNullOrEmpty(result.Message) ? "Sign in failed, please try again." : result.Message);
                }
            }
        }
    }
}
