/*
 * Creates incidents at a location and uploads Xamarin.Forms images as attachments. The detailed
 * CreateIncident returns a Guid of the kind UploadAttachments takes. AreAttachmentsAvailable
 * reports, as a bool, whether attachments can be used.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IIncidentService
    {
        Task<bool> AreAttachmentsAvailable();
        Task CreateIncident(GeoCoordinate location);
        Task<Guid> CreateIncident(GeoCoordinate location, string title, string description, DateTime timestamp,
            IList<Guid> references, bool includeCameras);
        Task<bool> UploadAttachments(Guid incidentId, IList<ImageSource> images);
    }
}
