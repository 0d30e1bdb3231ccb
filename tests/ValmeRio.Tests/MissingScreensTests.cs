/*
 * Drives the Android host through the sign-in, password reset, car park detail, rates,
 * transactions, monthly car park and guide screens. It checks both the text each screen renders
 * and what the shared backend state records. Each test either launches the app fresh or starts
 * from OpenLogin, which creates its own account so tests sharing the server's state don't disturb
 * each other. Assertions read the dump from Host.Screen, whose first line names the activity and
 * title. Server-side collections such as the account's tokens, the mail outbox and transactions
 * are compared before and after an action.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Host;
using ValmeRio.Models;
using ValmeRio.Server;
using Xunit;
using static ValmeRio.Tests.AppHost;

namespace ValmeRio.Tests
{
    /// <summary>Sign in, reset password, car park detail and rates, transactions, monthly car park and guide.</summary>
    public class MissingScreensTests
    {
        /// <summary>A fresh account of its own (tests share the server), with the login screen open.</summary>
        static Account OpenLogin()
        {
            // Launch must come first so the navigation menu exists. The account is created on the
            // server as approved with home car park 1, which MonthlyCarParkChangesTheHomeCarPark
            // relies on for its starting label.
            AppHost.Launch();
            var a = AppHost.NewAccount(x => (x.FirstName, x.LastName, x.HomeCarParkId, x.AccessStatus) = ("Lou", "Tan", 1, "Approved"));
            Host.MenuItem("nav_menu_Account");
            return a;
        }

        /// <summary>
        /// A successful login closes back to the find screen, as LoginSignsInAndClosesToTheCaller
        /// checks, so the Account menu has to be opened again before the account screens can be
        /// tapped.
        /// </summary>
        static Account SignedInAccount()
        {
            var a = OpenLogin();
            AppHost.Login(a.Email, a.Password);
            Host.MenuItem("nav_menu_Account");
            return a;
        }

        [Fact]
        public void LoginSignsInAndClosesToTheCaller()
        {
            var a = OpenLogin();
            AppHost.Login(a.Email, a.Password);

            var screen = Host.Screen();
            Assert.True(screen.StartsWith("== VallaraFindActivity"), screen);
            // Exactly one token shows that a single session was issued to this fresh account.
            Assert.Single(a.Tokens);
            Host.MenuItem("nav_menu_Account");
            Assert.StartsWith("== VallaraMenuActivity \"My Account\"", Host.Screen());
        }

        [Theory]
        [InlineData("", "", "Please input your email address.")]
        [InlineData("lou@", "Secret12", "Invalid email address")]
        [InlineData(null, "", "Please input your password.")]
        [InlineData(null, "Wrong123", "Invalid email or password.")]
        public void LoginRejects(string email, string pwd, string message)
        {
            var a = OpenLogin();
            // A null email in the data stands for the account's real address, so the last two
            // cases pass the email checks and exercise only the password handling.
            AppHost.Login(email ?? a.Email, pwd);

            Assert.Contains(message, Host.Screen());
            // Dismisses the error dialog. The login screen must remain and no token may have been
            // issued.
            Host.Answer(true);
            Assert.StartsWith("== LoginActivity", Host.Screen());
            Assert.Empty(a.Tokens);
        }

        [Fact]
        public void LoginWithFacebookSignsInTheLinkedAccount()
        {
            OpenLogin();
            // The linked account already exists on the server and is found by its stored social
            // token, so its token count is taken first. One more token after the tap shows that
            // sign-in reached that account.
            var sam = BackendServer.State.Accounts.Single(x => x.FacebookToken == "fb-sam-0001");
            int tokens = sam.Tokens.Count;
            Device.FacebookProfile = new FacebookProfile("1000", "Sam", "Okafor", sam.Email, "fb-sam-0001");
            Host.Tap("btnRegFb");

            Assert.StartsWith("== VallaraFindActivity", Host.Screen());
            Assert.Equal(tokens + 1, sam.Tokens.Count);
        }

        [Fact]
        public void ResetPasswordMailsATemporaryPasswordThatSignsIn()
        {
            var a = OpenLogin();
            // Tapping reset with no email entered must raise a validation dialog, which is
            // dismissed before the real attempt.
            Host.Tap("tvResetPwd");
            Host.Tap("btnReset");
            Assert.Contains("Please check your input", Host.Screen());
            Host.Answer(true);

            Host.Type("teEmail", a.Email);
            Host.Tap("btnReset");
            Assert.Contains(a.Email, Text("tvResetCompleted"));
            // The newest mail in the shared outbox is the reset mail. Its body ends with the
            // temporary password, which the login below takes as the last space-separated word.
            var mail = BackendServer.State.Outbox.Last();
            Assert.Equal(a.Email, mail.To);

            Host.MenuItem("home");
            AppHost.Login(a.Email, mail.Body.Split(' ').Last());
            Assert.StartsWith("== VallaraFindActivity", Host.Screen());
        }

        [Fact]
        public void DetailShowsTheCarParkAndOpensHoursAndReportIssue()
        {
            AppHost.Launch();
            // The fixed device location is what makes item 0 of the station list the car park
            // whose name, address and price are asserted below.
            Device.SetLocation(-33.8651, 151.207);
            Host.Tap("stationList", 0);

            Assert.Equal(("Harbour Lane Car Park", "12 Harbour Lane, Sydney NSW 2000", "$11.00"), (Text("tvName"), Text("tvAddress"), Text("tvPrice")));
            Assert.Contains("EV Charging", Text("tvFeature"));
            Host.Tap("btnHours");
            Assert.NotNull(Host.Find("lstHours"));
            Host.Back();

            Host.Tap("btnReportIssue");
            // Report issue launches an external send-to intent. The last recorded intent carries
            // the subject and the car park name in its text.
            var mail = Host.ExternalIntents.Last();
            Assert.Equal(Intent.ActionSendto, mail.Action);
            Assert.Equal("ElbeZa - Site Issue", mail.GetStringExtra(Intent.ExtraSubject));
            Assert.Contains("Harbour Lane Car Park", mail.GetStringExtra(Intent.ExtraText));
        }

        [Fact]
        public void RatesListTheCarParkTariff()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8651, 151.207);
            Host.Tap("stationList", 0);
            Host.Tap("btnRate");

            var screen = Host.Screen();
            Assert.StartsWith("== VallaraRatesActivity", screen);
            Assert.Contains("tvRateHeaderTitle TextView \"Casual\"", screen);
            // The dump puts child views on their own indented lines, so this checks that the
            // duration label and its price sit on adjacent lines of the same row.
            Assert.Contains("tvDetail1 TextView \"Up to 4 hrs\"\n    tvDetail2 TextView \"$18.00\"", screen);
            Assert.Contains("tvRateFooterTitle TextView \"The 24 hrs rate repeats for longer stays.\"", screen);
            Host.Tap("btnReportIssue");
            Assert.Equal("ElbeZa - Rate Issue", Host.ExternalIntents.Last().GetStringExtra(Intent.ExtraSubject));
        }

        [Fact]
        public void TransactionsListWhatTheServerRecorded()
        {
            var a = SignedInAccount();
            Host.Tap("viewTransactions");
            Assert.Equal("No transactions yet.", Text("tvNoData"));
            Host.Back();

            // Adding directly to the server-side account bypasses the app. Reopening the screen
            // must fetch the record and drop the empty-state label, and an amount of 11 must
            // render as $11.00.
            a.Transactions.Add(new TransactionModel { Id = 1, Action = "Exit", Amount = 11, CarParkName = "Market Square Parking", CarParkLane = "Exit", TransactionTime = DateTime.Now });
            Host.Tap("viewTransactions");
            Assert.Null(Host.Find("tvNoData"));
            Assert.Equal(("Market Square Parking", "$11.00"), (Text("tvTitle"), Text("tvAccessoryInfo")));
            Assert.StartsWith("Exit on ", Text("tvSubTitle"));
        }

        [Fact]
        public void MonthlyCarParkChangesTheHomeCarPark()
        {
            var a = SignedInAccount();
            Assert.Equal("Harbour Lane Car Park", Text("tvHomeSpotName"));
            Host.Tap("viewMonthlySpot");
            // Index 1 is the second car park in the list. Picking it must update both the label
            // and the server record, setting home car park id 2.
            Host.Tap("listView", 1);

            Assert.Equal("Market Square Parking", Text("tvHomeSpotName"));
            Assert.Equal(2, a.HomeCarParkId);
        }

        [Fact]
        public void GuideWelcomesTheFirstStartAndShowsWhatsNewForAnotherVersion()
        {
            // Reusing one data directory keeps stored preferences between launches. The first
            // launch shows the welcome guide and the second goes straight to the find screen.
            var dir = NewDataDir();
            Launch(dir, keepGuide: true);
            Assert.StartsWith("== GuideActivity \"Welcome\"", Host.Screen());
            Launch(dir, keepGuide: true);
            Assert.StartsWith("== VallaraFindActivity", Host.Screen());
            // Storing an older value under the app version key makes the next launch see a version
            // change and show the what's new guide.
            Host.Run(() => VallaraApp.Instance.PreferenceStorage.SetStringValueForKey("0.9", GlobalConfig.KEY_APP_VERSION));
            Launch(dir, keepGuide: true);
            Assert.StartsWith("== GuideActivity \"What's New\"", Host.Screen());
        }

        [Fact]
        public void GuideStepsThroughItsPagesAndCloses()
        {
            AppHost.Launch();
            Host.MenuItem("nav_menu_About");
            Host.Tap("viewWhatsNew");

            // The first intro is read before any tap and two Next taps fill the other slots. Three
            // distinct texts show that each page differs, and the button then reads Done and
            // closes back to About.
            var intros = new[] { Text("tvIntro"), null, null };
            for (int i = 1; i < 3; i++)
            {
                Host.Tap("btnNext");
                intros[i] = Text("tvIntro");
            }
            Assert.Equal(3, intros.Distinct().Count());
            Assert.Equal("Done", Text("btnNext"));
            Host.Tap("btnNext");
            Assert.StartsWith("== VallaraMenuActivity \"About\"", Host.Screen());
        }
    }
}
