/*
 * Drives sign-up, user details, vehicles and billing through Host as a user would, then checks the
 * Account that BackendServer.State holds. Every test works on its own address from NewEmail or its
 * own account from SignIn, because all tests share one server; the seeded demo account only serves
 * to provoke the already-registered refusal. Sign-up runs in a fixed order: the e-mail step, then
 * the detail step, after which the account exists, then ConfirmMail following the mailed link, and
 * only then the card step. Dialogs the app raises are closed with Host.Answer before the next
 * input.
 */
using System;
using System.Linq;
using Android.Host;
using ValmeRio.Server;
using Xunit;

namespace ValmeRio.Tests
{
    /// <summary>Register, user details, vehicles and billing, driven as a user does.</summary>
    public class AccountScreensTests
    {
        /// <summary>
        /// Eight hex digits of a new Guid make each address unique, such as u3f9a12bc at the test
        /// domain, so a registration does not collide with an existing account.
        /// </summary>
        static string NewEmail() => "u" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@valmerio.test";

        /// <summary>
        /// Gives null when the server holds no account with that address, which the refusal tests
        /// assert.
        /// </summary>
        static Account AccountOf(string email) => BackendServer.State.Accounts.FirstOrDefault(a => a.Email == email);

        static void TypeAll(params string[] idTexts)
        {
            // Arguments come in pairs of id and text; an odd count makes the last idTexts[i + 1]
            // read past the end and throw IndexOutOfRangeException.
            for (int i = 0; i < idTexts.Length; i += 2)
            {
                Host.Type(idTexts[i], idTexts[i + 1]);
            }
        }

        /// <summary>From the home screen's access view to the register screen, through the e-mail step.</summary>
        static void RegisterEmail(string email, string pwd = "Secret12")
        {
            AppHost.Launch();
            Host.Tap("btnAccess");
            // The same btnReg id first opens the register screen from the access view, then
            // submits the e-mail step.
            Host.Tap("btnReg");
            TypeAll("teEmail", email, "tePwd", pwd);
            Host.Tap("btnReg");
        }

        static void ConfirmMail()
        {
            // The link is the last word starting with http, split on spaces and newlines, in the
            // newest mail of the server's Outbox; Last throws InvalidOperationException when the
            // Outbox is empty or that mail holds no link.
            var link = BackendServer.State.Outbox.Last().Body.Split(' ', '\n').Last(s => s.StartsWith("http"));
            // Wait blocks until the GET ends; GetStringAsync throws on a non-success status, so a
            // link the server rejects fails the test here.
            new System.Net.Http.HttpClient().GetStringAsync(link).Wait();
        }

        static void RegisterToCard(string email)
        {
            RegisterEmail(email);
            TypeAll("teFirstName", "Nina", "teLastName", "Park", "tePhone", "0412345678");
            Host.Tap("btnNext");
            // The first Next submits the details; the mail is confirmed before the second Next,
            // which would otherwise stop on the not-verified notice seen in
            // RegisterCreatesTheAccountSavesTheUserAndOpensHome.
            ConfirmMail();
            Host.Tap("btnNext");
        }

        static void AddCard(string number)
        {
            // The four-digit expiry 1230 is accepted, while 12 alone is refused in
            // RegisterCardStepRechecksTheExpiryAndAddsTheCardOnce.
            TypeAll("teHolderName", "Nina Park", "teCardNum", number, "teExpiry", "1230", "teCVV", "123");
            Host.Tap("btnNext");
        }

        static void AssertScreen(string text) => Assert.Contains(text, Host.Screen());

        /// <summary>A fresh account of its own (tests share the server), signed in on the login screen.</summary>
        static Account SignIn(bool confirmed = true)
        {
            AppHost.Launch();
            // Each account gets fixed names and mobile; the confirmed flag decides whether billing
            // first asks for verification.
            var a = AppHost.NewAccount(x => (x.FirstName, x.LastName, x.Phone, x.EmailConfirmed) = ("Ada", "Lane", "0411111111", confirmed));
            AppHost.SignIn(a.Email, a.Password);
            // Ends on My Account, whose detail, vehicle and payment rows the tests tap next.
            Host.MenuItem("nav_menu_Account");
            return a;
        }

