// Replacement for Acr.UserDialogs: the dialogs go on the Android stand-in's screen (Host.ShowDialog)
// and the host answers them (Host.Answer: OK or Cancel; Host.Back cancels).
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black
    }

    public interface IDialogHandle : IDisposable
    {
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        IDialogHandle Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new HostUserDialogs();
    }

    sealed class HostUserDialogs : IUserDialogs
    {
        IDialogHandle mLoading;

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            return Show(new HostDialog { Title = title, Message = message, OkText = okText ?? "OK" });
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            var done = new TaskCompletionSource<bool>();
            var dialog = new HostDialog { Title = title, Message = message, OkText = okText ?? "OK", Answered = ok => done.TrySetResult(ok) };
            Show(dialog, cancelToken, () => done.TrySetCanceled());
            return done.Task;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var done = new TaskCompletionSource<bool>();
            var dialog = new HostDialog { Title = title, Message = message, OkText = okText ?? "OK", CancelText = cancelText ?? "Cancel", Answered = ok => done.TrySetResult(ok) };
            Show(dialog, cancelToken, () => done.TrySetCanceled());
            return done.Task;
        }

        public IDialogHandle Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new DialogHandle(new HostDialog { Title = title, IsLoading = true });
            if (show)
                Host.ShowDialog(dialog.Dialog);
            return dialog;
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            mLoading?.Dispose();
            mLoading = Loading(title);
        }

        public void HideLoading()
        {
            mLoading?.Dispose();
            mLoading = null;
        }

        static DialogHandle Show(HostDialog dialog, CancellationToken? cancelToken = null, Action cancelled = null)
        {
            Host.ShowDialog(dialog);
            cancelToken?.Register(() =>
            {
                Host.CloseDialog(dialog);
                cancelled();
            });
            return new DialogHandle(dialog);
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
