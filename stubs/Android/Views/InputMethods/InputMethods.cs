// Stand-in for Android.Views.InputMethods: there is no soft keyboard to show or hide.
namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Next = 5,
        Done = 6,
    }

    public sealed class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, int flags) => true;
    }
}
