// Stand-in for Android.Runtime (Xamarin.Android interop helpers): no JNI, casts are plain .NET casts.
using System;
using Java.Lang;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject => (TResult)instance;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>The designer's ids are final already; nothing to update.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
