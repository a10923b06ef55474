/*
 * Returns the external module actions for a given sender as a read-only collection.
 */
using System.Collections.Generic;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Core.Services
{
    public interface IExternalModuleActionService
    {
        IReadOnlyCollection<IExternalModuleAction> GetActions(object sender);
    }
}
