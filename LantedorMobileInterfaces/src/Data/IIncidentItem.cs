using System;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Introduce mission control api to Mobile
    /// </summary>
    public interface IIncidentItem
    {
        /// <summary>
        /// Incident data shown in lists and on the map.
        /// </summary>
        System.Guid Id { get; }
        string Name { get; set; }

        /// <summary>
        /// Display Id is a human readable incident Id that can be used to ease administrator search.
        /// </summary>
        string DisplayId { get; }

        DateTime TriggerTime { get; }
        /// <summary>
        /// Held as a string, not a Xamarin color.
        /// </summary>
        string Color { get; set; }
        ImageSource IncidentTypeIconSource { get; set; }
        string OwnerName { get; set; }
        /// <summary>
        /// Null when no owner is set, with OwnerName as the display form.
        /// </summary>
        Guid? OwnerId { get; set; }
        string StateName { get; set; }
        string PriorityName { get; set; }
        /// <summary>
        /// Entity giving the incident location, when set.
        /// </summary>
        Entity LocationEntity { get; set; }

        /// <summary>
        /// Informs if the incident is selected or not.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Incident location on the map
        /// </summary>
        GeoCoordinate GeoCoordinate { get; }

        /// <summary>
        /// The current step.
        /// <remarks>
        /// If null : Shows all the steps according to the associated procedure visually restricted to item priorities.
        /// </remarks> 
        /// </summary>
        Guid? CurrentStepId { get; set; }

        /// <summary>
        /// Associated procedure Id.
        /// </summary>
        Guid? ProcedureId { get; set; }

        /// <summary>
        /// Associated procedure revision.
        /// </summary>
        int? ProcedureRevision { get; set; }

        /// <summary>
        /// Incident state Id
        /// </summary>
        Guid StateId { get; set; }
    }
 }
