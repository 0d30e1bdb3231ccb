// Stand-in for android.text (Android.Text, Android.Text.Style): styled text keeps its plain string
// and checks its span ranges; Html.FromHtml turns markup into plain text.
using System.Net;
using System.Text.RegularExpressions;
using Java.Lang;

namespace Android.Text
{
    public enum SpanTypes
    {
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0
    }

    [System.Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        TextVariationEmailAddress = 32,
        TextVariationPersonName = 96,
        TextVariationPassword = 128,
        TextFlagNoSuggestions = 524288
    }

    public interface ISpanned : ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
    }

    public interface IEditable : ICharSequence
    {
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : System.EventArgs
    {
        public TextChangedEventArgs(System.Collections.Generic.IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public System.Collections.Generic.IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public interface IInputFilter : IJavaObject
    {
    }

    // EditText keeps at most Max characters.
    public class InputFilterLengthFilter : Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }
    }

    public class SpannableString : Object, ISpannable
    {
        readonly string mText;

        public SpannableString(string source)
        {
            mText = source ?? "";
        }

        /// <summary>
        /// The range is checked but the span is not kept. Bad ranges throw
        /// System.IndexOutOfRangeException rather than Java's IndexOutOfBoundsException.
        /// </summary>
        public void SetSpan(Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > mText.Length || start > end)
                throw new System.IndexOutOfRangeException($"setSpan ({start} ... {end}) ends beyond length {mText.Length}");
        }

        public override string ToString() => mText;
    }

    // The text of an editor, as text watchers get it.
    public class SpannableStringBuilder : SpannableString, IEditable
    {
        /// <summary>
        /// The text stays as given: unlike Android's builder, this one has no methods to append,
        /// insert or replace.
        /// </summary>
        public SpannableStringBuilder(string text) : base(text)
        {
        }
    }

    public class Html : Object
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => new SpannableString(PlainText(source));

        internal static string PlainText(string html)
        {
            string text = Regex.Replace(html ?? "", @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h\d|li|tr|title)>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            text = Regex.Replace(WebUtility.HtmlDecode(text), @" *\n[ \n]*", "\n");
            return text.Trim();
        }
    }
}

namespace Android.Text.Format
{
    // Only imported by the app; no type from it is used.
    internal static class DateUtils
    {
    }
}

namespace Android.Text.Style
{
    public class CharacterStyle : Object
    {
    }

    public class AbsoluteSizeSpan : Object
    {
        /// <summary>
        /// The span classes below discard their arguments, so size, colour and style are not
        /// recorded.
        /// </summary>
        public AbsoluteSizeSpan(int size, bool dip)
        {
        }
    }

    public class ForegroundColorSpan : Object
    {
        public ForegroundColorSpan(Android.Graphics.Color color)
        {
        }
    }

    public class StyleSpan : Object
    {
        public StyleSpan(Android.Graphics.TypefaceStyle style)
        {
        }
    }

    public class UnderlineSpan : Object
    {
        public UnderlineSpan()
        {
        }
    }
}
