namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// An abstracted version of the video unit management methods.
    /// </summary>
    public interface IVideoUnitManager: IEntityManager
    {
        /// <summary>
        /// Deletes a video unit from the system.
        /// </summary>
        /// <param name="videoUnitId">The identifier of the video unit to delete.</param>
        /// <param name="deleteVideoArchives">A flag to indicate if the archives of the video unit should also be removed.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A Rest Response containing the HTTP Response Status.</returns>
        Task<IRestResponse> DeleteVideoUnitAsync(Guid videoUnitId, bool deleteVideoArchives, CancellationToken? token = null);

        /// <summary>
        /// Enrolls a video unit.
        /// </summary>
        /// <param name="value">An object containing the enrollment value.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A Rest Response containing the HTTP Response Status.</returns>
        Task<IRestResponse> EnrollVideoUnitAsync(IEnrollVideoUnit value, CancellationToken? token = null);
    }
}
