namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    /// <summary>
    /// Contains all the guids of the procedure choices.
    /// </summary>
    internal class ProcedureChoiceGuids
    {
        /// <summary>
        /// Option 'Done' id.
        /// </summary>
        public static readonly Guid OptionDoneId = new Guid("57990620-FAAA-4E80-9E32-0B99C91C61D2");

        /// <summary>
        /// Option 'Yes' id.
        /// </summary>
        internal static readonly Guid OptionYesId = new Guid("3D0C4B10-FE9E-4D13-8DF2-F43E201CAC0E");

        /// <summary>
        /// Option 'No' id.
        /// </summary>
        internal static readonly Guid OptionNoId = new Guid("008E8B7D-787A-4A09-B5CC-4CE058263C46");
    }
}
