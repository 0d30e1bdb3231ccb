// Stand-in for Android.Widget's text, button, switch and image views: they keep their state for the host's screen dump.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        string text = "";
        ICharSequence formatted;
        Drawable[] compoundDrawables = new Drawable[4];
        int maxLength = int.MaxValue;

        public TextView(Context context) : base(context)
        {
        }

        /// <summary>Also reads android:text and android:hint.</summary>
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is Host.LayoutAttributes a)
            {
                text = a.GetText("text") ?? "";
                Hint = a.GetText("hint");
            }
        }

        public string Text
        {
            get => text;
            set
            {
                formatted = null;
                SetText(value ?? "");
            }
        }

        public ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.String(text);
            set
            {
                SetText(value?.ToString() ?? "");
                formatted = value;
            }
        }

        public virtual string Hint { get; set; }

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; }

        public InputTypes InputType { get; set; }

        public int CompoundDrawablePadding { get; set; }

        void SetText(string value)
        {
            var old = text;
            foreach (var watcher in watchers.ToList())
            {
                watcher.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, value.Length);
            }
            text = value;
            foreach (var watcher in watchers.ToList())
            {
                watcher.OnTextChanged(new Java.Lang.String(value), 0, old.Length, value.Length);
            }
            var editable = new SpannableStringBuilder(value);
            foreach (var watcher in watchers.ToList())
            {
                watcher.AfterTextChanged(editable);
            }
            TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>Typing by the host's user: the length filter applies as it does to a keyboard.</summary>
        internal void Type(string value) => Text = value.Length > maxLength ? value.Substring(0, maxLength) : value;

        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);

        /// <summary>The host has no keyboard action key, so the listener is never called.</summary>
        public void SetOnEditorActionListener(IOnEditorActionListener l)
        {
        }

        public void SetFilters(IInputFilter[] filters)
        {
            // Only length filters are read, and only Type applies their smallest maximum. Android
            // runs every filter whenever the text is set, including through Text.
            maxLength = filters.OfType<InputFilterLengthFilter>().Select(f => f.Max).DefaultIfEmpty(int.MaxValue).Min();
        }

        /// <summary>
        /// Text colour is ignored here, as are line spacing and single-line mode below. Android
        /// applies them when drawing.
        /// </summary>
        public virtual void SetTextColor(Color color)
        {
        }

        public void SetLineSpacing(float add, float mult)
        {
        }

        public void SetSingleLine(bool singleLine)
        {
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => compoundDrawables = new[] { left, top, right, bottom };

        public Drawable[] GetCompoundDrawables() => compoundDrawables.ToArray();

        internal override string Describe()
        {
            var parts = new List<string>();
            if (text != "")
            {
                parts.Add(Host.Host.Quote(text));
            }
            if (Hint != null)
            {
                parts.Add("hint " + Host.Host.Quote(Hint));
            }
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The cursor is not moved. Android also throws for an index outside the text, which this
        /// stub does not.
        /// </summary>
        public void SetSelection(int index)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        /// <summary>Also reads android:checked.</summary>
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            isChecked = (attrs as Host.LayoutAttributes)?.Get("checked") == "true";
        }

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>A click toggles the button first, as on Android.</summary>
        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            // This is always true here. Android returns whether a click listener handled the
            // click.
            return true;
        }

        internal override string Describe() => (base.Describe() + (Checked ? " [on]" : " [off]")).TrimStart();

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        /// <summary>Also reads android:src.</summary>
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Image = (attrs as Host.LayoutAttributes)?.Get("src");
        }

        /// <summary>The image shown, as "@drawable/name" when it is a resource.</summary>
        internal string Image { get; private set; }

        public virtual void SetImageResource(int resId) => Image = Host.Host.ResourceName(resId);

        public virtual void SetImageDrawable(Drawable drawable) => Image = (drawable as Host.ResourceDrawable)?.Name ?? drawable?.GetType().Name;

        internal override string Describe() => Image == null ? null : "image " + Image;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
