using System.Threading.Tasks;

namespace ValmeRio.Services.ApiCommon
{
    /// <summary>
    /// A service whose calls post to {host}/{version}/{area}/{action} and read the reply as T.
    /// </summary>
    public abstract class ActionAPIService : APIBaseService
    {
        private readonly string mArea;

        protected ActionAPIService(string area)
        {
            mArea = area;
        }

        protected string Url(string action) => $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/{mArea}/{action}";

        protected async Task<T> Send<T>(string action, object payload) where T : VallaraApiResonse, new()
        {
            return DeserializeResponse<T>(await Post(Url(action), payload));
        }
    }
}
