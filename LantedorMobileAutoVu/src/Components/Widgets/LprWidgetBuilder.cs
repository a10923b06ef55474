/*
 * Defines the LPR unit widget: it decides whether a widget view context applies, then builds the
 * view model and the drawer context for it. The drawer context gets the builder's Workspace and
 * security center client, and it is initialized before it is returned.
 */
using System;
using DryIoc;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.AutoVu.Components.Widgets.ViewModels;

namespace Lantedor.Mobile.AutoVu.Components.Widgets
{
	public sealed class LprWidgetBuilder : WidgetBuilderBase
	{
		/// <summary>
		/// The getter builds a new Guid on each call, but from a fixed literal, so the value never
		/// changes.
		/// </summary>
		public override Guid UniqueId => new Guid("{3ca30c7d-6b06-4e7f-83c8-641b89599492}");

		public LprWidgetBuilder(IContainer container)
			: base(container, 0)
		{
		}

		public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
		{
			var drawerContext = new LprUnitDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
			// Awaiting InitializeAsync here means callers only receive a drawer context that has
			// finished initializing. entityCache may be null, because that is its default.
			await drawerContext.InitializeAsync(Workspace, context, entityCache);
			return drawerContext;
		}

		public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
		{
			return InstanciateViewModel<LPRUnitWidgetViewModel>(context);
		}

		/// <inheritdoc />
		public override async Task<bool> IsSupported(IWidgetViewContext context)
		{
			var entities = context.ManagedItems;
			// Only a single managed item is supported. Zero items or several items fall through to
			// false.
			if (entities.Count == 1)
			{
				var entity = entities.First();

				switch (entity)
				{
					case LprUnitEntity _:
					case PatrollerEntity _:
						return true;
					// For a map object the entity type is fetched by name. It must equal
					// "LprUnits" or "Patrollers" exactly; any other name gives false.
					case IEntityMapObject mapObject:
					{
						var mapObjectEntityType = await GetMapObjectTypeAsync(context, mapObject);
						return mapObjectEntityType == "LprUnits" ||
								mapObjectEntityType == "Patrollers";
					}
				}
			}

			return false;
		}

		/// <inheritdoc />
		public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
		{
			// Returns an already-completed task that wraps a one-item list.
			var types = new List<Type>
			{
				typeof(LprUnitEntity)
			};

			return Task.FromResult((IList<Type>)types);
		}
	}
}
