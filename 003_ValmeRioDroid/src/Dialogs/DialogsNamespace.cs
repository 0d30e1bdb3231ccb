namespace ValmeRio.Droid.Dialogs
{
    /// <summary>
    /// Keeps the namespace that the card registration step imports; the app's dialogs live in
    /// ValmeRio.Droid.Fragments.
    /// </summary>
    static class DialogsNamespace
    {
    }
}
