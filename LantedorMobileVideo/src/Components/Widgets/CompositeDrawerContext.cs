/*
 * Combines several drawer contexts into one, so that a set of items of mixed types can share one
 * drawer. InitializeAsync groups the managed items by runtime type and asks the workspace's widget
 * builders for one sub-context per group, storing them in _contexts. The entity and privilege
 * queries then go to each sub-context in turn and merge the results. InitializeAsync must run
 * first; until then _contexts is empty and both entity queries return empty lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Widgets;

namespace Lantedor.Mobile.Video.Components.Widgets
{
	/// <seealso cref="IDrawerContext" />
	/// <seealso cref="DrawerContextBase" />
	public class CompositeDrawerContext : DrawerContextBase
	{
		/// <summary>
		/// Filled only by InitializeAsync, which adds at most one context per item-type group; the
		/// query methods go through it in insertion order.
		/// </summary>
		protected readonly List<IDrawerContext> _contexts = new List<IDrawerContext>();

		public CompositeDrawerContext(IWorkspace workspace,
			IWorkspaceSecurityCenterClient workspaceSecurityCenterClient,
			IWidgetViewContext context) : base(workspace, workspaceSecurityCenterClient, context)
		{
		}

		protected async Task<IEnumerable<IDrawerContext>> CreateWidgetGroupContextsAsync(IGrouping<Type, object> group, List<IWidgetBuilder> builders, IWidgetViewContext context, IEntityCacheTask entityCache)
		{
			try
			{
				var result = new List<IDrawerContext>();
				// A null or empty group yields null rather than an empty list; InitializeAsync
				// skips null results.
				if (group == null || !group.Any()) return null;

				var groupContext = new WidgetViewContext(group.ToList(), entityCache, context.PageContext);
				// Leaving out the composite builder means a group is never wrapped in another
				// composite context.
				var nonCompositeBuilders = builders.Where(builder => builder.UniqueId != WidgetBuildersId.Composite);
				foreach (var builder in nonCompositeBuilders)
				{
					if (await builder.IsSupported(groupContext))
					{
						var subContext = await builder.CreateDrawerContextAsync(groupContext, null);
						// The sub-context keeps the group's items as its Entities; the query
						// methods below pass these, not their own items argument.
						subContext.SetEntities(groupContext.ManagedItems);
						result.Add(subContext);
						// The first builder that supports the group wins, so the order of
						// workspace.Components decides which one is used.
						break;
					}
				}

				return result;
			}
			catch (Exception ex)
			{
				// Any builder failure drops the whole group, because null is returned.
				Application.Current.Trace("Error while building widget group contexts", ex);
				return null;
			}
		}

		public override async Task<bool> InitializeAsync(IWorkspace workspace, IWidgetViewContext context, IEntityCacheTask entityCache)
		{
			try
			{
				var builders = workspace.Components.Get<IWidgetBuilder>().ToList();
				// For example, two camera objects and one object of another type give two groups
				// and at most two sub-contexts.
				var groups = context.ManagedItems.GroupBy(item => item.GetType());
				foreach (var group in groups)
				{
					var subContexts = await CreateWidgetGroupContextsAsync(group, builders, context, entityCache);
					if (subContexts != null)
					{
						_contexts.AddRange(subContexts);
					}
				}

				// This is true only if at least one group produced a sub-context.
				return _contexts.Count > 0;
			}
			catch (Exception ex)
			{
				Application.Current.Trace("Error", "error while initializing CompositeDrawerContext", ex);
			}

			return false;
		}

		public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
		{
			var result = new List<object>();
			foreach (var context in _contexts)
			{
				var entities = await context.GetMainEntitiesAsync(context.Entities);
				if (entities?.Count > 0)
				{
					result.AddRange(entities);
				}
			}

			// Distinct uses default equality and removes entities that more than one sub-context
			// reported.
			return result.Distinct().ToList();
		}

		public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
		{
			var result = new EntitiesPrivileges();
			// This starts true, so it stays true with no sub-contexts; one context returning true
			// and another returning null gives false.
			var overrides = true;
			foreach (var context in _contexts)
			{
				var contextResult = context.GetMainEntitiesPrivileges(items);
				contextResult?.PrivilegeData?.ForEach(result.PrivilegeData.Add);
				overrides &= contextResult?.RequireNoPrivileges == true;
			}

			result.RequireNoPrivileges = overrides;
			return result;
		}

		public override async Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items)
		{
			var result = new List<object>();
			foreach (var context in _contexts)
			{
				var entities = await context.GetSecondaryEntitiesAsync(context.Entities);
				if (entities?.Count > 0)
				{
					result.AddRange(entities);
				}
			}

			return result.Distinct().ToList();
		}

		public override IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> items)
		{
			var result = new EntitiesPrivileges();
			foreach (var context in _contexts)
			{
				var contextResult = context.GetSecondaryEntitiesPrivileges(items);
				// RequireNoPrivileges is not combined here and keeps the value EntitiesPrivileges
				// is constructed with.
				contextResult?.PrivilegeData?.ForEach(result.PrivilegeData.Add);
			}

			return result;
		}
	}
}
