/*
 * Checks the app object's core rules without a device: access-only status, the cached user status,
 * the Realm migration at start-up, and password scoring. Each test points the data folder variable
 * at a new temporary directory before building a TestApp, so no test sees another's Realm file or
 * user.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Realms;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Utilities;
using Xunit;

// VallaraApp.Instance and the data folder setting are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValmeRio.Tests
{
    public class CoreRulesTests
    {
        // VallaraApp is abstract; the platform subclass sets Instance, as VallaraAppDroid does.
        class TestApp : VallaraApp
        {
            /// <summary>
            /// Setting _instance here makes VallaraApp.Instance return this test app for the rest
            /// of the test.
            /// </summary>
            public TestApp() : base(Platform.Android)
            {
                _instance = this;
            }
        }

        static TestApp NewApp()
        {
            // A new GUID per call gives a folder such as valmerio- followed by 32 hex digits, so
            // every app starts empty.
            Environment.SetEnvironmentVariable("VALMERIO_DATA_DIR", Path.Combine(Path.GetTempPath(), "valmerio-" + Guid.NewGuid().ToString("N")));
            return new TestApp();
        }

        [Fact]
        public void AccessOnlyNeedsApprovedHomeCarPark()
        {
            var app = NewApp();
            app.CurUserStatus = new UserStatusModel { HomeCarParkId = 12, AccessType = "Approved" };
            Assert.True(app.IsAccessOnly());

            // Any access type other than approved fails, even with a home car park set.
            app.CurUserStatus.AccessType = "pending";
            Assert.False(app.IsAccessOnly());

            // -1 is no home car park for access, but HasHomeCarPark counts only null as none.
            app.CurUserStatus = new UserStatusModel { HomeCarParkId = -1, AccessType = "approved" };
            Assert.False(app.IsAccessOnly());
            Assert.True(app.HasHomeCarPark());
            app.CurUserStatus.HomeCarParkId = null;
            Assert.False(app.HasHomeCarPark());
        }

        [Fact]
        public async Task UserStatusIsCachedAndNeedsSignedInUser()
        {
            var app = NewApp();
            // With no signed-in user, the status is null.
            Assert.Null(await app.TryGetCurUserStatus());

            var status = new UserStatusModel { HasCard = true };
            app.CurUserStatus = status;
            // Once set, the same instance comes back from the cache rather than a fresh fetch.
            Assert.Same(status, await app.TryGetCurUserStatus());
            Assert.True(app.HasCard());
        }

        [Fact]
        public async Task StartUpMigratesHomeCarParkZeroToNull()
        {
            var app = NewApp();
            // Writes a user with home car park 0 into a Realm at schema version 3, the data
            // Initialize has to migrate.
            var old = Realm.GetInstance(new RealmConfiguration { SchemaVersion = 3 });
            old.Write(() => old.Add(new UserModel { UserId = 7, HomeCarParkId = 0, Activated = true }));

            // Initialize loads user 7 as the current user and turns the 0 home car park into null.
            await app.Initialize();

            Assert.Equal(7, app.CurrentUser.UserId);
            Assert.Null(app.CurrentUser.HomeCarParkId);
        }

        [Theory]
        [InlineData("abc12", PasswordScore.Blank)]
        [InlineData("Abcdef12", PasswordScore.Strong)]
        [InlineData("Abcdefgh12!x", PasswordScore.VeryStrong)]
        public void PasswordStrength(string password, PasswordScore expected)
        {
            // Three worked cases: abc12 is Blank, Abcdef12 is Strong, and Abcdefgh12!x is
            // VeryStrong.
            Assert.Equal(expected, PasswordValidator.CheckStrength(password));
        }
    }
}
