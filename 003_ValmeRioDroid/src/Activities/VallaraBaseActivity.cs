/*
 * Generic base activity for screens bound to a view model. It locks the screen to portrait, tracks
 * property changes of whichever view model is assigned, and closes on the toolbar navigation icon.
 * It passes permission results to a delegate. It runs Facebook login through a callback manager,
 * which OnActivityResult has to feed for the login to finish. It also offers helpers to hide the
 * keyboard, compose an issue report email from an embedded HTML template, and check location and
 * Play services availability.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

using Acr.UserDialogs;
using ValmeRio.ViewModels;

using Xamarin.Facebook;
using Xamarin.Facebook.AppEvents;
using Xamarin.Facebook.Login;

namespace ValmeRio.Droid.Activities
{
	[Activity(Label = "@string/app_name", Icon = "@drawable/icon")]
	public partial class VallaraBaseActivity<TViewModel> : AppCompatActivity where TViewModel : VallaraViewModel
	{
		public static string LOCAL_BROADCAST_ACTION_CREDIT_CARD_REMOVED = "com.elbeza.app.broadcast.creditcardremoved";
		public static string LOCAL_BROADCAST_ACTION_CREDIT_CARD_ADDED = "com.elbeza.app.broadcast.creditcardadded";
		public static string LOCAL_BROADCAST_ACTION_APP_ERROR = "com.elbeza.app.broadcast.appError";
		public static string LOCAL_BROADCAST_ACTION_VEHICLE_ADDED = "com.elbeza.app.broadcast.vehicleAdd";
		public static string LOCAL_BROADCAST_ACTION_VEHICLE_UPDATED = "com.elbeza.app.broadcast.vehicleUpdated";
		public static string LOCAL_BROADCAST_ACTION_VEHICLE_DELETE = "com.elbeza.app.broadcast.vehicleDelete";

		protected static string INTENT_SEARCH_PLACE = "InterFieldSearchPlace";
		protected static int FILTER_REQ_CODE = 2003;

		/// <summary>
		/// The setter unsubscribes the old model before replacing it, then OnBindingContextChanged
		/// subscribes the new one and refreshes the title. Assigning null leaves nothing subscribed
		/// and clears the title.
		/// </summary>
		public TViewModel BindingContext
		{
			get { return mBindingContext; }
			set
			{
				if (mBindingContext != null)
					mBindingContext.PropertyChanged -= this.OnViewModelPropertyChanged;
				mBindingContext = value;
				this.OnBindingContextChanged();
			}
		}

		/// <summary>
		/// Receives the request code and whether the first grant result was Granted; set it before
		/// requesting permissions.
		/// </summary>
		public Action<int, bool> PermissionRequestResult;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Every derived activity is locked to portrait after the base setup.
			base.OnCreate(savedInstanceState);
			// Create your application here
			// Lock screen orientation
			this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
		}

        protected override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Layouts without a Toolbar view are left untouched; otherwise the toolbar becomes the
        /// action bar with a close icon.
        /// </summary>
        protected virtual void InitActivity()
		{
			var toolbar = FindViewById<Toolbar>(Resource.Id.Toolbar);

			if (toolbar == null)
				return;

			SetSupportActionBar(toolbar);
			toolbar.SetNavigationIcon(Resource.Drawable.closewhite);
		}

		/// <summary>
		/// Only the Home item, which is raised by the toolbar navigation icon, is handled; it goes
		/// through OnClosed so subclasses can change what closing does. Other items report false.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			bool isHandled = true;

			int itemId = item.ItemId;
			if (itemId == Android.Resource.Id.Home)
			{
				this.OnClosed();
			}
			else
				isHandled = false;

			return isHandled;
		}

		protected virtual void OnClosed()
		{
			this.Finish();
		}

		/// <summary>
		/// Removing the handler before adding it keeps a model from being subscribed twice when it
		/// is set again. The title is taken from the model, or set to null if there is none.
		/// </summary>
		protected virtual void OnBindingContextChanged()
		{
			if (BindingContext != null)
			{
				BindingContext.PropertyChanged -= this.OnViewModelPropertyChanged;
				BindingContext.PropertyChanged += this.OnViewModelPropertyChanged;
			}
			this.Title = BindingContext?.Title;
		}

		protected virtual void PropertyChanged(VallaraViewModel viewModel, string propertyName)
		{ }

		/// <summary>
		/// Hides the soft keyboard for the window that holds the given view; flags 0 means no
		/// special hide conditions.
		/// </summary>
		protected void HideKeyboard(Android.Views.View view)
		{
			InputMethodManager imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
			imm.HideSoftInputFromWindow(view.WindowToken, 0);
		}

		/// <summary>
		/// Builds a prefilled support email. The subject and the site phrase depend on the type of
		/// the bound view model, and the body is an HTML template whose ##placeholders## are filled
		/// with user, app, device and locale details.
		/// </summary>
		protected void ReportIssue()
		{
			string subject = "ElbeZa - App Issue";
			string site = "";
			string extraSite = "";
			// The type checks run in order and the first match wins; any other model keeps the
			// generic app subject and an empty site phrase.
			if (this.BindingContext is OffStreetStationDetailModel)
			{
				subject = "ElbeZa - Site Issue";
				site = (this.BindingContext as OffStreetStationDetailModel).Station.Name;
				extraSite = " with " + site;
			}
			else if (this.BindingContext is OnStreetStationDetailModel)
			{
				subject = "ElbeZa - Site Issue";
				site = (this.BindingContext as OnStreetStationDetailModel).Segment.Desc;
				extraSite = " with " + site;
			}
			else if (this.BindingContext is RateViewModel)
			{
				var model = this.BindingContext as RateViewModel;
				subject = "ElbeZa - Rate Issue";
				extraSite = " with rates at " + model.Name;
			}

			// With no template resource, the report is silently skipped.
			string structure = ValmeRio.Utilities.ResourceLoader.GetEmbeddedResourceString(null, "report.html");

			if (string.IsNullOrEmpty(structure))
				return;

			var firstName = VallaraApp.Instance.CurrentUser == null ? string.Empty : VallaraApp.Instance.CurrentUser.FirstName;
			var lastName = VallaraApp.Instance.CurrentUser == null ? string.Empty : VallaraApp.Instance.CurrentUser.LastName;
			var info = this.PackageManager.GetPackageInfo(this.PackageName, 0);
			structure = structure.Replace("##company##", "ElbeZa");
			structure = structure.Replace("##withcarpark##", extraSite);
			// The name falls back to an unregistered label only when both parts are empty. First
			// name "Ann" with an empty last name yields "Ann " with a trailing space.
			structure = structure.Replace("##name##", (string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName)) ? "Unregistered user" : firstName + " " + lastName);
			structure = structure.Replace("##email##", string.Empty);
			structure = structure.Replace("##version##", info.VersionName + " " + info.VersionCode.ToString());
			structure = structure.Replace("##id##", GlobalConfig.AppId);
			structure = structure.Replace("##manufacturer##", Android.OS.Build.Manufacturer);
			structure = structure.Replace("##model##", Android.OS.Build.Model);
			structure = structure.Replace("##type##", Droid.Utilities.BundleService.DeviceType);
			structure = structure.Replace("##os##", "Android");
			structure = structure.Replace("##osversion##", Android.OS.Build.VERSION.Release);
			structure = structure.Replace("##sdk##", Android.OS.Build.VERSION.Sdk);
			structure = structure.Replace("##uuid##", Utilities.BundleService.UUID);
			// The locale language has underscores turned into hyphens, and the country fills the
			// region placeholder separately.
			structure = structure.Replace("##language##", Java.Util.Locale.Default.Language.Replace("_", "-"));
			structure = structure.Replace("##region##", Java.Util.Locale.Default.Country);
			structure = structure.Replace("##width##", Utilities.BundleService.WidthPixel.ToString());
			structure = structure.Replace("##height##", Utilities.BundleService.HeightPixel.ToString());
			structure = structure.Replace("##scale##", Utilities.BundleService.Scale.ToString());
			string token = "Not Set";
			// The messaging token is read from private preferences and shows "Not Set" when it is
			// absent.
			var preference = GetSharedPreferences("ElbeZa", FileCreationMode.Private);
			if (preference != null) { token = preference.GetString("fcmToken", "Not Set"); }
			structure = structure.Replace("##fcm##", token);

			ISpanned spannedContent = null;
			// Android N and later need an explicit mode for FromHtml; legacy mode keeps the older
			// spacing behaviour.
			if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.N)
			{
				spannedContent = Android.Text.Html.FromHtml(structure, FromHtmlOptions.ModeLegacy);
			}
			else
			{
				spannedContent = Android.Text.Html.FromHtml(structure);
			}

			// ACTION_SENDTO with a mailto URI limits the targets to email apps, with the support
			// address, subject and rendered body prefilled.
			Intent intent = new Intent(Intent.ActionSendto);
			intent.SetData(Android.Net.Uri.Parse("mailto:"));
			intent.PutExtra(Intent.ExtraEmail, new string[] { GlobalConfig.SupportEmail });
			intent.PutExtra(Intent.ExtraSubject, subject);
			intent.PutExtra(Intent.ExtraText, spannedContent);

			// When no app can handle the intent, nothing is shown. The chooser gets NewTask so it
			// starts as its own task.
			if (intent.ResolveActivity(this.PackageManager) != null)
			{
				Intent chooser = Intent.CreateChooser(intent, "Send Email");
				chooser.SetFlags(ActivityFlags.NewTask);
				this.StartActivity(chooser);
			}
		}

		/// <summary>
		/// Only the first grant result counts; null or empty results report false.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			if (PermissionRequestResult != null)
				PermissionRequestResult(requestCode, grantResults != null && grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted);
		}

		/// <summary>
		/// The Facebook callback manager exists only after LoginWithFacebook has run, and it needs
		/// these results to complete the login.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (mCallbackMgr != null)
				mCallbackMgr.OnActivityResult(requestCode, (int)resultCode, data);
		}

		/// <summary>
		/// Android P and later report the global location switch; older versions check the GPS
		/// provider only. Any exception yields false.
		/// </summary>
		protected bool IsLocatonServiceEnabled()
		{
			bool isLocationServiceEnabled = false;
			try
			{
				var locationManager = (LocationManager)this.GetSystemService(Context.LocationService);
				if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.P)
				{
					isLocationServiceEnabled = locationManager.IsLocationEnabled;
				}
				else
				{
					isLocationServiceEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
				}
			}
			catch (Java.Lang.SecurityException)
			{ }
			catch (System.Exception)
			{

			}

			return isLocationServiceEnabled;
		}

		/// <summary>
		/// Starts a Facebook login that asks for the email permission. On success it fetches the
		/// profile and passes the token, first name, last name and email to completed. Errors show
		/// an alert and a cancel does nothing.
		/// </summary>
		protected void LoginWithFacebook(Action<string, string, string, string> completed)
		{
			// Initialize Facebook SDK
			AppEventsLogger.ActivateApp(this.Application);

			// One callback manager is created and reused, so OnActivityResult always forwards to
			// the same instance.
			if (mCallbackMgr == null)
				mCallbackMgr = CallbackManagerFactory.Create();

			var callback = new FacebookCallback<LoginResult>()
			{
				HandleSuccess = (result) =>
				{
					// A missing or expired token ends the flow without calling completed.
					if (result.AccessToken != null && !result.AccessToken.IsExpired)
					{
						//to get facebook user's email
						var parameters = new Android.OS.Bundle();
						// The Graph request asks for the user's own node with these fields;
						// completed runs when the asynchronous request finishes.
						parameters.PutString("fields", "email,name,first_name,last_name");
						var req = new GraphRequest(result.AccessToken, "/" + result.AccessToken.UserId, parameters, Xamarin.Facebook.HttpMethod.Get, new GraphRequestCallbackImp()
						{
							HandleCompletion = (graphResult) => 
							{
								var email = graphResult.JSONObject.GetString("email");
								var fistName = graphResult.JSONObject.GetString("first_name");
								var lastName = graphResult.JSONObject.GetString("last_name");
								completed?.Invoke(result.AccessToken.Token, fistName, lastName, email);
							}
						});
						req.ExecuteAsync();
					}
				},
				HandleError = (error) =>
				{
					UserDialogs.Instance.Alert(error.Message);
				},
				HandleCancel = () => { }
			};

			// The callback is registered on each call before the login screen is launched.
			LoginManager.Instance.RegisterCallback(mCallbackMgr, callback);
			//Request permission to access the Facebook user's email
			LoginManager.Instance.LogInWithReadPermissions(this, new string[] { "email" });
		}

		/// <summary>
		/// Only a Success code counts as available; every other status code from Google Play
		/// services returns false.
		/// </summary>
		protected bool IsPlayServicesAvailable()
		{
			var resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);

			return resultCode == Android.Gms.Common.ConnectionResult.Success;
		}

		protected TViewModel mBindingContext;

		private ICallbackManager mCallbackMgr;

		/// <summary>
		/// Adapts the Facebook callback interface to delegates. OnSuccess casts the Java result to
		/// TResult with JavaCast before handing it on.
		/// </summary>
		private class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback where TResult : Java.Lang.Object
		{
			public Action HandleCancel { get; set; }
			public Action<FacebookException> HandleError { get; set; }
			public Action<TResult> HandleSuccess { get; set; }

			public void OnCancel()
			{
				HandleCancel?.Invoke();
			}

			public void OnError(FacebookException error)
			{
				HandleError?.Invoke(error);
			}

			public void OnSuccess(Java.Lang.Object result)
			{
				HandleSuccess?.Invoke(result.JavaCast<TResult>());
			}
		}

		/// <summary>
		/// Adapts GraphRequest's callback interface to a single completion delegate.
		/// </summary>
		private class GraphRequestCallbackImp : Java.Lang.Object, GraphRequest.ICallback
		{
			public Action<GraphResponse> HandleCompletion { get; set; }

			public void OnCompleted(GraphResponse response)
			{
				this.HandleCompletion?.Invoke(response);
			}
		}
	}
}
