/*
 * Shows one of several menus inside a toolbar activity, chosen by a layout resource id in the
 * starting intent, and connects each menu's rows to other screens, to support e-mails or to stored
 * preferences. OnCreate reads the title and layout extras, AttachMenuView inflates the layout into
 * the root container, and a setup method for that layout attaches the handlers. mMenuView keeps
 * the inflated view, and OnResume, OnActivityResult and EnableDevOpts search it later. The
 * settings menu starts or stops the calendar plugin to match the location state; when it has to
 * ask for calendar permission, the start happens later in OnRequestPermissionsResult. A hidden
 * developer-options row appears either from a stored flag or after a ten-tap gesture, and the flag
 * is saved so later visits show the row directly.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ValmeRio.Models;
using ValmeRio.ViewModels;
using ValmeRio.Utilities;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using ValmeRio.Droid.Extensions;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Reads two intent extras, "Title" and "LayoutId", and each holds a resource id, not text.
    /// Either one is skipped when absent, with -1 marking a missing value. Without LayoutId no menu
    /// is inflated and mMenuView stays null.
    /// </summary>
    [Activity(Label = "VallaraMenuActivity")]
    public class VallaraMenuActivity : VallaraBaseActivity<VallaraViewModel>
    {
        /// <summary>
        /// The inflated menu layout. It is set once in AttachMenuView and searched by later
        /// callbacks, so those callbacks assume a layout was attached.
        /// </summary>
        private View mMenuView;
        /// <summary>
        /// The two request codes must differ. One marks the car-park picker result handled in
        /// OnActivityResult, the other the calendar permission reply in OnRequestPermissionsResult.
        /// </summary>
        private static int HOME_SPOT_REQ_CODE = 0;
        private static int READ_CALENDAR_REQ_CODE = 1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.MenuActivity_layout);
            // The toolbar becomes the action bar, and its navigation icon is replaced by a close
            // icon.
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.closewhite);
            // The extra holds a string resource id, so it is resolved through Resources.GetString
            // before becoming the title.
            var title = Intent.GetIntExtra("Title", -1);
            if (-1 != title)
            {
                Title = Resources.GetString(title);
            }

            var layoutId = Intent.GetIntExtra("LayoutId", -1);
            if (-1 != layoutId)
            {
                AttachMenuView(layoutId);
            }
        }

        /// <summary>
        /// Counts quick taps to reveal developer options. A tap counts only if the finger stayed
        /// down no longer than TapTimeout and it comes within 500 ms of the previous counted tap.
        /// On the tenth such tap the count resets and the owner is notified.
        /// </summary>
        class OnTouchListenerImp : Java.Lang.Object, View.IOnTouchListener
        {
            private VallaraMenuActivity mOwner;
            /// <summary>
            /// All times are wall-clock milliseconds taken from DateTime ticks. mNumberOfTaps
            /// counts the current run of quick taps and starts at zero.
            /// </summary>
            private int mNumberOfTaps = 0;
            private long mTapDownMs;
            private long mLastTapMs = 0;

            public OnTouchListenerImp(VallaraMenuActivity owner)
            {
                mOwner = owner;
            }
            public bool OnTouch(View v, MotionEvent e)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        // The press start is kept so Up can tell a short tap from a long press.
                        mTapDownMs = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                        break;
                    case MotionEventActions.Up:
                        {
                            // A press held longer than the tap timeout breaks the run, so both the
                            // count and the last-tap time start over and this press is not
                            // counted.
                            if (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - mTapDownMs > ViewConfiguration.TapTimeout)
                            {
                                mNumberOfTaps = 0;
                                mLastTapMs = 0;
                                break;
                            }
                            // Example: taps at 0, 300 and 700 ms stay in one run, with gaps of 300
                            // and 400 ms, giving a count of 3. A next tap at 1300 ms is 600 ms
                            // after the last one, so the count restarts at 1.
                            if (mNumberOfTaps > 0 && (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - mLastTapMs) <= 500)
                            {
                                ++mNumberOfTaps;
                            }
                            else
                            {
                                mNumberOfTaps = 1;
                            }
                            
                            mLastTapMs = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

                            // The count is cleared before the callback, so another full ten quick
                            // taps are needed to fire again.
                            if (mNumberOfTaps >= 10)
                            {
                                mNumberOfTaps = 0;
                                mOwner.OnMultipleTapped();
                            }
                        }
                        break;
                }

                // Returning true consumes every event, including Down. This view must claim Down
                // to receive the matching Up.
                return true;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            var layoutId = Intent.GetIntExtra("LayoutId", -1);
            // Runs on every resume, not only the first. When dev mode is not stored, the row is
            // made Invisible, which keeps its space in the layout, unlike Gone.
            if (layoutId == Resource.Layout.AppSetting_layout)
            {
                bool showDev = VallaraApp.Instance.PreferenceStorage.GetBooleanValueForKey(GlobalConfig.KEY_ENABLE_DEV_MODE);
                if (!showDev)
                {
                    mMenuView.FindViewById<RelativeLayout>(Resource.Id.layoutDevOpts).Visibility = ViewStates.Invisible;
                }
            }
        }

        private void AttachMenuView(int menuResId)
        {
            // The layout is inflated with a null root, which drops the root element's own layout
            // params. That is why match-width and wrap-height params are set explicitly before the
            // view is added to rootLayout.
            var inflater = GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            mMenuView = inflater.Inflate(menuResId, null);
            mMenuView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            FindViewById<LinearLayout>(Resource.Id.rootLayout).AddView(mMenuView);

            // Only these four layout ids get handlers; any other layout is shown without wiring.
            if (menuResId == Resource.Layout.AppSetting_layout)
            {
                SetupAppSettingMenuView(mMenuView);
            }
            else if (menuResId == Resource.Layout.MyAccount_layout)
            {
                SetupMyAccountMenuView(mMenuView);
            }
            else if (menuResId == Resource.Layout.Support_layout)
            {
                SetupSupportMenuView(mMenuView);
            }
            else if (menuResId == Resource.Layout.About_layout)
            {
                SetupAboutMenuView(mMenuView);
            }
        }

        void SetupAppSettingMenuView(View menuView)
        {
            // The same "ElbeZa" preferences file also holds "fcmToken", which the support
            // e-mails read.
            var prefs = GetSharedPreferences("ElbeZa", FileCreationMode.Private);
            var locationEnabled = VallaraApp.Instance.LocationServiceEnabled;
            // When no unit is stored, the km resource string is the default, so a first visit
            // shows the switch on.
            var distanceUnit = prefs.GetString("DistanceUnits", Resources.GetString(Resource.String.unit_km));

            // When location is off the explanatory line is shown; when it is on, the line is
            // hidden with Gone.
            menuView.FindViewById<TextView>(Resource.Id.tvLoc).Text = (locationEnabled) ? "On" : "Off";
            menuView.FindViewById<TextView>(Resource.Id.tvLocDesc).Text = (locationEnabled) ? string.Empty : "You aren't able to access car parks by VallaraAccess";
            menuView.FindViewById<TextView>(Resource.Id.tvLocDesc).Visibility = (locationEnabled) ? ViewStates.Gone : ViewStates.Visible;
            // Calendar checks follow the location state.
            EnableCalendar(locationEnabled);
            // The switch on means kilometres. The check compares against the localized resource
            // string, so a stored value matches only if it was written from the same string
            // resource.
            menuView.FindViewById<Switch>(Resource.Id.swchUnit).Checked = distanceUnit == Resources.GetString(Resource.String.unit_km);
            menuView.FindViewById<Switch>(Resource.Id.swchUnit).CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                // Each toggle writes either the km or the mi string, and Commit writes it
                // synchronously before the handler returns.
                var editor = prefs.Edit();
                if (e.IsChecked)
                {
                    editor.PutString("DistanceUnits", Resources.GetString(Resource.String.unit_km));
                }
                else
                {
                    editor.PutString("DistanceUnits", Resources.GetString(Resource.String.unit_mi));
                }
                editor.Commit();
            };

            // A stored dev-mode flag shows the row at once. Otherwise, only a signed-in user whose
            // e-mail ends with one particular domain, compared ignoring case, gets the ten-tap
            // listener on the root layout. Any other user gets neither.
            var showDev = VallaraApp.Instance.PreferenceStorage.GetBooleanValueForKey(GlobalConfig.KEY_ENABLE_DEV_MODE);
            if (showDev)
            {
                EnableDevOpts();
            }
            else if (VallaraApp.Instance.CurrentUser != null && VallaraApp.Instance.CurrentUser.UserEmail.EndsWith("@elbeza.example", StringComparison.OrdinalIgnoreCase))
            {
                FindViewById<LinearLayout>(Resource.Id.rootLayout).SetOnTouchListener(new OnTouchListenerImp(this));
            }


        }

        void SetupMyAccountMenuView(View menuView)
        {
            var userDetailView = menuView.FindViewById<View>(Resource.Id.viewUserDetail);
            // Each row opens its own screen with a plain StartActivity; none of them returns a
            // result, except the car-park row below.
            userDetailView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(VallaraUserDetailActivity));
                StartActivity(intent);
            };

            var paymentView = menuView.FindViewById<View>(Resource.Id.viewPayment);
            // When the pay tab is turned off, the payment row is hidden through the SetVisibility
            // extension and gets no click handler. The transactions row is handled the same way.
            if (!GlobalConfig.ShowPayTab)
            {
                paymentView.SetVisibility(false, false);
            }
            else
            {
                paymentView.Click += (sender, e) =>
                {
                    var intent = new Intent(this, typeof(BillingActivity));
                    StartActivity(intent);
                };
            }
            var vehicleView = menuView.FindViewById<View>(Resource.Id.viewVehicle);
            vehicleView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(ManageVehicleActivity));
                StartActivity(intent);
            };

            var transactionsView = menuView.FindViewById<View>(Resource.Id.viewTransactions);
            if (!GlobalConfig.ShowPayTab)
            {
                transactionsView.SetVisibility(false, false);
            }
            else
            {
                transactionsView.Click += (sender, e) =>
                {
                    var intent = new Intent(this, typeof(VallaraTransactionActivity));
                    StartActivity(intent);
                };
            }

            var monthlySpotView = menuView.FindViewById<View>(Resource.Id.viewMonthlySpot);
            // This screen is started for a result, so OnActivityResult can write the chosen
            // car-park name into tvHomeSpotName.
            monthlySpotView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(VallaraPerCarParkActivity));
                StartActivityForResult(intent, HOME_SPOT_REQ_CODE);
            };

            var favouriteView = menuView.FindViewById<View>(Resource.Id.viewFavourites);
            favouriteView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(FavouriteActivity));
                StartActivity(intent);
            };

            var logoutButton = menuView.FindViewById<Button>(Resource.Id.btnLogout);
            logoutButton.Click += (sender, e) =>
            {
                // Logs the user out, then reports Result.Ok to whatever started this menu, and
                // closes it.
                UserViewModel.Logout();
                SetResult(Result.Ok);
                Finish();
            };

            // The null-conditional covers the case with no signed-in user. With no name, the label
            // keeps whatever text the layout gives it.
            var name = VallaraApp.Instance.CurrentUser?.HomeCarParkName;
            if (!string.IsNullOrEmpty(name))
            {
                menuView.FindViewById<TextView>(Resource.Id.tvHomeSpotName).Text = VallaraApp.Instance.CurrentUser.HomeCarParkName;
            }
        }

        void SetupSupportMenuView(View menuView)
        {
            var howToView = menuView.FindViewById<View>(Resource.Id.viewHowTo);
            var lastQueryView = menuView.FindViewById<View>(Resource.Id.viewLastQuery);
            var faqView = menuView.FindViewById<View>(Resource.Id.viewFAQ);

            // The web-content rows pass a title and a URL to the web view activity.
            howToView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(VallaraWebViewActivity));
                intent.PutExtra("Title", "How to use this app");
                intent.PutExtra("URL", GlobalConfig.GetHowToUrl());
                StartActivity(intent);
            };

            lastQueryView.Click += (sender, e) =>
            {
                // Fetches the last session from the server, then builds a support e-mail from it.
                PopulateLastParkingSessionEmail();
            };


            var reportIssueView = menuView.FindViewById<View>(Resource.Id.viewReportIssue);
            reportIssueView.Click += (sender, e) =>
            {
                ReportIssue();

            };

            faqView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(VallaraWebViewActivity));
                intent.PutExtra("Title", "FAQ");
                intent.PutExtra("URL", GlobalConfig.GetFaqUrl());
                StartActivity(intent);
            };
            // These rows are hidden by app-wide flags after their handlers are attached. The
            // last-query row follows the My Account menu flag, not a support flag.
            if (!GlobalAppBooleans.ShowHowToUseAppInSupport)
            {
                howToView.Visibility = ViewStates.Gone;
            }
            if (!GlobalAppBooleans.ShowFAQInSupport)
            {
                faqView.Visibility = ViewStates.Gone;
            }

            if (!GlobalAppBooleans.ShowMyAccountInMenu)
            {
                lastQueryView.Visibility = ViewStates.Gone;
            }
        }

        void SetupAboutMenuView(View menuView)
        {
            var aboutView = menuView.FindViewById<View>(Resource.Id.viewAbout);
            var tcView = menuView.FindViewById<View>(Resource.Id.viewTC);
            var privacyPolicyView = menuView.FindViewById<View>(Resource.Id.viewPrivacyPolicy);
            var contactView = menuView.FindViewById<View>(Resource.Id.viewContact);
            var whatsNewView = menuView.FindViewById<View>(Resource.Id.viewWhatsNew);

            aboutView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(VallaraWebViewActivity));
                intent.PutExtra("Title", GetString(Resource.String.activity_title_about));
                intent.PutExtra("URL", GlobalConfig.GetAboutUrl());
                StartActivity(intent);
            };

            tcView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(VallaraWebViewActivity));
                // This title comes from a GlobalConfig value, while the About title comes from a
                // string resource.
                intent.PutExtra("Title", GlobalConfig.TermsAndConditions);
                intent.PutExtra("URL", GlobalConfig.GetTermsConditionsUrl());
                StartActivity(intent);
            };

            privacyPolicyView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(VallaraWebViewActivity));
                intent.PutExtra("Title", "Privacy Policy");
                intent.PutExtra("URL", GlobalConfig.GetPrivacyPolicyUrl());
                StartActivity(intent);
            };

            contactView.Click += (sender, e) =>
            {
                PopulateContactUsEmail();
            };

            whatsNewView.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(GuideActivity));
                // WelcomeMode false opens the guide as a what's-new view rather than the first-run
                // welcome.
                intent.PutExtra("WelcomeMode", false);
                StartActivity(intent);
            };
        }



        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only Ok from the car-park picker is acted on. The picker returns the new name in the
            // "CarParkName" extra.
            if (HOME_SPOT_REQ_CODE == requestCode)
            {
                if (Result.Ok == resultCode)
                {
                    var homeSpotNameLabel = mMenuView.FindViewById<TextView>(Resource.Id.tvHomeSpotName);
                    // The label exists only in the My Account layout, so the null check covers the
                    // other menus.
                    if (homeSpotNameLabel != null)
                    {
                        homeSpotNameLabel.Text = data.GetStringExtra("CarParkName");
                    }
                }
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // On a grant the plugin starts here with the same interval and blacklist as in
            // EnableCalendar. A denial leaves it unstarted.
            if (READ_CALENDAR_REQ_CODE == requestCode && grantResults[0] == Android.Content.PM.Permission.Granted)
            {
                Calendar.CalendarPlugin.Start(ApplicationContext, GlobalConfig.EventLoopingInterval, GlobalConfig.EventBlackList);
            }

        }

        void EnableCalendar(bool enable)
        {
            // When location is off, the plugin is stopped and no permission is checked.
            if (!enable)
            {
                Calendar.CalendarPlugin.Stop(this);
                return;
            }

            // Before Android 6.0, calendar access is granted at install time, so the plugin starts
            // without a runtime check.
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                Calendar.CalendarPlugin.Start(ApplicationContext, GlobalConfig.EventLoopingInterval, GlobalConfig.EventBlackList);
                return;
            }

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadCalendar) != Android.Content.PM.Permission.Granted)
            {
                // When the system says a rationale should be shown, the method returns without
                // asking and without starting. Calendar checks then stay off until a later call
                // finds the permission granted.
                if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.ReadCalendar))
                {
                    return;
                }

                // The plugin is not started here; it starts in OnRequestPermissionsResult if the
                // reply carries READ_CALENDAR_REQ_CODE and a grant.
                ActivityCompat.RequestPermissions(
                    this,
                    new string[] { Android.Manifest.Permission.ReadCalendar }, READ_CALENDAR_REQ_CODE);
                return;
            }

            Calendar.CalendarPlugin.Start(ApplicationContext, GlobalConfig.EventLoopingInterval, GlobalConfig.EventBlackList);
        }

        /// <summary>
        /// Builds the contact e-mail by filling an embedded HTML template with user, app and device
        /// details, then hands it to a mail app.
        /// </summary>
        protected void PopulateContactUsEmail()
        {
            var strHtml = ResourceLoader.GetEmbeddedResourceString(null, "contact.html");
            // If the template is missing or empty, the tap does nothing.
            if (string.IsNullOrEmpty(strHtml))
            {
                return;
            }

            // Each user field falls back to an empty string when no user is signed in.
            var firstName = VallaraApp.Instance.CurrentUser == null ? string.Empty : VallaraApp.Instance.CurrentUser.FirstName;
            var lastName = VallaraApp.Instance.CurrentUser == null ? string.Empty : VallaraApp.Instance.CurrentUser.LastName;
            var email = VallaraApp.Instance.CurrentUser == null ? string.Empty : VallaraApp.Instance.CurrentUser.UserEmail;
            var appVersion = PackageManager.GetPackageInfo(PackageName, 0);

            strHtml = strHtml.Replace("##company##", "ElbeZa");
            // The name is "First Last" when either part is non-empty, so a user with only a first
            // name gets a trailing space. With neither part, "Unregistered user" is used.
            strHtml = strHtml.Replace("##name##", (!string.IsNullOrEmpty(firstName) || !string.IsNullOrEmpty(lastName) ?
                firstName + " " + lastName : "Unregistered user"));
            strHtml = strHtml.Replace("##email##", string.Empty);
            // Joins the version name and code with a space; for example, name 2.1 and code 45 give
            // "2.1 45".
            strHtml = strHtml.Replace("##version##", $"{appVersion.VersionName} {appVersion.VersionCode}");
            strHtml = strHtml.Replace("##id##", GlobalConfig.AppId);
            strHtml = strHtml.Replace("##manufacturer##", Android.OS.Build.Manufacturer);
            strHtml = strHtml.Replace("##model##", Android.OS.Build.Model);
            strHtml = strHtml.Replace("##type##", Droid.Utilities.BundleService.DeviceType);
            strHtml = strHtml.Replace("##os##", "Android");
            strHtml = strHtml.Replace("##osversion##", Android.OS.Build.VERSION.Release);
            strHtml = strHtml.Replace("##sdk##", Android.OS.Build.VERSION.Sdk);
            strHtml = strHtml.Replace("##uuid##", Droid.Utilities.BundleService.UUID);
            // Any underscore in the default locale's language is turned into a hyphen; the region
            // comes from the country code.
            strHtml = strHtml.Replace("##language##", Java.Util.Locale.Default.Language.Replace("_", "-"));
            strHtml = strHtml.Replace("##region##", Java.Util.Locale.Default.Country);
            strHtml = strHtml.Replace("##width##", Droid.Utilities.BundleService.WidthPixel.ToString());
            strHtml = strHtml.Replace("##height##", Droid.Utilities.BundleService.HeightPixel.ToString());
            strHtml = strHtml.Replace("##scale##", Droid.Utilities.BundleService.Scale.ToString());
            // The push token is read from the same preferences file the settings menu uses, and
            // "Not Set" is used when it is missing.
            var fcmToken = "Not Set";
            var prefs = GetSharedPreferences("ElbeZa", FileCreationMode.Private);
            if (prefs != null)
            {
                fcmToken = prefs.GetString("fcmToken", "Not Set");
            }
            strHtml = strHtml.Replace("##fcm##", fcmToken);

            ISpanned html = null;
            // From Android N the flags overload with legacy mode is used; earlier versions only
            // have the one-argument, now obsolete call.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                html = Html.FromHtml(strHtml, FromHtmlOptions.ModeLegacy);
            }
            else
            {
#pragma warning disable CS0618 // Type or member is obsolete
                html = Html.FromHtml(strHtml);
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // ActionSendto with a bare mailto: URI limits handlers to e-mail apps. Recipient,
            // subject and the styled body are passed as extras.
            Intent intent = new Intent(Intent.ActionSendto);
            intent.SetData(Android.Net.Uri.Parse("mailto:"));
            intent.PutExtra(Intent.ExtraEmail, new string[] { GlobalConfig.SupportEmail });
            intent.PutExtra(Intent.ExtraSubject, "ElbeZa - Feedback");
            intent.PutExtra(Intent.ExtraText, html);
            // ResolveActivity returns null when no app can handle the intent. In that case nothing
            // is started, rather than throwing ActivityNotFoundException.
            if (intent.ResolveActivity(PackageManager) != null)
            {
                Intent emailIntent = Intent.CreateChooser(intent, "Send Email");
                // Wraps the intent in a chooser so the user picks the mail app each time, and
                // starts it as a new task.
                emailIntent.SetFlags(ActivityFlags.NewTask);
                StartActivity(emailIntent);
            }
        }

        /// <summary>
        /// An async void click helper. The loading dialog stays up while the query is fetched and
        /// the e-mail is built. Leaving the using block, including by the early return, closes it.
        /// </summary>
        private async void PopulateLastParkingSessionEmail()
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...."))
            {
                // The server query runs before the template is loaded, so the network call happens
                // even when the template turns out to be missing.
                var query = await new ValmeRio.Services.User.UserAPIService().GetParkingQueryAsync();
                var strHtml = ResourceLoader.GetEmbeddedResourceString(null, "query.html");
                if (string.IsNullOrEmpty(strHtml))
                {
                    return;
                }

                var subject = "ElbeZa - Last Session Query";
                var firstName = VallaraApp.Instance.CurrentUser == null ? string.Empty : VallaraApp.Instance.CurrentUser.FirstName;
                var lastName = VallaraApp.Instance.CurrentUser == null ? string.Empty : VallaraApp.Instance.CurrentUser.LastName;
                var email = VallaraApp.Instance.CurrentUser == null ? string.Empty : VallaraApp.Instance.CurrentUser.UserEmail;
                var appVersion = ApplicationContext.PackageManager.GetPackageInfo(ApplicationContext.PackageName, 0);

                // "n/a" is used when the session has no payment id.
                string uId = "n/a";
                if (query.UserPaymentID.HasValue)
                {
                    uId = query.UserPaymentID.Value.ToString();
                }
                strHtml = strHtml.Replace("##userpaymentid##", uId);
                strHtml = strHtml.Replace("##carparkname##", query.CarParkName);
                strHtml = strHtml.Replace("##carparkaddress##", query.CarParkAddress);
                string paymentDate = string.Empty;
                if (query.PaymentDate.HasValue)
                {
                    // The payment date is written day first with two-digit day and month and a
                    // four-digit year. A missing payment date leaves the placeholder empty.
                    paymentDate = query.PaymentDate.Value.ToString("dd/MM/yyyy");
                }
                strHtml = strHtml.Replace("##paymentdate##", paymentDate);
                string entryTime = string.Empty;
                if (query.EntryDateTime.HasValue)
                {
                    // Entry time shows only the time, such as "09:15 AM", when it falls on the
                    // same calendar day as the payment. Otherwise the date is prefixed. With no
                    // payment date the full form is always used.
                    if (query.PaymentDate.HasValue &&
                        query.PaymentDate.Value.Date == query.EntryDateTime.Value.Date)
                    {
                        entryTime = query.EntryDateTime.Value.ToString("hh:mm tt");
                    }
                    else
                    {
                        entryTime = query.EntryDateTime.Value.ToString("dd/MM/yyyy hh:mm tt");
                    }
                }
                strHtml = strHtml.Replace("##entrytime##", entryTime);
                string exitTime = string.Empty;
                // Exit time follows the same same-day rule against the payment date as the entry
                // time.
                if (query.ExitDateTime.HasValue)
                {
                    if (query.PaymentDate.HasValue &&
                        query.PaymentDate.Value.Date == query.ExitDateTime.Value.Date)
                    {
                        exitTime = query.ExitDateTime.Value.ToString("hh:mm tt");
                    }
                    else
                    {
                        exitTime = query.ExitDateTime.Value.ToString("dd/MM/yyyy hh:mm tt");
                    }
                }
                strHtml = strHtml.Replace("##exittime##", exitTime);
                string amount = string.Empty;
                if (query.Amount.HasValue)
                {
                    // "c2" formats with the current culture's currency and two decimals; for
                    // example, 12.5 becomes "$12.50" under en-US.
                    amount = query.Amount.Value.ToString("c2");
                }
                strHtml = strHtml.Replace("##amount##", amount);
                strHtml = strHtml.Replace("##product##", query.ProductName);
                strHtml = strHtml.Replace("##duration##", query.DurationString);
                strHtml = strHtml.Replace("##depositreference##", query.DepositReference);

                strHtml = strHtml.Replace("##company##", "ElbeZa");
                strHtml = strHtml.Replace("##name##", (!string.IsNullOrEmpty(firstName) || !string.IsNullOrEmpty(lastName) ?
                    firstName + " " + lastName : "Unregistered user"));
                // Unlike the contact e-mail, this template receives the signed-in user's address,
                // or empty text when there is none.
                strHtml = strHtml.Replace("##email##", (!string.IsNullOrEmpty(email) ? email : string.Empty));
                strHtml = strHtml.Replace("##version##", $"{appVersion.VersionName} {appVersion.VersionCode}");
                strHtml = strHtml.Replace("##id##", GlobalConfig.AppId);
                strHtml = strHtml.Replace("##manufacturer##", Android.OS.Build.Manufacturer);
                strHtml = strHtml.Replace("##model##", Android.OS.Build.Model);
                strHtml = strHtml.Replace("##type##", Droid.Utilities.BundleService.DeviceType);
                strHtml = strHtml.Replace("##os##", "Android");
                strHtml = strHtml.Replace("##osversion##", Android.OS.Build.VERSION.Release);
                strHtml = strHtml.Replace("##sdk##", Android.OS.Build.VERSION.Sdk);
                strHtml = strHtml.Replace("##uuid##", Droid.Utilities.BundleService.UUID);
                strHtml = strHtml.Replace("##language##", Java.Util.Locale.Default.Language.Replace("_", "-"));
                strHtml = strHtml.Replace("##region##", Java.Util.Locale.Default.Country);
                strHtml = strHtml.Replace("##width##", Droid.Utilities.BundleService.WidthPixel.ToString());
                strHtml = strHtml.Replace("##height##", Droid.Utilities.BundleService.HeightPixel.ToString());
                strHtml = strHtml.Replace("##scale##", Droid.Utilities.BundleService.Scale.ToString());
                var fcmToken = "Not Set";
                var prefs = GetSharedPreferences("ElbeZa", FileCreationMode.Private);
                if (prefs != null)
                {
                    fcmToken = prefs.GetString("fcmToken", "Not Set");
                }
                strHtml = strHtml.Replace("##fcm##", fcmToken);

                ISpanned html = null;
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    html = Html.FromHtml(strHtml, FromHtmlOptions.ModeLegacy);
                }
                else
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    html = Html.FromHtml(strHtml);
#pragma warning restore CS0618 // Type or member is obsolete
                }

                Intent intent = new Intent(Intent.ActionSendto);
                intent.SetData(Android.Net.Uri.Parse("mailto:"));
                intent.PutExtra(Intent.ExtraEmail, new string[] { GlobalConfig.SupportEmail });
                intent.PutExtra(Intent.ExtraSubject, subject);
                intent.PutExtra(Intent.ExtraText, html);
                // Uses the application context's package manager, with the same no-handler check
                // and chooser as the contact e-mail.
                if (intent.ResolveActivity(ApplicationContext.PackageManager) != null)
                {
                    Intent emailIntent = Intent.CreateChooser(intent, "Send Email");
                    emailIntent.SetFlags(ActivityFlags.NewTask);
                    StartActivity(emailIntent);
                }
            }
        }

        /// <summary>
        /// Called by the ten-tap listener once the gesture completes.
        /// </summary>
        private void OnMultipleTapped()
        {
            EnableDevOpts();
        }

        private void EnableDevOpts()
        {
            // Menus without the developer row leave this method with nothing changed and nothing
            // stored.
            var devOptLayout = mMenuView.FindViewById<RelativeLayout>(Resource.Id.layoutDevOpts);
            if (devOptLayout == null)
            {
                return;
            }

            devOptLayout.Visibility = ViewStates.Visible;
            // The flag is saved so the next settings visit shows the row directly and OnResume no
            // longer hides it.
            VallaraApp.Instance.PreferenceStorage.SetBooleanValueForKey(true, GlobalConfig.KEY_ENABLE_DEV_MODE);

            // The handler is attached once, however often the gesture is repeated.
            if (!devOptLayout.HasOnClickListeners)
            {
                devOptLayout.Click += (sender, e) =>
                {
                    var intent = new Intent(this, typeof(DevOptActivity));
                    StartActivity(intent);
                };
            }
        }
    }
}
