using System;
using System.Threading.Tasks;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    /// <summary>
    /// Fetches procedures by id; the second overload pins a specific revision instead of the one
    /// returned without it.
    /// </summary>
    public interface IIncidentProceduresService
    {
        /// <summary>
        /// Getting a procedure allows the application to store it or synchronize 
        /// the local procedure with the server procedure settings.
        /// </summary>
        /// <param name="id">Procedure id to get</param>
        Task<Procedure> Get(Guid id);

        /// <param name="id">Procedure id to get</param>
        /// <param name="revisionId">Revision id of the procedure to get</param>
        Task<Procedure> Get(Guid id, int revisionId);
    }
}