        [Fact]
        public void RegisterCreatesTheAccountSavesTheUserAndOpensHome()
        {
            var email = NewEmail();
            RegisterEmail(email);
            TypeAll("teFirstName", "Nina", "teLastName", "Park", "tePhone", "0412345678");
            Host.Tap("btnNext");
            // Without a confirmed mail, the second Next stops on the not-verified notice.
            Host.Tap("btnNext");
            AssertScreen("not been verified");
            // Resend announces a new link to this address; the dialog is closed before the mail is
            // confirmed.
            Host.Tap("tvResend");
            AssertScreen("A verification link has been sent to " + email);
            Host.Answer(true);
            ConfirmMail();
            Host.Tap("btnNext");
            // This number passes the card check that the number in
            // RegisterCardStepRejectsAnInvalidCard fails.
            AddCard("4242424242424242");
            AssertScreen("Thanks Nina");
            Host.Tap("btnNext");

            Assert.StartsWith("== VallaraFindActivity", Host.Screen());
            Host.Back();
            Assert.Null(Host.CurrentActivity);   // the one home screen
            var a = AccountOf(email);
            Assert.Equal(("Nina", "Park", "0412345678", "Secret12"), (a.FirstName, a.LastName, a.Phone, a.Password));
            Assert.True(a.EmailConfirmed);
            Assert.EndsWith("4242", a.Card.Number);
            // The user is saved: a new start of the app is signed in.
            Host.Launch(typeof(ValmeRio.Droid.ElbeZaDroidApp).Assembly, AppContext.BaseDirectory);
            Host.MenuItem("nav_menu_Account");
            AssertScreen("== VallaraMenuActivity \"My Account\"");
        }

        static void RegisterWithFacebook(string email, string phone)
        {
            AppHost.Launch();
            // The profile id is fb followed by the address, and the account ends up with fbtoken-
            // followed by that id as its FacebookToken, as checked below.
            Device.FacebookProfile = new FacebookProfile("fb" + email, "Fay", "Book", email);
            Host.Tap("btnAccess");
            Host.Tap("btnReg");
            Host.Tap("btnRegFb");
            Host.Type("tePhone", phone);
            Host.Tap("btnReg");
        }

        [Fact]
        public void RegisterWithFacebookNeedsOnlyTheMobile()
        {
            var email = NewEmail();
            // A four-digit mobile is refused by the phone check; after that dialog, the full
            // ten-digit number completes registration.
            RegisterWithFacebook(email, "0412");
            AssertScreen("Please check your phone number");
            Host.Answer(true);
            Host.Type("tePhone", "0412345678");
            Host.Tap("btnReg");

            Assert.StartsWith("== VallaraFindActivity", Host.Screen());
            var a = AccountOf(email);
            Assert.Equal(("Fay", "Book", "0412345678", "fbtoken-fb" + email), (a.FirstName, a.LastName, a.Phone, a.FacebookToken));
        }

        [Fact]
        public void RegisterWithFacebookRejectsATakenEmail()
        {
            // Registering the seeded demo address through Facebook is refused and leaves the
            // existing account without a Facebook token.
            RegisterWithFacebook("demo@valmerio.test", "0412345678");
            AssertScreen("This email address is already registered.");
            Assert.Null(AccountOf("demo@valmerio.test").FacebookToken);
        }

        [Theory]
        [InlineData("", "Secret12", "Please input your email address.")]
        [InlineData("bad@x", "Secret12", "Invalid email address")]
        [InlineData("demo@valmerio.test", "Secret12", "This email address is already registered.")]
        [InlineData("ok@valmerio.test", "", "Please input your password")]
        [InlineData("ok@valmerio.test", "abc", "Password is at least 6 characters.")]
        public void RegisterEmailStepRejects(string email, string pwd, string message)
        {
            // Every refused input shows its own message plus the general prompt, and the detail
            // form never appears; abc, for instance, is refused as shorter than six characters.
            RegisterEmail(email, pwd);
            AssertScreen(message);
            AssertScreen("Please check your input");
            Assert.Null(Host.Find("teFirstName"));
        }

        [Fact]
        public void RegisterEmailStepWaitsForTheEmailCheck()
        {
            // The e-mail field still has the focus when register is tapped, so its check starts there.
            AppHost.Launch();
            Host.Tap("btnAccess");
            Host.Tap("btnReg");
            // The e-mail field ends up holding the taken demo address, so the step must refuse;
            // once that dialog is closed, a fresh address reaches the detail form.
            TypeAll("teEmail", NewEmail(), "tePwd", "Secret12", "teEmail", "demo@valmerio.test");
            Host.Tap("btnReg");
            AssertScreen("This email address is already registered.");
            Host.Answer(true);
            Host.Type("teEmail", NewEmail());
            Host.Tap("btnReg");
            Assert.NotNull(Host.Find("teFirstName"));
        }

        [Fact]
        public void RegisterDetailStepRejectsAnInvalidMobile()
        {
            var email = NewEmail();
            RegisterEmail(email);
            // A five-digit mobile is refused, and afterwards no account exists, so a refused
            // detail step leaves nothing on the server.
            TypeAll("teFirstName", "Nina", "teLastName", "Park", "tePhone", "12345");
            Host.Tap("btnNext");
            AssertScreen("Please check your phone number");
            Assert.Null(AccountOf(email));
        }

