namespace Sellerix.Logger
{
    /// <summary>
    /// Severity of a diagnostic message.
    /// </summary>
    public enum LogLevel
    {
        Info,
        Warning
    }
}
