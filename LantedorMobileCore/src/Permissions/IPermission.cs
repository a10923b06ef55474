/*
 * Permission handle: WithRationale returns an IPermission carrying rationale text and timing, and
 * its status can then be checked or requested.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Permissions
{
    public interface IPermission
    {
        IPermission WithRationale(string rationale, RationaleTiming rationaleTiming = RationaleTiming.AfterOSPromptIfPermissionDenied);

        Task<PermissionStatus> CheckStatusAsync();

        Task<PermissionStatus> RequestAsync();
    }
}
