/*
 * Exception type for uCMDB data errors; because it derives from DbException, handlers that catch
 * DbException also catch it.
 */
using System.Data.Common;

namespace Welrotec.Importer.Staging.HPuCMDB
{
    public class uCMDBDataException : DbException
    {
        public uCMDBDataException()
        { }

        public uCMDBDataException(string message) : base(message)
        { }

        public uCMDBDataException(string message, System.Exception innerException) : base(message, innerException)
        { }
    }
}
