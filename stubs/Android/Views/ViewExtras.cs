// Stand-in for the drawing side of Android.Views.View: backgrounds and animations are kept or run to their end; nothing is drawn.
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public partial class View
    {
        public Drawable Background { get; set; }

        public virtual void SetBackgroundColor(Color color) => Background = new Host.ColorFill();

        public virtual void SetBackgroundResource(int resid) => Background = new Host.ResourceDrawable(resid);

        public void StartAnimation(Animations.Animation animation) => animation.RunOn(this);

        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        /// <summary>What the host's screen dump says about this view beyond its id and type; null for nothing.</summary>
        internal virtual string Describe() => null;
    }
}

namespace Android.Host
{
    /// <summary>A plain colour background (SetBackgroundColor).</summary>
    sealed class ColorFill : Drawable
    {
    }

    /// <summary>A drawable resource of the app, known by name.</summary>
    sealed class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int id)
        {
            Name = Host.ResourceName(id);
        }

        public string Name { get; }
    }
}
