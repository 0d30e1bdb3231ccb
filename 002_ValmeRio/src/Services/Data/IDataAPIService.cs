/*
 * Declares async reference-data calls: the country list, the states for a country id, logging an
 * audit event, and fetching an asset as a stream by id.
 */
using System.IO;
using System.Threading.Tasks;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Data
{
    public interface IDataAPIService
    {
        Task<CountryResponse> GetCountryList();
        Task<StateResponse> GetStateList(int nCountryId);
        Task<VallaraApiResonse> LogAuditEvent(AuditEventModel auditevent);
        Task<Stream> GetAsset(int assetId);
    }
}
