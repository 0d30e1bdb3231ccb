/*
 * Stores typed values by key in the app's private "ElbeZa" shared preferences. Each setter opens
 * an editor and commits that one value synchronously, and each getter gives a fixed default for a
 * missing key. Dates, doubles and longs are all stored as longs, so one key written through any of
 * these three can be read back through another as a long.
 */
using System;
using Android.Content;
using ValmeRio.DI;

namespace ValmeRio.Droid.Extensions
{
    /// <summary>
    /// IPersistentStorage over the app's "ElbeZa" shared preferences. A missing key reads as the
    /// type's zero: 0, false, null, or DateTime.MinValue for a date. Dates are kept as ticks and
    /// doubles as their 64-bit pattern, so both read back exactly.
    /// </summary>
    public class PersistentStorage : IPersistentStorage
    {
        private ISharedPreferences mPrefs;

        public PersistentStorage(Context context)
        {
            mPrefs = context.GetSharedPreferences("ElbeZa", FileCreationMode.Private);
        }

        public void SetDateValueForKey(DateTime date, string key)
        {
            // Ticks are never negative, and a missing key reads as 0 ticks, which is
            // DateTime.MinValue.
            mPrefs.Edit().PutLong(key, date.Ticks).Commit();
        }

        public DateTime GetDateValueForKey(string key)
        {
            return new DateTime(mPrefs.GetLong(key, 0));
        }

        public void SetDoubleValueForKey(double value, string key)
        {
            // Stores the raw 64-bit pattern of the double, so NaN and -0.0 come back unchanged; a
            // missing key reads as bits 0, which is 0.0.
            mPrefs.Edit().PutLong(key, BitConverter.DoubleToInt64Bits(value)).Commit();
        }

        public double GetDoubleValueForKey(string key)
        {
            return BitConverter.Int64BitsToDouble(mPrefs.GetLong(key, 0));
        }

        public void SetStringValueForKey(string value, string key)
        {
            // Commit writes before it returns; its true or false result is ignored here and in
            // every setter.
            mPrefs.Edit().PutString(key, value).Commit();
        }

        public string GetStringValueForKey(string key)
        {
            return mPrefs.GetString(key, null);
        }

        public void SetIntValueForKey(int value, string key)
        {
            mPrefs.Edit().PutInt(key, value).Commit();
        }

        public int GetIntValueForKey(string key)
        {
            return mPrefs.GetInt(key, 0);
        }

        public void SetBooleanValueForKey(bool value, string key)
        {
            mPrefs.Edit().PutBoolean(key, value).Commit();
        }

        public bool GetBooleanValueForKey(string key)
        {
            return mPrefs.GetBoolean(key, false);
        }

        public void SetLongValueForKey(long value, string key)
        {
            mPrefs.Edit().PutLong(key, value).Commit();
        }

        public long GetLongValueForKey(string key)
        {
            return mPrefs.GetLong(key, 0);
        }
    }
}
