using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Host;
using Android.Widget;
using ValmeRio.Server;

namespace ValmeRio.Tests
{
    /// <summary>
    /// Starts the app as the example does: the backend replacement in-process, a fresh data folder,
    /// the app launched in the Android stand-in.
    /// </summary>
    public static class AppHost
    {
        /// <summary>The welcome guide of a first start is closed with back, unless keepGuide.</summary>
        public static void Launch(string dataDir = null, bool keepGuide = false)
        {
            Environment.SetEnvironmentVariable("VALMERIO_API_URL", BackendServer.StartAsync().GetAwaiter().GetResult());
            Environment.SetEnvironmentVariable("VALMERIO_DATA_DIR", dataDir ?? NewDataDir());
            Host.Launch(typeof(ValmeRio.Droid.ElbeZaDroidApp).Assembly, AppContext.BaseDirectory);
            if (!keepGuide && Host.CurrentActivity is ValmeRio.Droid.Activities.GuideActivity)
                Host.Back();
        }

        /// <summary>The row of the list on the screen that shows this text.</summary>
        public static int Row(string text)
        {
            var screen = Host.Screen();
            return int.Parse(Regex.Matches(screen.Substring(0, screen.IndexOf(text)), @"#(\d+):").Last().Groups[1].Value);
        }

        public static string NewDataDir() => Path.Combine(Path.GetTempPath(), "valmerio-" + Guid.NewGuid().ToString("N"));

        /// <summary>A fresh confirmed account of its own (tests share the server), after setUp adjusted it.</summary>
        public static Account NewAccount(Action<Account> setUp = null)
        {
            var s = BackendServer.State;
            var a = new Account { Email = Guid.NewGuid().ToString("N") + "@valmerio.test", Password = "Secret12", FirstName = "Kim", LastName = "Lee", EmailConfirmed = true };
            lock (s)
            {
                a.UserId = s.NextId++;
                setUp?.Invoke(a);
                s.Accounts.Add(a);
            }
            return a;
        }

        /// <summary>The test card on file for that account (from NewAccount's setUp, under its lock).</summary>
        public static CardAccount NewCard(Account a) => new CardAccount { Id = BackendServer.State.NextId++, OwnerId = a.UserId, Number = "4111111111111111", ExpiryMonth = "12", ExpiryYear = "2031" };

        /// <summary>Opens the login screen from the home screen's menu and signs in.</summary>
        public static void SignIn(string email, string password)
        {
            Host.MenuItem("nav_menu_Account");
            Login(email, password);
        }

        /// <summary>Signs in on the login screen already open.</summary>
        public static void Login(string email, string password)
        {
            Host.Type("teEmail", email);
            Host.Type("tePwd", password);
            Host.Tap("btnLogin");
            // Signing in is three server calls in a row; on a cold start the host may see a quiet
            // moment between two of them, so it is given time to settle before the screen is read.
            System.Threading.Thread.Sleep(500);
            Host.Run(() => { });
        }

        public static string Text(string id) => (Host.Find(id) as TextView)?.Text;
    }
}
