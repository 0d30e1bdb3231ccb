using System.ComponentModel;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    public partial class VallaraBaseActivity<TViewModel>
    {
        /// <summary>
        /// Passes view model changes on to PropertyChanged on the UI thread, since a view model may
        /// raise them from a background task.
        /// </summary>
        void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() => PropertyChanged(sender as VallaraViewModel, e.PropertyName));
        }
    }
}
