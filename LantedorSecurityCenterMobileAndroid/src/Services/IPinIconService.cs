/*
 * Declares an async source of pin icons for map object views, with an optional size scale.
 */
using System.Threading.Tasks;
using Lantedor.SecurityCenterMobile.Android.Helpers.Pins;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.SecurityCenterMobile.Android.Services
{
    internal interface IPinIconService
    {
        Task<PinIcon> GetPinIcon(IMapObjectView view, double scale = 1);
    }
}
