// Stand-in for java.util (Java.Util): Calendar and Locale, backed by the .NET clock and culture.
using System;
using System.Globalization;

namespace Java.Util
{
    public enum CalendarField
    {
        Hour = 10
    }

    public abstract class Calendar : Java.Lang.Object
    {
        public static Calendar Instance => new GregorianCalendar { TimeInMillis = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };

        public long TimeInMillis { get; set; }

        public virtual void Add(CalendarField field, int amount)
        {
            if (field == CalendarField.Hour)
                TimeInMillis += amount * 3600000L;
        }
    }

    public class GregorianCalendar : Calendar
    {
    }

    public sealed class Locale : Java.Lang.Object
    {
        Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        public string Language { get; }

        public string Country { get; }

        // The device locale; a culture without a region (as on a bare server) reads as en_US.
        public static Locale Default
        {
            get
            {
                var culture = CultureInfo.CurrentCulture;
                if (culture.IsNeutralCulture || string.IsNullOrEmpty(culture.Name))
                    return new Locale("en", "US");
                return new Locale(culture.TwoLetterISOLanguageName, new RegionInfo(culture.Name).TwoLetterISORegionName);
            }
        }
    }
}
