// Stand-in for android.graphics (Android.Graphics and Drawables): colours convert like Android's;
// canvases, paints, shaders and drawables only keep their settings and draw nothing.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int mArgb;

        public Color(int argb)
        {
            mArgb = argb;
        }

        public int ToArgb() => mArgb;

        public static implicit operator int(Color color) => color.mArgb;

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        // "#RRGGBB" or "#AARRGGBB", as Android accepts them; anything else throws.
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            {
                if (colorString.Length == 7)
                    value |= 0xFF000000;
                return new Color(unchecked((int)value));
            }
            throw new ArgumentException("Unknown color");
        }

        public override string ToString() => "#" + mArgb.ToString("X8");
    }

    public enum TypefaceStyle
    {
        Bold = 1
    }

    public sealed class Bitmap : Java.Lang.Object
    {
    }

    public sealed class Rect : Java.Lang.Object
    {
    }

    public sealed class RectF : Java.Lang.Object
    {
        public float Left, Right;

        /// <summary>
        /// The top and bottom arguments are dropped and only Left and Right are kept, unlike
        /// Android's RectF, which stores all four edges.
        /// </summary>
        public void Set(float left, float top, float right, float bottom)
        {
            Left = left;
            Right = right;
        }

        public float CenterX() => (Left + Right) / 2f;
    }

    public class Shader : Java.Lang.Object
    {
    }

    public class SweepGradient : Shader
    {
        /// <summary>
        /// The centre, colours and positions are all discarded, so this shader keeps none of its
        /// settings.
        /// </summary>
        public SweepGradient(float cx, float cy, int[] colors, float[] positions)
        {
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            Multiply = 13
        }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style
        {
            Stroke = 1
        }

        public enum Cap
        {
            Round = 1
        }

        public bool AntiAlias { get; set; }
        public Color Color { get; set; }
        public Cap StrokeCap { get; set; }
        public float StrokeWidth { get; set; }

        public void SetStyle(Style style)
        {
        }

        public Shader SetShader(Shader shader) => shader;
    }

    public class Canvas : Java.Lang.Object
    {
        public virtual void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public enum ShapeType
    {
        Rectangle = 0
    }

    public abstract class Drawable : Java.Lang.Object
    {
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
        }
    }

    public class GradientDrawable : Drawable
    {
        /// <summary>
        /// These GradientDrawable setters discard their arguments, so a drawable built with them
        /// keeps no colour, radius, shape or stroke.
        /// </summary>
        public void SetColor(int argb)
        {
        }

        public void SetCornerRadii(float[] radii)
        {
        }

        public void SetCornerRadius(float radius)
        {
        }

        public void SetShape(ShapeType shape)
        {
        }

        public void SetStroke(int width, Color color)
        {
        }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
    }
}
