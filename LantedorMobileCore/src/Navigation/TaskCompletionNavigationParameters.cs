/*
 * Parameters carrying a new TaskCompletionSource<T> per instance, so one side can await its Task
 * while another sets the result.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Navigation
{
    public class TaskCompletionNavigationParameters<T> : NavigationParameters
    {
        public TaskCompletionSource<T> TaskCompletion { get; }

        public TaskCompletionNavigationParameters()
        {
            TaskCompletion = new TaskCompletionSource<T>();
        }
    }
}
