using System.ComponentModel;
using System.Threading.Tasks;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;
using ValmeRio.Services.Data;

namespace ValmeRio.ViewModels
{
    /// <summary>
    /// Base of all view models: a screen title and property change notices for the screen bound
    /// to it.
    /// </summary>
    public class VallaraViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A change is announced, so the bound screen's title follows it.
        /// </summary>
        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; OnPropertyChanged(nameof(Title)); }
        }
        private string mTitle;

        /// <summary>
        /// Loads what the screen needs; the base has nothing to load and reports Success.
        /// </summary>
        public virtual Task<CmdResult> Init()
        {
            return Task.FromResult(new CmdResult { Result = Status.Success });
        }

        public Task<VallaraApiResonse> LogAuditEvent(AuditEventModel model)
        {
            return new DataAPIService().LogAuditEvent(model);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
