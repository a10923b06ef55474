/*
 * Registers the user widget: it declares the cached fields it needs, decides when the widget
 * applies to a selection, and builds the drawer context and the view model. IsSupported accepts
 * exactly one managed item, which must be either an application entity or a map object of type
 * Applications. CreateDrawerContextAsync builds a UserDrawerContext and initializes it before
 * handing it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Mobile.General.Components.Widgets.User.ViewModels;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.General.Components.Widgets.User
{
    public sealed class UserWidgetBuilder : WidgetBuilderBase
    {

        /// <summary>
        /// A new dictionary is built on each read. The Applications fields include LoggedUser,
        /// LastLoggedUser and MobileVideoUnitId, which the view model and the drawer context read.
        /// The Users fields supply the name parts and thumbnail that the view model uses for the
        /// header and the picture.
        /// </summary>
        public override Dictionary<string, FieldList> EntityCacheFields
        {
            get
            {
                Dictionary<string, FieldList> fields = new Dictionary<string, FieldList>();

                fields.Add("Applications",new FieldList("LastLoggedUser","LoggedUser","LastLoggedTimestamp" ,"MobileVideoUnitId"));
                fields.Add("Users",new FieldList("FirstName","LastName","ThumbnailId"));

                return fields;
            }
        }
        public override Guid UniqueId => new Guid("{11ABA600-9A62-467F-8CE5-508C14C47F41}");

        public UserWidgetBuilder(IContainer container) : base(container)
        {

        }

        public override async Task<Workspace.Components.Widgets.IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new UserDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
            // InitializeAsync is awaited before returning, so callers get a context that is
            // already initialized with the given entity cache, which may be null.
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
        {
            return InstanciateViewModel<UserWidgetViewModel>(context);
        }

        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            var items = context.ManagedItems;
            // A selection of zero items, or of more than one, never qualifies.
            if (items.Count == 1)
            {
                var item = items.FirstOrDefault();

                switch (item)
                {
                    case ApplicationEntity _:
                        return true;
                    case IEntityMapObject mapObject:
                        return await IsMapObjectOfTypeAsync(context, mapObject, "Applications");
                }
            }

            return false;
        }

        /// <summary>
        /// Only ApplicationEntity is reported here, although IsSupported also accepts map objects.
        /// </summary>
        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            var supportedTypes = new List<Type>
            {
                typeof(ApplicationEntity)
            };

            return Task.FromResult<IList<Type>>(supportedTypes);
        }
    }
}
