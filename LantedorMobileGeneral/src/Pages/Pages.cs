using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.General.Data;

namespace Lantedor.Mobile.General.Pages
{
	public static class Pages
	{
		public static class Alert
		{
			public static string Id = @"{F2146132-21B7-4978-9574-933408092438}";
		}

		public static class Alarm
		{
			/// <summary>
			/// Braced upper-case form of the descriptor Id, so both name the same page.
			/// </summary>
			public static string Id = AlarmReportPageDescriptor.Id.ToString("B").ToUpper();

			public class Parameters : Lantedor.Mobile.Core.Navigation.NavigationParameters
			{
				/// <summary>
				/// The alarm id.
				/// </summary>
				public Guid AlarmId { get; set; }

				/// <summary>
				/// The alarm instance id.
				/// </summary>
				public int InstanceId { get; set; }

				/// <summary>
				/// True if navigation was done from outside the app.
				/// </summary>
				public bool DirectNavigation { get; set; }
			}
		}

		public static class AlarmReportFilter
		{
			public static string Id = @"{99EC8677-234D-4A47-A61B-2D30CAE82A0C}";
			/// <summary>
			/// Navigation returns the chosen AlarmsReportFilter to the caller through a task when
			/// the filter page completes.
			/// </summary>
			public class Parameters : Lantedor.Mobile.Core.Navigation.TaskCompletionNavigationParameters<AlarmsReportFilter>
			{
				/// <summary>
				/// A list of alarm types we can search for.
				/// </summary>
				public List<Guid> AvailableAlarms { get; }

				/// <summary>
				/// The initial filter object.
				/// </summary>
				public AlarmsReportFilter InitialFilter { get; }

				public Parameters(List<Guid> availableAlarms, AlarmsReportFilter filter)
				{
					AvailableAlarms = availableAlarms;
					InitialFilter = filter;
				}
			}
		}
	}
}
