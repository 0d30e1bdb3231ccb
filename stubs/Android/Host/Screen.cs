// Part of the Android stand-in: what the host shows (the screen dump) and the user's commands on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    /// <summary>A plain dialog shown by the host for other parts of the stand-in (the UserDialogs replacement).</summary>
    public sealed class HostDialog
    {
        public string Title { get; set; }

        public string Message { get; set; }

        /// <summary>Null for no OK button.</summary>
        public string OkText { get; set; }

        /// <summary>Null for no Cancel button.</summary>
        public string CancelText { get; set; }

        /// <summary>A loading overlay: Answer and Back pass it by; it goes away through CloseDialog.</summary>
        public bool IsLoading { get; set; }

        /// <summary>Called on the UI thread after Answer(ok) (or Back, with false) has closed the dialog.</summary>
        public Action<bool> Answered { get; set; }
    }

    /// <summary>A command that does not fit the screen (no such view, no dialog to answer); thrown to the caller as it is.</summary>
    sealed class CommandException : ArgumentException
    {
        public CommandException(string message) : base(message)
        {
        }
    }

    public static partial class Host
    {
        /// <summary>Dialogs on top of the current activity, bottom first: HostDialog, Android.App.Dialog or a dialog fragment.</summary>
        static readonly List<object> dialogs = new List<object>();
        static int externalShown;

        /// <summary>More sections for the screen dump, added by other parts of the stand-in (device state, say).</summary>
        public static readonly List<Func<string>> ExtraScreenSections = new List<Func<string>>();

        static void ResetScreen()
        {
            lock (dialogs)
            {
                dialogs.Clear();
            }
            externalShown = 0;
        }

        public static void ShowDialog(HostDialog dialog) => ShowWindow(dialog);

        public static void CloseDialog(HostDialog dialog) => CloseWindow(dialog);

        internal static void ShowWindow(object dialog)
        {
            lock (dialogs)
            {
                dialogs.Remove(dialog);
                dialogs.Add(dialog);
            }
        }

        internal static void CloseWindow(object dialog)
        {
            lock (dialogs)
            {
                dialogs.Remove(dialog);
            }
        }

        internal static string Quote(string text) => "\"" + (text ?? "").Replace("\n", "\\n") + "\"";

        /// <summary>"@kind/name" for an app resource id.</summary>
        internal static string ResourceName(int id) => AppResources.Name(id) is string name ? "@" + AppResources.Kind(id) + "/" + name : "#0x" + id.ToString("x");

        static string IdName(int id) => id switch
        {
            -1 => null,
            Resource.Id.Home => "home",
            Resource.Id.Text1 => "text1",
            _ => AppResources.Kind(id) == "id" ? AppResources.Name(id) : null,
        };

        static int IdOf(string idName) => idName switch
        {
            "home" => Resource.Id.Home,
            "text1" => Resource.Id.Text1,
            _ => AppResources.Id("id", idName) ?? throw new CommandException("No id named " + idName + " in the app's Resource.Id"),
        };

        static T OnUi<T>(Func<T> get)
        {
            var result = default(T);
            Run(() => result = get());
            return result;
        }

        /// <summary>The activity a dialog belongs to (it shows only over that one), or null for the host's own dialogs.</summary>
        static Activity OwnerOf(object dialog) => dialog switch
        {
            Dialog d => d.Context as Activity,
            Support.V4.App.DialogFragment f => f.Host,
            _ => null,
        };

        /// <summary>The dialogs shown over the current activity, bottom first.</summary>
        static List<object> ShownDialogs()
        {
            var current = CurrentActivity;
            lock (dialogs)
            {
                return dialogs.Where(d => OwnerOf(d) is not Activity owner || owner == current).ToList();
            }
        }

        /// <summary>A destroyed activity's dialogs go with it.</summary>
        internal static void CloseWindowsOf(Activity activity)
        {
            lock (dialogs)
            {
                dialogs.RemoveAll(d => OwnerOf(d) == activity);
            }
        }

        static object TopDialog(bool skipLoading) => ShownDialogs().LastOrDefault(d => !(skipLoading && d is HostDialog h && h.IsLoading));

        /// <summary>The root view of the top window: a dialog with views, else the current activity.</summary>
        static View TopRoot()
        {
            foreach (var dialog in Enumerable.Reverse(ShownDialogs()))
            {
                switch (dialog)
                {
                    case Dialog d when d.ContentView != null:
                        return d.ContentView;
                    case Support.V4.App.DialogFragment f when f.View != null:
                        return f.View;
                }
            }
            return CurrentActivity?.Window.DecorView;
        }

        /// <summary>The view and all views shown inside it, in tree order.</summary>
        static IEnumerable<View> Walk(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return view;
            if (view is ViewGroup group)
            {
                foreach (var child in group.ShownChildren.ToList())
                {
                    foreach (var v in Walk(child))
                    {
                        yield return v;
                    }
                }
            }
        }

        static View FindOnUi(string idName, int nth = 0)
        {
            var id = IdOf(idName);
            var root = TopRoot();
            return root == null ? null : Walk(root).Where(v => v.Id == id).Skip(nth).FirstOrDefault();
        }

        static View Require(string idName, int nth = 0) => FindOnUi(idName, nth) ?? throw new CommandException("No view " + idName + (nth > 0 ? " #" + nth : "") + " on the screen");

        /// <summary>The first shown view with that id name in the top window (a dialog first), or null.</summary>
        public static View Find(string idName) => OnUi(() => FindOnUi(idName));

        public static void Tap(string idName, int row = -1) => Run(() =>
        {
            if (idName == "home")
            {
                PickMenuItem(idName);
                return;
            }
            var view = Require(idName, row >= 0 && !(FindOnUi(idName) is AdapterView) ? row : 0);
            if (row >= 0 && view is AdapterView list)
            {
                SelectRow(list, row);
                return;
            }
            Click(view);
        });

        /// <summary>A tap: the touch listener sees Down and Up; unless it consumes them the view (or the list row it is in) is clicked.</summary>
        static void Click(View view)
        {
            if (!view.Enabled)
            {
                return;
            }
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v.TouchListener != null)
                {
                    var down = v.TouchListener.OnTouch(v, new MotionEvent(MotionEventActions.Down));
                    var up = v.TouchListener.OnTouch(v, new MotionEvent(MotionEventActions.Up));
                    if (down && up)
                    {
                        return;
                    }
                }
                if (v.HasClickHandler)
                {
                    v.PerformClick();
                    return;
                }
                if (v.Parent is AdapterView list && list.Rows.Contains(v))
                {
                    SelectRow(list, list.Rows.ToList().IndexOf(v));
                    return;
                }
            }
        }

        static void SelectRow(AdapterView list, int row)
        {
            if (row >= list.Rows.Count)
            {
                throw new CommandException("No row " + row + " in the list");
            }
            if (list is Spinner spinner)
            {
                spinner.SetSelection(row);
            }
            else
            {
                list.PerformItemClick(list.Rows[row], row, list.RawAdapter.GetItemId(row));
            }
        }

        /// <summary>
        /// Types into a text field (replacing its text), or into the first edit field inside a composite view;
        /// a DatePicker takes "yyyy-MM-dd", a TimePicker "HH:mm".
        /// </summary>
        public static void Type(string idName, string text) => Run(() =>
        {
            var name = idName.Split('#');   // "ID#N": the N-th edit field (from 0) inside a composite view
            var view = Require(name[0]);
            switch (view is ViewGroup && !(view is DatePicker || view is TimePicker) ? Walk(view).OfType<EditText>().Skip(name.Length > 1 ? int.Parse(name[1]) : 0).FirstOrDefault() : view)
            {
                case TextView field:
                    field.RequestFocus();
                    field.Type(text);
                    break;
                case DatePicker date:
                    date.Pick(DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case TimePicker time:
                    var t = TimeSpan.ParseExact(text, "hh\\:mm", CultureInfo.InvariantCulture);
                    time.Pick(t.Hours, t.Minutes);
                    break;
                default:
                    throw new CommandException(idName + " takes no text");
            }
        });

        /// <summary>Sets a switch or check box as the user does (a click that toggles it), if it is not so already.</summary>
        public static void Check(string idName, bool on) => Run(() =>
        {
            var button = Require(idName) as CompoundButton ?? throw new CommandException(idName + " is no switch or check box");
            if (button.Checked != on && button.Enabled)
            {
                button.PerformClick();
            }
        });

        /// <summary>Picks a row of a spinner, list or grid, or a value of a number picker.</summary>
        public static void Select(string idName, int row) => Run(() =>
        {
            switch (Require(idName))
            {
                case AdapterView list:
                    SelectRow(list, row);
                    break;
                case NumberPicker picker:
                    picker.Pick(row);
                    break;
                case View outer when Walk(outer).OfType<AdapterView>().FirstOrDefault() is AdapterView inner:
                    SelectRow(inner, row);   // a list without an id of its own, inside the named view
                    break;
                default:
                    throw new CommandException(idName + " has no rows");
            }
        });

        /// <summary>The back key: closes the top dialog (cancel), else goes to the current activity.</summary>
        public static void Back() => Run(() =>
        {
            switch (TopDialog(false))
            {
                case HostDialog h when h.IsLoading:
                    return;
                case HostDialog h:
                    CloseWindow(h);
                    h.Answered?.Invoke(false);
                    return;
                case Dialog d:
                    d.Cancel();
                    return;
                case Support.V4.App.DialogFragment f:
                    f.Dismiss();
                    return;
            }
            CurrentActivity?.OnKeyDown(Keycode.Back, new KeyEvent());
        });

        /// <summary>An item of the current activity's options menu (toolbar), or "home" for the up button.</summary>
        public static void MenuItem(string idName) => Run(() => PickMenuItem(idName));

        static void PickMenuItem(string idName)
        {
            var activity = CurrentActivity ?? throw new CommandException("No activity");
            var item = idName == "home"
                ? new Views.MenuItem(Resource.Id.Home, "home")
                : activity.OptionsMenu?.FindItem(IdOf(idName)) ?? throw new CommandException("No menu item " + idName);
            activity.PerformOptionsItemSelected(item);
        }

        /// <summary>Answers the top dialog: OK / positive button (true) or Cancel / negative button (false).</summary>
        public static void Answer(bool ok) => Run(() =>
        {
            switch (TopDialog(true))
            {
                case HostDialog h:
                    CloseWindow(h);
                    h.Answered?.Invoke(ok);
                    break;
                case AlertDialog alert:
                    alert.Answer(ok);
                    break;
                default:
                    throw new CommandException("No dialog to answer");
            }
        });

        /// <summary>Taps a posted notification (index as listed on the screen): its content intent is sent.</summary>
        public static void TapNotification(int index) => Run(() =>
        {
            (int Id, Notification Notification) posted;
            lock (NotificationManager.Posted)
            {
                posted = index >= 0 && index < NotificationManager.Posted.Count ? NotificationManager.Posted[index] : throw new CommandException("No notification #" + index);
                if (posted.Notification.AutoCancel)
                {
                    NotificationManager.Posted.RemoveAt(index);
                }
            }
            posted.Notification.ContentIntent?.Send();
        });

        /// <summary>The text dump of what the user sees: activity, views, dialogs, toasts, notifications, intents to other apps.</summary>
        public static string Screen() => OnUi(() =>
        {
            var sb = new StringBuilder();
            var activity = CurrentActivity;
            if (activity == null)
            {
                sb.AppendLine("== (no activity) ==");
            }
            else
            {
                sb.AppendLine($"== {activity.GetType().Name} {Quote(activity.Title)} ==");
                var items = (activity.OptionsMenu?.Items ?? new List<Views.MenuItem>()).Where(i => i.IsVisible).ToList();
                if (items.Count > 0)
                {
                    sb.AppendLine("[menu: " + string.Join(", ", items.Select(i => IdName(i.ItemId) + "=" + Quote(i.Title))) + "]");
                }
                Dump(sb, activity.Window.DecorView, 0);
            }
            var shown = ShownDialogs();
            foreach (var dialog in shown)
            {
                switch (dialog)
                {
                    case HostDialog h:
                        sb.AppendLine($"== {(h.IsLoading ? "loading" : "dialog")}{(string.IsNullOrEmpty(h.Title) ? "" : ": " + h.Title)} ==");
                        if (h.Message != null)
                        {
                            sb.AppendLine("  " + h.Message.Replace("\n", "\n  "));
                        }
                        if (h.OkText != null || h.CancelText != null)
                        {
                            sb.AppendLine("  " + (h.OkText != null ? "[" + h.OkText + "] " : "") + (h.CancelText != null ? "[" + h.CancelText + "]" : ""));
                        }
                        break;
                    case Dialog d:
                        sb.AppendLine($"== dialog: {d.Describe()} ==");
                        if (d.ContentView != null)
                        {
                            Dump(sb, d.ContentView, 1);
                        }
                        break;
                    case Support.V4.App.DialogFragment f:
                        sb.AppendLine($"== dialog: {f.GetType().Name} ==");
                        if (f.View != null)
                        {
                            Dump(sb, f.View, 1);
                        }
                        break;
                }
            }
            lock (NotificationManager.Posted)
            {
                if (NotificationManager.Posted.Count > 0)
                {
                    sb.AppendLine("== notifications ==");
                    var i = 0;
                    foreach (var (_, n) in NotificationManager.Posted)
                    {
                        sb.AppendLine($"  #{i++} [{n.ChannelId}] {n.Title}: {n.Text}");
                    }
                }
            }
            lock (externalIntents)
            {
                if (externalIntents.Count > externalShown)
                {
                    sb.AppendLine("== external ==");
                    foreach (var intent in externalIntents.Skip(externalShown))
                    {
                        sb.AppendLine("  " + intent.ToString().Replace("\n", "\\n"));
                    }
                    externalShown = externalIntents.Count;
                }
            }
            foreach (var section in ExtraScreenSections.ToList())
            {
                if (section() is string text && text != "")
                {
                    sb.AppendLine(text.TrimEnd());
                }
            }
            return sb.ToString();
        });

        /// <summary>One line per shown view that has an id or something to say, children indented under it; list rows as #n.</summary>
        static void Dump(StringBuilder sb, View view, int depth)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            var id = IdName(view.Id);
            var text = view.Describe();
            var printed = id != null || text != null;
            if (printed)
            {
                sb.Append(new string(' ', depth * 2)).Append(id ?? "-").Append(' ').Append(view.GetType().Name);
                if (text != null)
                {
                    sb.Append(' ').Append(text);
                }
                if (!view.Enabled)
                {
                    sb.Append(" [disabled]");
                }
                sb.AppendLine();
            }
            if (!(view is ViewGroup group))
            {
                return;
            }
            var inner = printed ? depth + 1 : depth;
            var rows = (group as AdapterView)?.Rows ?? new List<View>();
            var selected = (group as Spinner)?.SelectedItemPosition ?? -1;
            foreach (var child in group.ShownChildren.ToList())
            {
                var row = rows.ToList().IndexOf(child);
                if (row >= 0)
                {
                    sb.Append(new string(' ', inner * 2)).AppendLine((row == selected ? "*#" : "#") + row + ":");
                    Dump(sb, child, inner + 1);
                }
                else
                {
                    Dump(sb, child, inner);
                }
            }
        }
    }
}
