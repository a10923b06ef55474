namespace Lantedor.Mobile.MissionControl.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents a Mission Control procedure.
    /// </summary>
    public class Procedure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Procedure"/> class.
        /// </summary>
        /// <param name="id">The procedure id.</param>
        /// <param name="revision">The revision.</param>
        /// <param name="steps">The steps.</param>
        public Procedure(Guid id, int revision, IEnumerable<ProcedureStep> steps)
        {
            // Revision can be compared with Incident.ProcedureRevision to see whether the
            // procedure was changed later.
            Id = id;
            Revision = revision;
            // A null steps argument becomes an empty list, so Steps is never null; otherwise the
            // steps are copied in their given order.
            Steps = steps?.ToList() ?? Enumerable.Empty<ProcedureStep>().ToList();
        }

        /// <summary>
        /// Gets the procedure id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the revision.
        /// </summary>
        public int Revision { get; }

        /// <summary>
        /// Gets the steps.
        /// </summary>
        public IReadOnlyCollection<ProcedureStep> Steps { get; }
    }
}
