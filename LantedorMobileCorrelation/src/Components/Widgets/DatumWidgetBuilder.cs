/*
 * Connects the datum widget to the widget framework. It claims a selection whose first item is a
 * datum map object and builds the DatumWidgetViewModel for it. It also creates a
 * DatumDrawerContext and initializes it before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using DryIoc;

using Lantedor.Mobile.Correlation.Components.Widgets.ViewModels;
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Widgets;


namespace Lantedor.Mobile.Correlation.Components.Widgets
{
	public sealed class DatumWidgetBuilder : WidgetBuilderBase
	{
		/// <summary>
		/// The getter builds a new Guid on each call, always with the same value.
		/// </summary>
		public override Guid UniqueId => new Guid("{DB02B50B-DE2A-4886-A743-7A40E79AA9B6}");

		public DatumWidgetBuilder(IContainer container) : base(container)
		{
		}

		public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
		{
			var drawerContext = new DatumDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
			await drawerContext.InitializeAsync(Workspace, context, entityCache);

			return drawerContext;
		}

		public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
		{
			return InstanciateViewModel<DatumWidgetViewModel>(context);
		}

		public override Task<bool> IsSupported(IWidgetViewContext context)
		{
			// Only the first managed item is checked; an empty list gives null, and the widget is
			// then reported as unsupported.
			var managedItem = ((IList<object>)context.ManagedItems).FirstOrDefault();

			if (managedItem is IDatumMapObject)
			{
				return Task.FromResult(true);
			}

			return Task.FromResult(false);
		}

		public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
		{
			IList<Type> lst = new List<Type>
			{
				typeof(DatumMapObject)
			};

			return Task.FromResult(lst);
		}
	}
}
