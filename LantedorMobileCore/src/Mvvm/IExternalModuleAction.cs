/*
 * An action from an external module: a label, icon, enabled flag and command, plus a test of
 * whether it applies to a sender.
 */
using Lantedor.Enums;
using Lantedor.Mobile.Core.Commands;

namespace Lantedor.Mobile.Core.Mvvm
{
    public interface IExternalModuleAction
    {
        string DisplayText { get; }
        Icons Icon { get; }
        bool IsEnable { get; }
        ActionCommand<object> Command { get; }
        bool IsApplicable(object sender);
    }
}
