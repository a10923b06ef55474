/*
 * Exposes attached view data as a read-only collection, refreshed asynchronously by RefreshViews.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Services
{
    public interface IViewLocatorService
    {
        IReadOnlyCollection<AttachedViewData> Views { get; }

        Task RefreshViews();
    }
}
