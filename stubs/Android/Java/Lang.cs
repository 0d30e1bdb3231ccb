// Stand-in for the Java.Lang binding of Xamarin.Android: plain .NET objects, no JVM behind them.
using System;

namespace Java.Lang
{
    /// <summary>
    /// Java objects here are plain .NET objects: Handle is always zero and Dispose releases
    /// nothing, unlike Xamarin.Android, where each one wraps a JNI reference.
    /// </summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public interface ICharSequence : IJavaObject
    {
    }

    public class Object : IJavaObject
    {
        public Object()
        {
        }

        public IntPtr Handle => IntPtr.Zero;

        public Class Class => Class.FromType(GetType());

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(bool value) => new Boolean(value);

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator int(Object value) => ((Integer)value).IntValue();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override string ToString() => value;
    }

    public sealed class Integer : Object
    {
        readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        public int IntValue() => value;

        public long LongValue() => value;

        public override string ToString() => value.ToString();

        public override bool Equals(object obj) => obj is Integer i && i.value == value;

        public override int GetHashCode() => value;
    }

    public sealed class Boolean : Object
    {
        readonly bool value;

        public Boolean(bool value)
        {
            this.value = value;
        }

        public static Class Type => Class.FromType(typeof(bool));

        public override string ToString() => value ? "true" : "false";

        public static implicit operator Boolean(bool value) => new Boolean(value);
    }

    public sealed class Class : Object
    {
        internal readonly System.Type Type;

        Class(System.Type type)
        {
            Type = type;
        }

        public static Class FromType(System.Type type) => new Class(type);

        /// <summary>
        /// Returns a new Method for any name and parameter types. Java throws NoSuchMethodException
        /// for a method that the class does not declare.
        /// </summary>
        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes) => new Reflect.Method();
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class SecurityException : RuntimeException
    {
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    /// <summary>A Java method looked up by name; the stand-in has none, so invoking it does nothing.</summary>
    public sealed class Method : Java.Lang.Object
    {
        public bool Accessible { get; set; }

        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args) => null;
    }
}
