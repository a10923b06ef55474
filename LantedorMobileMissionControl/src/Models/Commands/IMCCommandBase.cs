/*
 * Base contract for commands: each one reports its MCCommandType.
 */
namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    public interface IMCCommandBase
    {
        MCCommandType Type { get; }
    }
}
