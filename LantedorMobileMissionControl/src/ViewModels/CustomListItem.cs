namespace Lantedor.Mobile.MissionControl.ViewModels
{
    /// <summary>
    /// The options a custom list can offer.
    /// </summary>
    public enum CustomListItemEnum
    {
        AddCase,
        UpdateCase,
        DetachCase,
    }

    /// <summary>
    /// An option of a custom list, known to its client by its value.
    /// </summary>
    public sealed class CustomListItem
    {
        public CustomListItem(CustomListItemEnum clientEnum)
        {
            ClientEnum = clientEnum;
        }

        public CustomListItemEnum ClientEnum { get; }
    }
}
