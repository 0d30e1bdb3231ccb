// Stand-in for Android.Views.View and ViewGroup: a view tree without measuring or drawing (those are a renderer's job).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public interface IViewParent : Java.Lang.IJavaObject
    {
    }

    public partial class View : Java.Lang.Object
    {
        static int nextGeneratedId = 1;
        internal View.IOnClickListener ClickListener;
        internal View.IOnTouchListener TouchListener;
        ViewTreeObserver observer;

        public View(Context context)
        {
            Context = context;
        }

        /// <summary>Reads the common layout attributes: id, visibility, enabled, tag.</summary>
        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs is Host.LayoutAttributes a)
            {
                Id = a.GetIdAttribute("id") ?? -1;
                Visibility = a.Get("visibility") switch
                {
                    "gone" => ViewStates.Gone,
                    "invisible" => ViewStates.Invisible,
                    _ => ViewStates.Visible,
                };
                Enabled = a.Get("enabled") != "false";
                if (a.GetText("tag") is string tag)
                {
                    Tag = tag;
                }
            }
        }

        /// <summary>
        /// Both arguments are ignored, so a view built this way has a null Context.
        /// </summary>
        public View(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public Context Context { get; }

        public virtual int Id { get; set; } = -1;

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public virtual Java.Lang.Object Tag { get; set; }

        public bool Clickable { get; set; }

        public bool Selected { get; set; }

        public float Elevation { get; set; }

        public float ScaleX { get; set; } = 1;

        public float ScaleY { get; set; } = 1;

        public float TranslationY { get; set; }

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public ViewTreeObserver ViewTreeObserver => observer ??= new ViewTreeObserver();

        public IBinder WindowToken { get; } = new Binder();

        public View.IOnFocusChangeListener OnFocusChangeListener { get; set; }

        /// <summary>
        /// Adding a handler leaves Clickable unchanged; in Xamarin.Android the Click event installs
        /// a click listener, which makes the view clickable.
        /// </summary>
        public event EventHandler Click;

        public static int GenerateViewId() => nextGeneratedId++;

        public View FindViewById(int id) => id == -1 ? null : Find(v => v.Id == id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>This view or the first descendant in tree order that matches.</summary>
        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;

        public void SetOnClickListener(View.IOnClickListener l)
        {
            ClickListener = l;
            Clickable = true;
        }

        public void SetOnTouchListener(View.IOnTouchListener l) => TouchListener = l;

        public virtual bool PerformClick()
        {
            if (ClickListener == null && Click == null)
            {
                return false;
            }
            ClickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        internal bool HasClickHandler => ClickListener != null || Click != null;

        public bool HasOnClickListeners => HasClickHandler;

        /// <summary>
        /// Always reports success; Android returns false when the view cannot take focus, for
        /// example when it is not focusable or not visible.
        /// </summary>
        public bool RequestFocus()
        {
            Host.Host.SetFocus(this);
            return true;
        }

        public bool Post(Action action)
        {
            Host.Host.Post(action);
            return true;
        }

        public void PostInvalidate()
        {
        }

        public virtual void RequestLayout()
        {
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        /// <summary>The window is gone; the stand-in's windows go only when their activity is destroyed.</summary>
        internal virtual void DispatchDetachedFromWindow() => OnDetachedFromWindow();

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
        }

        public interface IOnClickListener : Java.Lang.IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener : Java.Lang.IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnFocusChangeListener : Java.Lang.IJavaObject
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public static class MeasureSpec
        {
            const int ModeMask = 3 << 30;

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        }
    }

    public enum MeasureSpecMode
    {
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public abstract partial class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => Children.Count;

        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.Parent = this;
            Children.Insert(index < 0 ? Children.Count : index, child);
        }

        public virtual void AddView(View child, ViewGroup.LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child);
        }

        /// <summary>
        /// Neither RemoveView nor RemoveAllViews calls DispatchDetachedFromWindow, so
        /// OnDetachedFromWindow never runs for a removed view; Android runs it when a view leaves
        /// an attached window.
        /// </summary>
        public virtual void RemoveView(View view)
        {
            if (Children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in Children)
            {
                child.Parent = null;
            }
            Children.Clear();
        }

        public virtual void BringChildToFront(View child)
        {
            if (Children.Remove(child))
            {
                Children.Add(child);
            }
        }

        /// <summary>Children first, then this view, as Android does.</summary>
        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in Children.ToList())
            {
                child.DispatchDetachedFromWindow();
            }
            base.DispatchDetachedFromWindow();
        }

        /// <summary>The views shown inside this one, in tree order (list views add their rows).</summary>
        internal virtual IEnumerable<View> ShownChildren => Children;

        internal override View Find(Func<View, bool> match)
        {
            if (match(this))
            {
                return this;
            }
            foreach (var child in ShownChildren.ToList())
            {
                if (child.Find(match) is View found)
                {
                    return found;
                }
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int TopMargin { get; set; }

            /// <summary>
            /// Only the top margin is kept; left, right and bottom are dropped, while Android
            /// stores all four.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom) => TopMargin = top;
        }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        /// <summary>The stand-in lays out once, right after the listener is added.</summary>
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => Host.Host.Post(listener.OnGlobalLayout);

        public interface IOnGlobalLayoutListener : Java.Lang.IJavaObject
        {
            void OnGlobalLayout();
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }
    }

    public abstract class Window : Java.Lang.Object
    {
        public abstract View DecorView { get; }

        /// <summary>
        /// Ignored here; Android applies the mode to how the window reacts to the soft keyboard.
        /// </summary>
        public virtual void SetSoftInputMode(SoftInput mode)
        {
        }
    }

    [Flags]
    public enum SoftInput
    {
        StateAlwaysHidden = 3,
        AdjustPan = 32,
    }

    public enum Keycode
    {
        Back = 4,
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        public MotionEventActions Action { get; }
    }

    /// <summary>The app implements its listener but never builds a detector.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener : Java.Lang.IJavaObject
        {
            bool OnDown(MotionEvent e);

            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);

            void OnLongPress(MotionEvent e);

            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);

            void OnShowPress(MotionEvent e);

            bool OnSingleTapUp(MotionEvent e);
        }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        public static int TapTimeout => 100;
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
    }
}
