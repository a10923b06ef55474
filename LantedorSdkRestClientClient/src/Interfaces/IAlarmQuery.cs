namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAlarmQuery
    /// </summary>
    public interface IAlarmQuery : IEntityQuery
    {
        /// <summary>
        /// Gets or sets the priority order.
        /// </summary>
        string PriorityOrder
        {
            // PriorityOrder is a free-form string with no enum type.
            get;
            set;
        }
    }
}
