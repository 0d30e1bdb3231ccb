/*
 * Lets a user request a password reset email. The email field is validated when editing ends. The
 * reset button sends the trimmed address through UserViewModel.ForgotPwd behind a loading dialog.
 * On success the form is hidden and a message naming the email is shown in its place.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Widget;

using Acr.UserDialogs;
using ValmeRio.Droid.Views;
using ValmeRio.ViewModels;

using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ValmeRio.Droid.Activities
{
	[Activity(Label = "Reset Password")]
	public class ResetPwdActivity : VallaraBaseActivity<UserViewModel>
	{
		public ResetPwdActivity() { }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Create your application here
			SetContentView(Resource.Layout.ResetPwdActivity);

			var toolbar = FindViewById<Toolbar>(Resource.Id.Toolbar);
			SetSupportActionBar(toolbar);
			toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

			mLayoutReset = FindViewById<ConstraintLayout>(Resource.Id.resetView);

			mtvResetFinised = FindViewById<TextView>(Resource.Id.tvResetCompleted);

			mEmailEditor = FindViewById<TextEditor>(Resource.Id.teEmail);
			mEmailEditor.KeyboardType = Android.Text.InputTypes.TextVariationEmailAddress;
			mEmailEditor.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
			// Empty text and malformed addresses get different error texts. SetValide records the
			// outcome that HasVerified and IsValid report later.
			mEmailEditor.OnEditEnded = (text) => 
			{
				bool isValid = true;
				if (string.IsNullOrEmpty(text))
				{
					isValid = false;
					mEmailEditor.ErrorText = "Please input your email address.";
				}
				else if ((isValid = UserViewModel.VerifyEmail(text)) == false)
				{
					mEmailEditor.ErrorText = "Invalid email address";
					isValid = false;
				}

				mEmailEditor.SetValide(isValid);
			};
			// Pressing Done validates the field if that has not happened yet, and hides the
			// keyboard only when the address passes.
			mEmailEditor.OnImeDone = ()=> 
			{
				if (!mEmailEditor.HasVerified)
				{
					mEmailEditor.OnEditEnded(mEmailEditor.Text);
				}

				if (!mEmailEditor.IsValid)
					return;

				HideKeyboard(mEmailEditor);
			};

			var btn = FindViewById<Button>(Resource.Id.btnReset);
			btn.Click += (sender, e) => 
			{
				ResetPassword();
			};

		}

		/// <summary>
		/// Declared async void because a click handler starts it. Validating first means text that
		/// was typed but never finished editing is still checked before anything is sent.
		/// </summary>
		private async void ResetPassword()
		{
			if (!mEmailEditor.HasVerified)
			{
				mEmailEditor.OnEditEnded(mEmailEditor.Text);
			}

			if (!mEmailEditor.IsValid)
			{
				UserDialogs.Instance.Alert("Please check your input");
				return;
			}

			string email = mEmailEditor.Text.Trim();

			// Disposing the loading handle closes the dialog after the await, on both the success
			// path and the error path.
			using (UserDialogs.Instance.Loading("Sending reset email..."))
			{
				var userModel = new UserViewModel();
				var result = await userModel.ForgotPwd(email);
				if (result.Result == Helpers.Status.Ok)
				{
					// The completed view is switched through RunOnUiThread because it changes view
					// visibility and text after an awaited call.
					RunOnUiThread(this.ResetCompleted);
				}
				else
				{
					// An empty server message falls back to a generic retry text.
					string error = string.IsNullOrEmpty(result.Message) ? "Failed to send reset password email, please try again." : result.Message;
					UserDialogs.Instance.Alert(error);
				}
			}
		}

		/// <summary>
		/// Replaces the form with a three-line confirmation in which the email line is larger and
		/// bold.
		/// </summary>
		private void ResetCompleted()
		{
			mLayoutReset.Visibility = Android.Views.ViewStates.Gone;

			string part1 = "An email has been sent to";
			string part2 = mEmailEditor.Text;
			string part3 = "Please follow the steps in this email to reset your password.";
			string text = string.Format("{0}\n{1}\n{2}", part1, part2, part3);
			var spannableText = new SpannableString(text);
			int start = text.IndexOf(part2, 0, System.StringComparison.CurrentCulture);
			int end = start + part2.Length;
			spannableText.SetSpan(new AbsoluteSizeSpan(22, true), start, end, SpanTypes.InclusiveInclusive);
			spannableText.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), start, end, SpanTypes.InclusiveInclusive);

			mtvResetFinised.TextFormatted = spannableText;

			mtvResetFinised.Visibility = Android.Views.ViewStates.Visible;
		}

		private ConstraintLayout mLayoutReset;
		private TextView mtvResetFinised;

		private TextEditor mEmailEditor;
	}
}
