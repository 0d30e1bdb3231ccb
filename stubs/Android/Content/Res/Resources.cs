// Stand-in for Android.Content.Res: the app's resources read from its Resources folder by the stand-in host.
using System.Collections.Generic;
using System.Linq;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal Host.AppResources App => Host.Host.AppResources;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int id) => App.String(id);

        public Graphics.Color GetColor(int id) => App.Color(id);

        public string[] GetStringArray(int id) => App.Array(id).ToArray();

        public TypedArray ObtainTypedArray(int id) => new TypedArray(App.Array(id));

        /// <summary>Text as written in a layout or attribute: "@string/x" resolves, anything else stays.</summary>
        internal static string ResolveText(string raw) => raw == null ? null : Host.Host.AppResources?.Resolve(raw) ?? raw;

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public sealed class Theme : Java.Lang.Object
        {
            internal static readonly Theme Instance = new Theme();

            /// <summary>
            /// The defStyleAttr and defStyleRes arguments are ignored, so only values written on
            /// the view come through; Android also falls back to the theme and the default style.
            /// </summary>
            public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);
        }
    }

    /// <summary>Attribute values picked for a styleable (custom view attributes), or the items of an array resource.</summary>
    public class TypedArray : Java.Lang.Object
    {
        readonly List<string> values;

        internal TypedArray(IAttributeSet set, int[] attrs)
        {
            var a = set as Host.LayoutAttributes;
            values = attrs.Select(id => Host.Host.AppResources.Name(id) is string name ? a?.GetCustom(name) : null).ToList();
        }

        internal TypedArray(List<string> values)
        {
            this.values = values;
        }

        string Raw(int index) => index >= 0 && index < values.Count ? values[index] : null;

        public int Length() => values.Count;

        public string GetString(int index) => Resources.ResolveText(Raw(index));

        public int GetResourceId(int index, int defValue) => Host.Host.AppResources.IdOfReference(Raw(index)) ?? defValue;

        public Graphics.Color GetColor(int index, int defValue) => Raw(index) is string v ? Host.Host.AppResources.Color(v) : new Graphics.Color(defValue);

        public Graphics.Drawables.Drawable GetDrawable(int index) => Host.Host.AppResources.IdOfReference(Raw(index)) is int id ? new Host.ResourceDrawable(id) : null;

        /// <summary>
        /// Does nothing here; on Android a recycled TypedArray must not be used again.
        /// </summary>
        public void Recycle()
        {
        }
    }
}
