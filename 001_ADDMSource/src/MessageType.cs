/*
 * Severity levels passed with each logged message, numbered one to three from informational to
 * error.
 */
namespace ADDMSource
{
    public enum MessageType
    {
        Informational = 1,
        Warning = 2,
        Error = 3
    }
}
