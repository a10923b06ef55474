/*
 * Selects, from every injected IExternalModuleAction, those whose IsApplicable accepts the given
 * sender, keeping their injection order. The filter runs again on each GetActions call. The result
 * is copied into a read-only list, so an empty collection, not null, comes back when none apply.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Core.Services
{
    class ExternalModuleActionService : IExternalModuleActionService
    {
        private readonly IEnumerable<IExternalModuleAction> _allExternalActions;

        public ExternalModuleActionService(IEnumerable<IExternalModuleAction> allExternalActions) => _allExternalActions = allExternalActions;
        public IReadOnlyCollection<IExternalModuleAction> GetActions(object sender)
        {
            var possibleActions = _allExternalActions.Where(x => x.IsApplicable(sender)).ToList();
            return new ReadOnlyCollection<IExternalModuleAction>(possibleActions);
        }
    }
}
