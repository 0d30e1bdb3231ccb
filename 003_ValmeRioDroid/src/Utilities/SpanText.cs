using Android.Text;

namespace ValmeRio.Droid.Utilities
{
    /// <summary>
    /// One span to apply to a SpannableString over the range Start to End.
    /// </summary>
    public class SpanText
    {
        public int Start { get; set; }
        public int End { get; set; }
        public Java.Lang.Object Span { get; set; }
        public SpanTypes TypeOfSpan { get; set; }
    }
}
