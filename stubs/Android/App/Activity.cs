// Stand-in for Android.App.Activity: the lifecycle is driven by the stand-in host's activity stack.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        internal enum Life
        {
            New,
            Created,
            Started,
            Resumed,
            Paused,
            Stopped,
            Destroyed,
        }

        internal Life State;
        internal Activity Caller;
        internal bool NoHistory;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal readonly List<(int RequestCode, Result ResultCode, Intent Data)> PendingResults = new List<(int, Result, Intent)>();
        internal Menu OptionsMenu;
        readonly HostWindow window;
        string title;

        public Activity()
        {
            window = new HostWindow(this);
        }

        public Application Application => Host.Host.Application;

        public virtual Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public string Title
        {
            get => title ?? Content.Res.Resources.ResolveText(GetType().GetCustomAttribute<ActivityAttribute>()?.Label) ?? Host.Host.Manifest.Label;
            // Setting the title here only stores the text, while on Android it also changes the
            // title the window or action bar shows.
            set => title = value;
        }

        public virtual Window Window => window;

        public virtual MenuInflater MenuInflater => new MenuInflater();

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual ScreenOrientation RequestedOrientation { get; set; }

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public virtual void SetContentView(View view) => window.SetContent(view);

        public View FindViewById(int id) => window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                Host.Host.FinishActivity(this);
            }
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Host.Host.StartActivity(this, intent, requestCode);

        public void RunOnUiThread(Action action)
        {
            if (Host.Host.IsUiThread)
            {
                action();
            }
            else
            {
                Host.Host.Post(action);
            }
        }

        /// <summary>The stand-in grants every permission; the answer comes back on the UI thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Host.Host.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }

        void Each(Action<Application.IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in Host.Host.LifecycleCallbacks.ToList())
            {
                call(callback);
            }
        }

        internal void PerformCreate()
        {
            // The saved state passed to OnCreate is always null in this stub, unlike Android,
            // which passes the state saved before an activity is recreated.
            OnCreate(null);
            State = Life.Created;
            Each(c => c.OnActivityCreated(this, null));
        }

        internal void PerformStart()
        {
            OnStart();
            State = Life.Started;
            Each(c => c.OnActivityStarted(this));
        }

        internal void PerformResume()
        {
            foreach (var result in PendingResults.ToList())
            {
                PendingResults.Remove(result);
                OnActivityResult(result.RequestCode, result.ResultCode, result.Data);
            }
            OnResume();
            State = Life.Resumed;
            Each(c => c.OnActivityResumed(this));
            // The options menu is built only once, after the first resume, and kept. Android
            // builds it again after InvalidateOptionsMenu, but this stub has no call that rebuilds
            // it.
            if (OptionsMenu == null)
            {
                CreateOptionsMenu();
            }
        }

        internal void PerformPause()
        {
            OnPause();
            State = Life.Paused;
            Each(c => c.OnActivityPaused(this));
        }

        internal void PerformStop()
        {
            OnStop();
            State = Life.Stopped;
            Each(c => c.OnActivityStopped(this));
        }

        internal void PerformDestroy()
        {
            OnDestroy();
            State = Life.Destroyed;
            Host.Host.CloseWindowsOf(this);
            window.DecorView.DispatchDetachedFromWindow();
            Each(c => c.OnActivityDestroyed(this));
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void CreateOptionsMenu()
        {
            var menu = new Menu();
            OptionsMenu = OnCreateOptionsMenu(menu) ? menu : new Menu();
        }

        internal bool PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);

        sealed class HostWindow : Window
        {
            readonly Widget.FrameLayout decor;

            public HostWindow(Activity activity)
            {
                decor = new Widget.FrameLayout(activity);
            }

            public override View DecorView => decor;

            internal void SetContent(View view)
            {
                decor.RemoveAllViews();
                decor.AddView(view);
            }
        }
    }
}
