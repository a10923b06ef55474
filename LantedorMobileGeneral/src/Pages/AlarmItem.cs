/*
 * Wraps an alarm instance with display state for one row of the alarm list. The acknowledge
 * permission and the single and multi selection flags raise change notifications through
 * SetProperty. A long display name and a source-and-event label are built once, at construction,
 * from the base instance's values.
 */
namespace Lantedor.Mobile.General.Pages
{
	public sealed class AlarmItem : Lantedor.Mobile.General.Services.AlarmInstance
	{
		#region Fields
		private bool _canAcknowledge;
		private bool _isSelected;
		private bool _isMultiSelected = false;
		#endregion

		#region Properties
		public bool CanAcknowledge
		{
			get => _canAcknowledge;
			set => SetProperty(ref _canAcknowledge, value);
		}

		public bool IsSelected
		{
			get => _isSelected;
			set => SetProperty(ref _isSelected, value);
		}

		public bool IsMultiSelected
		{
			get => _isMultiSelected;
			set => SetProperty(ref _isMultiSelected, value);
		}

		public string LongAlarmName { get; private set; }
		public string SourceEventString { get; private set; }
		#endregion

		#region Constructors
		public AlarmItem(Lantedor.Mobile.Interfaces.Services.IAlarmInstance instance, bool canAcknowledge, string color) : base(instance, color)
		{
			CanAcknowledge = canAcknowledge;
			// For example, AlarmName "Door forced" with InstanceId 42 gives "Door forced (42)".
			// The value never changes after construction because the setter is private.
			LongAlarmName = $"{AlarmName} ({InstanceId})";
			SourceEventString = SourceName + " - " + Lantedor.Mobile.Windows.Controls.Converters.EventToFriendlyNameConverter.Convert(TriggerEvent);
		}
		#endregion
	}
}
