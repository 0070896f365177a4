namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// Numbering starts at 1, so 0 is not a defined value.
    /// </summary>
    public enum MessageType
    {
        Informational = 1,
        Warning,
        Error
    }
}
