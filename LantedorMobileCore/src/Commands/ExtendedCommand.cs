using System;
using Lantedor.Enums;
using Lantedor.Resources;

namespace Lantedor.Mobile.Core.Commands
{
    /// <summary>
    /// Command shown as an action: a display name (read from the resources when given as a key)
    /// and an icon.
    /// </summary>
    public class ExtendedCommand : ActionCommand, IDisposable
    {
        public ExtendedCommand(string displayName, Action executeMethod, Func<bool> canExecuteMethod = null)
            : base(executeMethod, canExecuteMethod)
        {
            DisplayName = string.IsNullOrWhiteSpace(displayName) ? string.Empty : ResourcesProvider.GetString(displayName);
        }

        public string DisplayName { get; }

        public Icons Icon { get; set; }

        public override string ToString() => DisplayName;

        public void Dispose()
        {
        }
    }
}
