// Stand-in for Android's org.json (Org.Json): a JSON object kept as name/value pairs in order.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Org.Json
{
    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string message) : base(message)
        {
        }
    }

    public class JSONObject : Java.Lang.Object
    {
        readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        readonly List<string> mNames = new List<string>();

        public JSONObject()
        {
        }

        public JSONObject Put(string name, string value) => Set(name, value);

        public JSONObject Put(string name, long value) => Set(name, value);

        /// <summary>
        /// NaN and infinite values are stored as given, unlike Android's org.json, which throws
        /// JSONException for them.
        /// </summary>
        public JSONObject Put(string name, double value) => Set(name, value);

        JSONObject Set(string name, object value)
        {
            if (name == null)
                throw new JSONException("Names must be non-null");
            if (!mValues.ContainsKey(name))
                mNames.Add(name);
            mValues[name] = value;
            return this;
        }

        public string GetString(string name)
        {
            if (!mValues.TryGetValue(name, out var value) || value == null)
                throw new JSONException("No value for " + name);
            return Text(value, false);
        }

        public long GetLong(string name) => (long)Number(name);

        public double GetDouble(string name) => Number(name);

        // Numbers, and strings that hold one, as Android coerces them.
        double Number(string name)
        {
            if (mValues.TryGetValue(name, out var value) && value != null
                && double.TryParse(Text(value, false), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                return number;
            throw new JSONException("JSONObject[" + name + "] is not a number");
        }

        static string Text(object value, bool quote)
        {
            switch (value)
            {
                case null:
                    return "null";
                case string s:
                    return quote ? Quote(s) : s;
                case double d:
                    return d == System.Math.Floor(d) && System.Math.Abs(d) < 1e15 ? ((long)d).ToString(CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture);
                default:
                    return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            foreach (var name in mNames)
            {
                if (sb.Length > 1)
                    sb.Append(',');
                sb.Append(Quote(name)).Append(':').Append(Text(mValues[name], true));
            }
            return sb.Append('}').ToString();
        }
    }
}
