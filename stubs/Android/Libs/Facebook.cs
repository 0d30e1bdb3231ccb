// Stand-in for the Facebook Android SDK binding (Xamarin.Facebook, .Login, .AppEvents): a plain
// sign-in service. A log-in answers with the profile the host was given (Device.FacebookProfile),
// or is cancelled when there is none; the Graph request returns that profile.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Org.Json;

namespace Xamarin.Facebook
{
    /// <summary>
    /// Requests ignore their inputs: the Graph path, its parameters and HTTP method, and the
    /// activity and read permissions given at log-in have no effect. An access token never expires.
    /// </summary>
    public class FacebookException : Java.Lang.RuntimeException
    {
    }

    public sealed class AccessToken : Java.Lang.Object
    {
        internal AccessToken(FacebookProfile profile)
        {
            Profile = profile;
        }

        internal FacebookProfile Profile { get; }

        public bool IsExpired => false;

        public string Token => Profile.Token ?? "fbtoken-" + Profile.Id;

        public string UserId => Profile.Id;
    }

    public sealed class HttpMethod : Java.Lang.Object
    {
        HttpMethod()
        {
        }

        public static HttpMethod Get { get; } = new HttpMethod();
    }

    public interface ICallbackManager : Java.Lang.IJavaObject
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();

        // The log-in answers its callback directly, so no activity result is left to route.
        sealed class CallbackManager : Java.Lang.Object, ICallbackManager
        {
            public bool OnActivityResult(int requestCode, int resultCode, Intent data) => false;
        }
    }

    public interface IFacebookCallback : Java.Lang.IJavaObject
    {
        void OnCancel();
        /// <summary>
        /// This stub never calls OnError, because a log-in either succeeds with the host's profile
        /// or is cancelled.
        /// </summary>
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public class GraphResponse : Java.Lang.Object
    {
        internal GraphResponse(JSONObject json)
        {
            JSONObject = json;
        }

        public JSONObject JSONObject { get; }
    }

    public class GraphRequestAsyncTask : Java.Lang.Object
    {
    }

    // Answers "/{user id}" with the fields of the token's profile, from the UI thread's queue.
    public class GraphRequest : Java.Lang.Object
    {
        public interface ICallback : Java.Lang.IJavaObject
        {
            void OnCompleted(GraphResponse response);
        }

        readonly AccessToken mToken;
        readonly ICallback mCallback;

        public GraphRequest(AccessToken accessToken, string graphPath, Bundle parameters, HttpMethod httpMethod, ICallback callback)
        {
            mToken = accessToken;
            mCallback = callback;
        }

        public GraphRequestAsyncTask ExecuteAsync()
        {
            var p = mToken.Profile;
            var json = new JSONObject()
                .Put("id", p.Id)
                .Put("name", (p.FirstName + " " + p.LastName).Trim())
                .Put("first_name", p.FirstName)
                .Put("last_name", p.LastName)
                .Put("email", p.Email);
            Device.Post(() => mCallback?.OnCompleted(new GraphResponse(json)));
            return new GraphRequestAsyncTask();
        }
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public class AppEventsLogger : Java.Lang.Object
    {
        public static void ActivateApp(Application application)
        {
        }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        internal LoginResult(AccessToken token)
        {
            AccessToken = token;
        }

        public AccessToken AccessToken { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        IFacebookCallback mCallback;

        public static LoginManager Instance { get; } = new LoginManager();

        public virtual void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            mCallback = callback;
        }

        public virtual void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
        {
            var callback = mCallback;
            var profile = Device.FacebookProfile;
            Device.Post(() =>
            {
                if (profile == null)
                    callback?.OnCancel();
                else
                    callback?.OnSuccess(new LoginResult(new AccessToken(profile)));
            });
        }
    }
}
