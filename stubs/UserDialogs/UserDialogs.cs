// Replacement for Acr.UserDialogs: the dialogs go on the Android stand-in's screen (Host.ShowDialog)
// and the host answers them (Host.Answer: OK or Cancel; Host.Back cancels).
using System;
using System.Threading.Tasks;
using Android.Host;

namespace Acr.UserDialogs
{
    public interface IDialogHandle : IDisposable
    {
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null);
        Task AlertAsync(string message);
        Task<bool> ConfirmAsync(string message, string title = null);
        IDialogHandle Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new HostUserDialogs();
    }

    sealed class HostUserDialogs : IUserDialogs
    {
        IDialogHandle mLoading;

        public IDisposable Alert(string message, string title = null)
        {
            return Show(new HostDialog { Title = title, Message = message, OkText = "OK" });
        }

        public Task AlertAsync(string message) => ShowAsync(new HostDialog { Message = message, OkText = "OK" });

        public Task<bool> ConfirmAsync(string message, string title = null) => ShowAsync(new HostDialog { Title = title, Message = message, OkText = "OK", CancelText = "Cancel" });

        /// <summary>
        /// Here onCancel and cancelText are ignored, so the loading dialog never offers a cancel
        /// button; Acr.UserDialogs adds one that calls onCancel when onCancel is given.
        /// </summary>
        public IDialogHandle Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            var dialog = new DialogHandle(new HostDialog { Title = title, IsLoading = true });
            if (show)
                Host.ShowDialog(dialog.Dialog);
            return dialog;
        }

        public void ShowLoading(string title = null)
        {
            mLoading?.Dispose();
            mLoading = Loading(title);
        }

        public void HideLoading()
        {
            mLoading?.Dispose();
            mLoading = null;
        }

        static DialogHandle Show(HostDialog dialog)
        {
            Host.ShowDialog(dialog);
            return new DialogHandle(dialog);
        }

        // Shows the dialog; the task ends with its answer.
        static Task<bool> ShowAsync(HostDialog dialog)
        {
            var done = new TaskCompletionSource<bool>();
            dialog.Answered = ok => done.TrySetResult(ok);
            Show(dialog);
            return done.Task;
        }

        // A shown dialog; disposing it closes it.
        sealed class DialogHandle : IDialogHandle
        {
            public DialogHandle(HostDialog dialog)
            {
                Dialog = dialog;
            }

            public HostDialog Dialog { get; }

            public void Dispose() => Host.CloseDialog(Dialog);
        }
    }
}