        [Fact]
        public void RegisterCardStepRejectsAnInvalidCard()
        {
            var email = NewEmail();
            RegisterToCard(email);
            // The account exists by this point, but the refused number gives it no card.
            AddCard("1234567812345678");
            AssertScreen("Please check your card number");
            Assert.Null(AccountOf(email).Card);
        }

        [Fact]
        public void RegisterCardStepRechecksTheExpiryAndAddsTheCardOnce()
        {
            var email = NewEmail();
            RegisterToCard(email);
            // The expiry is first completed as 1230 and then retyped as 12, so the check must use
            // the value present when Next is tapped.
            TypeAll("teHolderName", "Nina Park", "teCardNum", "4242424242424242", "teExpiry", "1230", "teCVV", "123", "teExpiry", "12");
            Host.Tap("btnNext");
            AssertScreen("Please check expiry date");
            Host.Answer(true);
            Host.Type("teExpiry", "1230");
            // Both taps run inside one Host.Run, so the second lands while the first card is still
            // being registered; Assert.Single then requires exactly one card account for this
            // user.
            Host.Run(() => { Host.Tap("btnNext"); Host.Tap("btnNext"); });   // a second tap while the card is registered
            Assert.Single(BackendServer.State.CardAccounts, c => c.OwnerId == AccountOf(email).UserId);
        }

        [Fact]
        public void UserDetailsEditNamesMobileAndPassword()
        {
            var a = SignIn();
            Host.Tap("viewUserDetail");
            // Each row opens an editor for its single field; every update ends with a success
            // dialog, which is closed before the next row.
            foreach (var (row, text) in new[] { ("layoutFirstName", "Adele"), ("layoutLastName", "Long"), ("layoutMobile", "0498765432") })
            {
                Host.Tap(row);
                Host.Type("editorLayout", text);
                Host.Tap("btnUpdate");
                AssertScreen("Update Successfully");
                Host.Answer(true);
            }
            Host.Tap("layoutPwd");
            // The password editor has three fields sharing one id, addressed here as #0, #1 and #2
            // for the current, new and repeated password.
            TypeAll("editorLayout#0", "Secret12", "editorLayout#1", "NewPass9", "editorLayout#2", "NewPass9");
            Host.Tap("btnUpdate");

            AssertScreen("Updated Successfully");
            // The detail screen shows the new values, and the server account holds all four
            // changes.
            AssertScreen("tvLastName TextView \"Long\"");
            AssertScreen("tvMobile TextView \"0498765432\"");
            Assert.Equal(("Adele", "Long", "0498765432", "NewPass9"), (a.FirstName, a.LastName, a.Phone, a.Password));
        }

        [Theory]
        [InlineData("layoutFirstName", "", "First Name is mandatory")]
        [InlineData("layoutMobile", "123", "Please check your phone number")]
        public void UserDetailsRejectAnInvalidField(string row, string text, string message)
        {
            var a = SignIn();
            Host.Tap("viewUserDetail");
            Host.Tap(row);
            Host.Type("editorLayout", text);
            Host.Tap("btnUpdate");
            AssertScreen(message);
            // The refused edit changes nothing on the server: first name and mobile keep SignIn's
            // values.
            Assert.Equal(("Ada", "0411111111"), (a.FirstName, a.Phone));
        }

        [Theory]
        [InlineData("Secret12", "abc", "abc", "Password is at least 6 characters.")]
        [InlineData("Secret12", "NewPass9", "NewPass8", "Password does not match")]
        [InlineData("Wrong123", "NewPass9", "NewPass9", "Updated Unsuccesfully")]
        [InlineData("Secret12", "NewPass9", "NewPass9", "Password does not match", "NewPass7")]
        public void ChangePasswordRejects(string current, string pwd, string again, string message, string pwdAfter = null)
        {
            // The rows cover a too-short password, a mismatched repeat, a wrong current password,
            // and a new password edited after it was repeated; in every case the stored password
            // stays unchanged.
            var a = SignIn();
            Host.Tap("viewUserDetail");
            Host.Tap("layoutPwd");
            TypeAll("editorLayout#0", current, "editorLayout#1", pwd, "editorLayout#2", again);
            if (pwdAfter != null)
                Host.Type("editorLayout#1", pwdAfter);   // changed after it was confirmed
            Host.Tap("btnUpdate");
            AssertScreen(message);
            Assert.Equal("Secret12", a.Password);
        }

        static void AddVehicle(string desc, string plate, int state, int type, bool isDefault)
        {
            // The state and type arguments are positions in the dropdown option lists, not ids.
            Host.Tap("btnAdd");
            TypeAll("editDesc", desc, "editPlate", plate);
            Host.Tap("btnStateDrop");
            Host.Tap("options", state);
            Host.Tap("btnVehicleTypeDrop");
            Host.Tap("options", type);
            Host.Check("switchDefault", isDefault);
            Host.Tap("btnConfirm");
        }

