/*
 * Adapts a forward-only sequence of XElement values to IDataReader, so a consumer that pulls rows
 * one at a time and reads columns by position can consume XML. Read advances the shared
 * enumerator. The derived class's GetValue turns the current element into a column value. IsDBNull
 * and the integer indexer both route through GetValue, so returning null from GetValue is how a
 * column reports a database null. Close and Dispose end the enumeration once and set the flag that
 * IsClosed reports. The typed getters and the name, ordinal and schema members all throw
 * NotSupportedException, so columns can be read only by ordinal through GetValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.Linq;

namespace Welrotec.Compliance.Importer.DDMIAgent.Logic.XMLReaders
{
    /// <summary>
    /// Presents a stream of XML elements as a forward-only data reader for SqlBulkCopy. A derived
    /// reader sets m_xmlReader and m_enumerator and maps each element to columns in GetValue.
    /// </summary>
    internal abstract class BaseXMLReader : IDataReader
    {
        /// <summary>
        /// Kept for derived readers to use; Dispose here disposes only the enumerator, not this
        /// reader.
        /// </summary>
        protected XmlReader m_xmlReader;
        /// <summary>
        /// Must be assigned before the first Read or Dispose, since both dereference it without a
        /// null check.
        /// </summary>
        protected IEnumerator<XElement> m_enumerator;
        protected bool m_disposed;

        public abstract object GetValue(int i);

        public abstract int FieldCount { get; }

        /// <summary>
        /// Advances to the next element and returns false at the end of the stream.
        /// </summary>
        public virtual bool Read()
        {
            return m_enumerator.MoveNext();
        }

        public bool IsDBNull(int i)
        {
            // Only a C# null counts as a database null; DBNull.Value or an empty string returned
            // by GetValue is reported as a real value.
            return GetValue(i) == null;
        }

        public object this[int i]
        {
            get { return GetValue(i); }
        }

        public bool IsClosed
        {
            get { return m_disposed; }
        }

        public void Close()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            // Repeated Close or Dispose calls return here, so the enumerator is disposed at most
            // once.
            if (m_disposed)
            {
                return;
            }

            m_enumerator.Dispose();
            m_disposed = true;
        }

        /// <summary>
        /// Name lookup throws, so a consumer that maps columns by name instead of by ordinal fails
        /// here.
        /// </summary>
        public string GetName(int i) { throw new NotSupportedException(); }
        public int GetOrdinal(string name) { throw new NotSupportedException(); }
        public int Depth { get { throw new NotSupportedException(); } }
        public int RecordsAffected { get { throw new NotSupportedException(); } }
        public bool NextResult() { throw new NotSupportedException(); }
        public DataTable GetSchemaTable() { throw new NotSupportedException(); }
        public object this[string name] { get { throw new NotSupportedException(); } }
        public bool GetBoolean(int i) { throw new NotSupportedException(); }
        public byte GetByte(int i) { throw new NotSupportedException(); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
        public char GetChar(int i) { throw new NotSupportedException(); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
        public IDataReader GetData(int i) { throw new NotSupportedException(); }
        public string GetDataTypeName(int i) { throw new NotSupportedException(); }
        public DateTime GetDateTime(int i) { throw new NotSupportedException(); }
        public decimal GetDecimal(int i) { throw new NotSupportedException(); }
        public double GetDouble(int i) { throw new NotSupportedException(); }
        public Type GetFieldType(int i) { throw new NotSupportedException(); }
        public float GetFloat(int i) { throw new NotSupportedException(); }
        public Guid GetGuid(int i) { throw new NotSupportedException(); }
        public short GetInt16(int i) { throw new NotSupportedException(); }
        public int GetInt32(int i) { throw new NotSupportedException(); }
        public long GetInt64(int i) { throw new NotSupportedException(); }
        public string GetString(int i) { throw new NotSupportedException(); }
        public int GetValues(object[] values) { throw new NotSupportedException(); }
    }
}
