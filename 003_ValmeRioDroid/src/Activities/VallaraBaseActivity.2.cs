using System.ComponentModel;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    public partial class VallaraBaseActivity<TViewModel>
    {
        /// <summary>
        /// Passes view model changes on to PropertyChanged on the UI thread, since a view model may
        /// raise them from a background task; the title follows the view model's.
        /// </summary>
        void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(VallaraViewModel.Title))
                    Title = (sender as VallaraViewModel)?.Title;
                PropertyChanged(sender as VallaraViewModel, e.PropertyName);
            });
        }
    }
}