        [Fact]
        public void VehiclesAddEditSetDefaultAndDelete()
        {
            var a = SignIn();
            Host.Tap("viewVehicle");
            AssertScreen("Please add your vehicle.");
            AddVehicle("Red hatch", "RED1", 1, 0, true);
            AddVehicle("Van", "VAN2", 2, 2, false);
            AssertScreen("tvVehicleDesc TextView \"Van\\nVAN2\"");
            // Ids come out one above the positions picked: RED1, with state 1 and type 0, gets
            // StateId 2 and VehicleTypeId 1; VAN2, with 2 and 2, gets 3 and 3.
            Assert.Equal(new[] { ("RED1", 2, 1, true), ("VAN2", 3, 3, false) },
                a.Vehicles.Select(v => (v.LicensePlate, v.StateId, v.VehicleTypeId, v.IsActive)));

            // btnPencil 1 edits the second vehicle; making it the default turns IsActive off on
            // the first, so only one vehicle is the default.
            Host.Tap("btnPencil", 1);
            Host.Type("editDesc", "Work van");
            Host.Check("switchDefault", true);
            Host.Tap("btnConfirm");
            AssertScreen("Work van\\nVAN2");
            Assert.Equal(new[] { ("Red hatch", false), ("Work van", true) }, a.Vehicles.Select(v => (v.Desc, v.IsActive)));

            // Deleting the first vehicle needs a confirming answer before it leaves both the
            // screen and the server.
            Host.Tap("btnPencil", 0);
            Host.Tap("btnDelete");
            Host.Answer(true);
            Assert.DoesNotContain("RED1", Host.Screen());
            Assert.Equal("VAN2", a.Vehicles.Single().LicensePlate);
        }

        [Fact]
        public void VehicleNeedsDescriptionPlateAndState()
        {
            var a = SignIn();
            Host.Tap("viewVehicle");
            Host.Tap("btnAdd");
            Host.Tap("btnConfirm");
            // All three missing fields are reported together in one message, and nothing reaches
            // the server.
            AssertScreen("▶ Vehicle description is mandatory\n  ▶ Vehicle licence plate is mandatory\n  ▶ Please indicate your vehicle registered state.");
            Assert.Empty(a.Vehicles);
        }

        [Fact]
        public void PaySelectorHearsVehicleAndCardChanges()
        {
            SignIn();
            // Back leaves My Account for the home screen, where paying starts from the nearby zone
            // list.
            Host.Back();
            Device.SetLocation(-33.8688, 151.2093);
            Host.Tap("btnPay");
            Host.Tap("btnNearby");
            Host.Tap("zoneList", 0);
            // The vehicle and card are added from the pay screen's manage buttons; after Back, the
            // selector must already list the new vehicle and show the card masked to its last four
            // digits.
            Host.Tap("btnMgrVehicle");
            AddVehicle("Ute", "UTE7", 0, 0, false);
            Host.Back();
            Host.Tap("btnVehicleDrop");
            AssertScreen("\"Ute\\nUTE7\"");
            Host.Tap("btnMgrPayment");
            AddCard("5555555555554444");
            Host.Back();
            AssertScreen("tvPaymentDesc TextView \"XXXX-XXXX-XXXX-4444");
        }

        [Fact]
        public void BillingAddsShowsAndRemovesTheCard()
        {
            var a = SignIn();
            Host.Tap("viewPayment");
            // An invalid number is refused first; once that dialog is closed, a valid number is
            // stored on the account and shown masked.
            AddCard("1234567812345678");
            AssertScreen("Please check your card number");
            Host.Answer(true);
            AddCard("5555555555554444");
            AssertScreen("tvCardNumber TextView \"XXXX-XXXX-XXXX-4444\"");
            Assert.EndsWith("4444", a.Card.Number);

            // Removing the card brings back the card entry field and clears the card on the
            // server.
            Host.Tap("btnRemove");
            AssertScreen("teCardNum");
            Assert.Null(a.Card);
        }

        [Fact]
        public void BillingAsksUnconfirmedUsersToVerifyFirst()
        {
            // An unconfirmed account sees the verification prompt instead of the card form until
            // the resent link has been followed.
            var a = SignIn(confirmed: false);
            Host.Tap("viewPayment");
            AssertScreen("Your account needs\\nto be verified!");
            Host.Tap("btnNext");
            Host.Tap("tvResend");
            Host.Answer(true);
            ConfirmMail();
            Host.Tap("btnNext");
            AssertScreen("teCardNum");
            Assert.True(a.EmailConfirmed);
        }
    }
}
