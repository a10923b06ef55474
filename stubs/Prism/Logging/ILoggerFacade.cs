// A stand-in for Prism.Core on this machine: the log the framework writes to.
namespace Prism.Logging
{
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>
    /// The log when the application gives none: messages go nowhere.
    /// </summary>
    public class EmptyLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
        }
    }

    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }
}
