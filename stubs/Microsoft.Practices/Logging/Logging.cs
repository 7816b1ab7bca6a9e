// Stand-in for the Composite Application Library (Prism 2) logging facade.
namespace Microsoft.Practices.Composite.Logging
{
    /// <summary>
    /// Kind of a logged message.
    /// </summary>
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    /// <summary>
    /// Priority of a logged message.
    /// </summary>
    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    /// <summary>
    /// Writes messages to a log.
    /// </summary>
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
