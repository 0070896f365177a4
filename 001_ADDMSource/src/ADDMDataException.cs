/*
 * Exception type for bad result format, failed queries and value conversion errors while reading
 * ADDM results; as a DbException it can be caught with other data provider errors.
 */
using System;
using System.Data.Common;

namespace ADDMSource
{
    public class ADDMDataException : DbException
    {
        public ADDMDataException()
        {
        }

        public ADDMDataException(string message)
            : base(message)
        {
        }

        public ADDMDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
