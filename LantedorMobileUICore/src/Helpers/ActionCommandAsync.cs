/*
 * Wraps a ValueTask-returning delegate in a Xamarin.Forms Command, which is only created through
 * Create.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Helpers
{
    /// <summary>
    /// A command that runs an asynchronous action.
    /// </summary>
    public sealed class ActionCommandAsync : Command
    {
        /// <summary>
        /// The async lambda passed to the base is void-returning, so Execute returns once the
        /// action first awaits, without waiting for it to finish.
        /// </summary>
        private ActionCommandAsync(Func<ValueTask> execute)
            : base(async () => await execute())
        {
        }

        public static ActionCommandAsync Create(Func<ValueTask> execute) => new ActionCommandAsync(execute);
    }
}
