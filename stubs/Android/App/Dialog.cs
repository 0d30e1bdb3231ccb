// Stand-in for Android.App dialogs and fragments: shown on top of the activity in the stand-in host's screen dump.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        bool created;
        string title;

        public Dialog(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The theme resource is ignored here, as in the Builder below; Android styles the dialog
        /// with it.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        public Context Context { get; }

        internal View ContentView { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void SetContentView(View view) => ContentView = view;

        public virtual void SetTitle(string title) => this.title = title;

        public virtual void Show()
        {
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            Host.Host.ShowWindow(this);
        }

        public virtual void Dismiss()
        {
            Host.Host.CloseWindow(this);
        }

        /// <summary>
        /// Cancel only dismisses; Android also calls the dialog's cancel listener.
        /// </summary>
        public virtual void Cancel() => Dismiss();

        internal virtual string Describe() => title ?? GetType().Name;
    }

    public class AlertDialog : Dialog
    {
        string message;
        (string Text, EventHandler<DialogClickEventArgs> Handler) positive;
        (string Text, EventHandler<DialogClickEventArgs> Handler) negative;

        AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>The host's answer: the positive (true) or negative (false) button; the dialog closes after its handler.</summary>
        internal void Answer(bool ok)
        {
            var button = ok ? positive : negative;
            button.Handler?.Invoke(this, new DialogClickEventArgs());
            Dismiss();
        }

        internal override string Describe() => base.Describe() + (message != null ? " " + Host.Host.Quote(message) : "")
            + (positive.Text != null ? " [" + positive.Text + "]" : "") + (negative.Text != null ? " [" + negative.Text + "]" : "");

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Builder SetTitle(string title)
            {
                dialog.SetTitle(title);
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.positive = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.negative = (text, handler);
                return this;
            }

            /// <summary>
            /// Returns the same dialog on every call, so later Set calls change a dialog already
            /// created; Android's create builds a new dialog each time.
            /// </summary>
            public AlertDialog Create() => dialog;
        }
    }

    /// <summary>The framework fragment; the app subclasses it but attaches none, so only its callbacks exist.</summary>
    public class Fragment : Java.Lang.Object
    {
        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    }
}
