// Stand-in for the Android support libraries v7 AppCompat, Design and ConstraintLayout: plain containers and the toolbar as action bar.
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : V4.App.FragmentActivity
    {
        /// <summary>The toolbar shows the activity's title, the up button and the options menu (which the host lists with the screen).</summary>
        public virtual void SetSupportActionBar(V7.Widget.Toolbar toolbar) => toolbar.Owner = this;
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        internal Android.App.Activity Owner;

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The title comes from android:title here; the support Toolbar reads its title from
            // the app namespace attribute instead.
            Title = (attrs as Host.LayoutAttributes)?.GetText("title");
        }

        public string Title { get; set; }

        public virtual void SetNavigationIcon(int resId) => NavigationIcon = Host.Host.ResourceName(resId);

        internal string NavigationIcon { get; private set; }

        internal override string Describe() => Host.Host.Quote(Owner?.Title ?? Title) + (NavigationIcon != null ? " [up]" : "");
    }
}

namespace Android.Support.Design.Widget
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Hint = (attrs as Host.LayoutAttributes)?.GetText("hint");
        }

        public virtual string Hint { get; set; }

        /// <summary>
        /// Does nothing here; the design library applies the given text appearance to the floating
        /// hint.
        /// </summary>
        public virtual void SetHintTextAppearance(int resId)
        {
        }

        internal override string Describe() => Hint == null ? null : "hint " + Host.Host.Quote(Hint);
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Support.Constraints
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The style attribute is ignored; only the layout attributes are read.
        /// </summary>
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }
    }

    /// <summary>Constraints position views; the stand-in does no layout, so applying them changes nothing.</summary>
    public class ConstraintSet : Java.Lang.Object
    {
        public const int ParentId = 0;
        public const int Left = 1;
        public const int Right = 2;
        public const int Top = 3;
        public const int Bottom = 4;
        public const int Start = 6;
        public const int End = 7;
        public const int ChainPacked = 2;
        public const int MatchConstraint = 0;

        public void Clone(ConstraintLayout constraintLayout)
        {
        }

        public void ApplyTo(ConstraintLayout constraintLayout)
        {
        }

        public void Connect(int startID, int startSide, int endID, int endSide)
        {
        }

        public void ConstrainWidth(int viewId, int width)
        {
        }

        public void ConstrainHeight(int viewId, int height)
        {
        }

        public void ConstrainPercentWidth(int viewId, float percent)
        {
        }

        public void ConstrainPercentHeight(int viewId, float percent)
        {
        }

        public void CreateHorizontalChain(int leftId, int leftSide, int rightId, int rightSide, int[] chainIds, float[] weights, int style)
        {
        }
    }
}
