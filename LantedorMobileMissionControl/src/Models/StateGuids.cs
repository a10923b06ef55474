namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    /// <summary>
    /// Contains all the guids of states.
    /// </summary>
    internal class StateGuids
    {
        /// <summary>
        /// State 'Closed' id.
        /// </summary>
        internal static readonly Guid Closed = new Guid("0CF34BCB-6CA1-4E1B-8DB9-C3F8A51BF3B2");

        /// <summary>
        /// State 'New' id.
        /// </summary>
        internal static readonly Guid New = new Guid("775A9416-BE54-4628-806E-80DAF4DBAE65");

        /// <summary>
        /// State 'Parked' id.
        /// </summary>
        internal static readonly Guid Parked = new Guid("F397A502-3707-4454-AC50-A86155E7E89F");

        /// <summary>
        /// State 'Snoozed' id.
        /// </summary>
        internal static readonly Guid Snoozed = new Guid("025EA3B8-801F-44A6-81C8-720B65D4447E");

        /// <summary>
        /// State 'InProgress' id.
        /// </summary>
        internal static readonly Guid InProgress = new Guid("FD980618-2310-4011-B10E-4C8C73E39750");

        /// <summary>
        /// State 'Solved' id.
        /// </summary>
        internal static readonly Guid Solved = new Guid("891BB5A8-AC7C-4F5F-8481-639D2B2E5FB8");
    }
}
