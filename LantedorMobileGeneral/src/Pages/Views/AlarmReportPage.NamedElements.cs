/*
 * Loads the page's XAML layout into this instance, then binds each named element in the markup to
 * the matching page field so code can use the drawer and alarm grids.
 */
namespace Lantedor.Mobile.General.Pages.Views
{
	public partial class AlarmReportPage : global::Lantedor.Mobile.UI.Core.Components.ExtendedContentPage
	{
		private void __InitComponentRuntime()
		{
			// This must run before the lookups, because the named elements exist only after the
			// markup has been loaded.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(AlarmReportPage));

			// Each string must match an x:Name in the markup, and the type argument must fit that
			// element.
			this.ctl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Lantedor.Mobile.UI.Core.Components.ExtendedContentPage> ((global::Xamarin.Forms.Element)this, "ctl");

			this._drawer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Lantedor.Mobile.Windows.Controls.Widgets.Views.Drawer> ((global::Xamarin.Forms.Element)this, "_drawer");

			this._alarmList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Lantedor.Mobile.UI.Core.Components.ExtendedGrid> ((global::Xamarin.Forms.Element)this, "_alarmList");

			this._selectedAlarmArea = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Lantedor.Mobile.UI.Core.Components.ExtendedGrid> ((global::Xamarin.Forms.Element)this, "_selectedAlarmArea");
		}
	}
}
