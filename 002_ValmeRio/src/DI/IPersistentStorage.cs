/*
 * Declares a typed key-value store with one setter and getter pair each for dates, doubles,
 * strings, ints, booleans and longs. A getter reads the value stored under the same key its setter
 * was given. Every setter takes the value before the key.
 */
using System;

namespace ValmeRio.DI
{
    public interface IPersistentStorage
    {
        void SetDateValueForKey(DateTime date, string key);
        DateTime GetDateValueForKey(string key);
        void SetDoubleValueForKey(double value, string key);
        double GetDoubleValueForKey(string key);
        void SetStringValueForKey(string value, string key);
        string GetStringValueForKey(string key);
        void SetIntValueForKey(int value, string key);
        int GetIntValueForKey(string key);
        void SetBooleanValueForKey(bool value, string key);
        bool GetBooleanValueForKey(string key);
        void SetLongValueForKey(long value, string key);
        long GetLongValueForKey(string key);
    }
}
