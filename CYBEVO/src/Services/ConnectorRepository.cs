/*
 * Async storage contract for ConnectorEntity records, with lookups by id and by name, a name
 * check, and insert, update and delete. AuthType names the auth schemes, and ConnectorStatus names
 * credential states from NotApplicable to Ready.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYBEVO.Services
{
    public enum AuthType
    {
        None,
        ApiKey,
        Basic,
        OAuth2
    }

    public enum ConnectorStatus
    {
        NotApplicable,
        Missing,
        Expired,
        ExpiringSoon,
        Ready
    }

    public interface IConnectorRepository
    {
        Task InitializeAsync();
        Task<List<ConnectorEntity>> GetAllAsync();
        Task<ConnectorEntity> GetByIdAsync(int id);
        Task<ConnectorEntity> GetByNameAsync(string name);
        /// <summary>
        /// excludeId names one id that the name check leaves out.
        /// </summary>
        Task<bool> NameExistsAsync(string name, int excludeId);
        Task<int> InsertAsync(ConnectorEntity c);
        Task<bool> UpdateAsync(ConnectorEntity c);
        Task<bool> DeleteAsync(int id);
    }

}
