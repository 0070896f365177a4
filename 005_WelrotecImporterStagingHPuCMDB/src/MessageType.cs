namespace Welrotec.Importer.Staging.HPuCMDB
{
    /// <summary>
    /// Gets the type of the message.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Starts at 1, so default(MessageType) is 0 and matches no member; later members are 2, 3,
        /// 4.
        /// </summary>
        Informational = 1,
        Warning,
        Error,
        Progress
    }
}
