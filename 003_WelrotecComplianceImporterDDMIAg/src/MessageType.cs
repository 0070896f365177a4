namespace Welrotec.Compliance.Importer.DDMIAgent
{
    /// <summary>
    /// Different type of messages.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// An error message.
        /// </summary>
        Error = 1,

        /// <summary>
        /// warning message.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Informational message.
        /// </summary>
        Informational = 3
    }
}
