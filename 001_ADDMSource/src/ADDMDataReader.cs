/*
 * Reads an ADDM XML query result, from a file or from an HTTP query, as a forward-only
 * DbDataReader. A constructor opens the stream, Initialize checks the root element, and ReadSchema
 * turns the headings into MetaColumn entries, renamed and typed by the optional column
 * definitions. Rows are then parsed lazily, one "row" element per Read call, into RowValue string
 * slots. Values stay as text until GetValue or an indexer converts them through the column's
 * deserializer. The two column tables are set once during construction and shared by all
 * accessors, while _currentRow changes with each Read and is cleared by Close.
 */
using GalveTix.Compliance.Importer.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace ADDMSource
{
    public class ADDMDataReader : DbDataReader
    {
        /// <summary>
        /// Element names the parser expects: a "results" root whose "result" child holds "headings"
        /// of "heading" elements followed by "row" elements.
        /// </summary>
        public const string ROOT = "results";
        public const string RESULT_ROOT = "result";
        public const string META_ROOT = "headings";
        public const string META_COL = "heading";
        public const string ROW = "row";

        /// <summary>
        /// A null, empty or whitespace name throws ArgumentException before any file access. If the
        /// header does not parse, the reader is closed and the file stream disposed before the
        /// exception is rethrown, so the caller never receives a half-built reader.
        /// </summary>
        public ADDMDataReader(string filename, Dictionary<string, ADDMColumnDefinition> columnDefs = null)
        {
            if (string.IsNullOrWhiteSpace(filename)) throw new ArgumentException("Filename required", "filename");

            _stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            try { Initialize(new BufferedStream(_stream), columnDefs); }
            catch { Close(); _stream.Dispose(); throw; }
        }

        /// <summary>
        /// Runs the query over HTTP and parses the returned body; the same close-and-dispose path
        /// runs when the header does not parse.
        /// </summary>
        public ADDMDataReader(string protocol, string server, string username, string password, int timeout, string query, bool httpsCheckServerCertificate, Dictionary<string, ADDMColumnDefinition> columnDefs = null)
        {
            _stream = HTTPStream(protocol, server, username, password, timeout, query, httpsCheckServerCertificate);
            try { Initialize(new BufferedStream(_stream), columnDefs); }
            catch { Close(); _stream.Dispose(); throw; }
        }

        /// <summary>
        /// Returns "Version.Release" from the first row of a LOOKUP VERSION query, e.g. Version 11
        /// and Release 2 give "11.2". With no rows or no Version column the result is empty; if
        /// only Release is missing, the Version text alone is returned because it was assigned
        /// before the Release lookup threw.
        /// </summary>
        public static string ADDMServerVersion(string protocol, string server, string username, string password, int timeout, bool httpsCheckServerCertificate)
        {
            string serverVersion = "";
            using (var reader = new ADDMDataReader(protocol, server, username, password, timeout, "LOOKUP VERSION", httpsCheckServerCertificate))
            {
                if (reader.Read())
                {
                    try
                    {
                        serverVersion = reader["Version"].ToString();
                        serverVersion += "." + reader["Release"].ToString();
                    }
                    catch
                    {
                        // Version column not returned
                    }
                }
            }

            return serverVersion;
        }

        public static Stream HTTPStream(string protocol, string server, string username, string password, int timeout, string query, bool httpsCheckServerCertificate)
        {
            Stream stream = null;
            // The query and credentials are percent-escaped into the query string, so "LOOKUP
            // VERSION" travels as "LOOKUP%20VERSION".
            var url = protocol + "://" + server + "/ui/api/XmlApi?query=" + Uri.EscapeDataString(query) + "&username=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password);

            // ServicePointManager is process-wide, so this setting applies to every later
            // connection in the process, not just this request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            var request = HttpWebRequestFactoryWrapper.Create(url);
            if (!httpsCheckServerCertificate)
            {
                // ignore ssl check for this request only
                request.ServerCertificateValidationCallback = delegate { return true; };
            }
            request.Method = "GET";
            request.Accept = "text/xml";
            request.KeepAlive = false;
            // timeout is given in seconds and the request takes milliseconds, so 30 becomes 30000.
            request.Timeout = timeout * 1000;

            // Get response.
            using (IHttpWebResponse response = request.GetResponse())
                stream = new ADDMQueryResultStream(response.GetResponseStream());

            // fix invalid xml if required
            IXmlResponseValidator responseValidator = new XmlResponseValidator();
            // The stream handed in is an ADDMQueryResultStream, which copied the whole body into
            // memory while the response was still open and throws ADDMDataException on its first
            // read if the body starts with one of its error marker characters; the stream returned
            // here is what gets parsed.
            stream = responseValidator.ValidateAndFixXml(stream);

            return stream;
        }

        /// <summary>
        /// Position of the stream opened by a constructor; because XmlReader pulls through a
        /// BufferedStream, this can run ahead of the rows already returned.
        /// </summary>
        public long BytesRead
        {
            get { return _stream == null ? 0 : _stream.Position; }
        }

        private void Initialize(BufferedStream inputstream, Dictionary<string, ADDMColumnDefinition> columnDefs)
        {
            // CloseInput makes closing _reader also close the BufferedStream and the stream
            // beneath it, which is how Close releases the input.
            XmlReaderSettings settings = new XmlReaderSettings() { CloseInput = true };
            _reader = XmlReader.Create(inputstream, settings);

            // IsStartElement first skips the XML declaration and whitespace, so only the first
            // element's name is checked.
            if (!_reader.IsStartElement(ADDMDataReader.ROOT))
                throw new ADDMDataException("Invalid format: expected \"results\", encountered root element \"" + _reader.Name + "\"");

            // Steps into "results"; a first child other than "result" yields a reader with zero
            // columns whose Read always returns false.
            _reader.Read();
            if (!_reader.IsStartElement(ADDMDataReader.RESULT_ROOT))
            {
                _dataRows = null;
                _indexedColumns = new MetaColumn[0];
                _namedColumns = new Dictionary<string, MetaColumn>();
                return;
            }

            // Headings must be consumed first: the row enumeration starts where ReadSchema leaves
            // the XML reader, and each RowValue is sized by the column count it sets.
            ReadSchema(columnDefs);

            // begin the data enumeration
            _dataRows = _reader.ReadElements(ADDMDataReader.ROW).Select(e => new RowValue(e, _indexedColumns.Length)).GetEnumerator();
        }

        /// Metadata defines the available columns in the result dataset.
        private void ReadSchema(Dictionary<string, ADDMColumnDefinition> columnDefs)
        {
            // Moves from "result" to its first child, which must be "headings".
            _reader.Read();
            if (!_reader.IsStartElement(ADDMDataReader.META_ROOT))
                throw new ADDMDataException("Invalid format: expected \"" + META_ROOT + "\", encountered element \"" + _reader.Name + "\"");

            var metaColumns = new List<MetaColumn>();

            // Counts headings in document order; the count becomes each column's zero-based
            // ordinal.
            int col = 0;
            foreach (var fld in _reader.ReadChildren(ADDMDataReader.META_COL))
            {
                // A heading whose text is a key in columnDefs takes that definition's destination
                // name, size and type name; e.g. heading "host" with FieldDest "HostName",
                // DataSize 64 and "System.String" becomes column "HostName" of width 64.
                if (columnDefs != null && columnDefs.ContainsKey(fld.Value))
                {
                    var def = columnDefs[fld.Value];
                    metaColumns.Add(new MetaColumn(col.ToString(), def.FieldDest, def.DataSize.ToString(), def.DataType));
                }
                else
                {
                    // Headings without a definition keep their text as name and become
                    // 255-character strings; the warning is only logged when a dictionary was
                    // passed, so passing none reads every column this way without logging.
                    metaColumns.Add(new MetaColumn(col.ToString(), fld.Value, "255", "System.String"));

                    if (columnDefs != null)
                        Logger.LogMessage(MessageType.Warning, "WARNING: no column definition for \"{0}\"", fld.Value);
                }
                col++;
            }

            // Ordinals come from col, so the sort keeps document order and array position i holds
            // ordinal i, which CheckOrdinal and RowValue indexing rely on.
            _indexedColumns = metaColumns.OrderBy(m => m.Ordinal).ToArray();

            // Duplicate names overwrite, so a repeated name resolves to the last column carrying
            // it.
            _namedColumns = new Dictionary<string, MetaColumn>();
            foreach (var metaColumn in _indexedColumns)
                _namedColumns[metaColumn.Name] = metaColumn;
        }

        /// <summary>
        /// Valid ordinals run from 0 to FieldCount - 1; with zero columns every ordinal is
        /// rejected.
        /// </summary>
        private void CheckOrdinal(int ordinal)
        {
            if (ordinal < 0 || ordinal >= _indexedColumns.Length)
                throw new ArgumentOutOfRangeException("ordinal", ordinal, "The requested column ordinal does not exist");
        }

        private void CheckName(string name)
        {
            if (!_namedColumns.ContainsKey(name))
                throw new ArgumentOutOfRangeException("name", name, "The requested column name does not exist");
        }

        private void EnsureCurrentRow()
        {
            if (_currentRow == null)
                throw new InvalidOperationException("There is no current row in the reader. Call Read() to check if rows are available.");
        }

        /// <summary>
        /// MoveNext parses the next "row" element; at the end, or when there was no "result"
        /// element, the current row becomes null and false is returned.
        /// </summary>
        public override bool Read()
        {
            bool hasData = false;
            if (_dataRows != null)
                hasData = _dataRows.MoveNext();

            _currentRow = hasData ? _dataRows.Current : null;
            return hasData;
        }

        /// <summary>
        /// The stored text is converted on every call, not cached, and a void or null cell gives
        /// null. A conversion failure becomes ADDMDataException carrying the raw text (or "NULL"),
        /// ordinal, name, size and type name, with the original as inner exception.
        /// </summary>
        public override object GetValue(int ordinal)
        {
            CheckOrdinal(ordinal);
            try
            {
                return _indexedColumns[ordinal].Deserialize(_currentRow[ordinal]);
            }
            catch (Exception ex)
            {
                throw new ADDMDataException(string.Format(Properties.Resources.ADDMDataExceptionConversion, _currentRow[ordinal] ?? "NULL", _indexedColumns[ordinal].Ordinal, _indexedColumns[ordinal].Name, _indexedColumns[ordinal].Size, _indexedColumns[ordinal].DataType.FullName), ex);
            }
        }

        /// <summary>
        /// Converts the first p_Values.Length columns of the current row; an array longer than
        /// FieldCount throws, a shorter one receives only that prefix, and conversion errors are
        /// not wrapped as in GetValue.
        /// </summary>
        public override int GetValues(object[] p_Values)
        {
            if (p_Values.Length > _indexedColumns.Length)
                throw new ArgumentException("The size of given array must equal the number of columns in the data reader", "values");

            for (int i = 0; i < p_Values.Length; i++)
                p_Values[i] = _indexedColumns[i].Deserialize(_currentRow[i]);

            return p_Values.Length;
        }

        /// <summary>
        /// True when the cell element was named void or null, or was absent from a short row.
        /// </summary>
        public override bool IsDBNull(int ordinal)
        {
            return false == _currentRow.HasValue(ordinal);
        }

        /// <summary>
        /// Names are the column names after renaming, i.e. FieldDest when a definition matched
        /// rather than the source heading; an unknown name throws ArgumentOutOfRangeException.
        /// </summary>
        public override object this[string name]
        {
            get
            {
                CheckName(name);
                return GetValue(_namedColumns[name].Ordinal);
            }
        }

        public override object this[int ordinal]
        {
            get { return this.GetValue(ordinal); }
        }

        /// <summary>
        /// A second call does nothing because _reader is already null; closing the XmlReader also
        /// closes the input through CloseInput.
        /// </summary>
        public override void Close()
        {
            if (_reader != null)
            {
                // XmlReader.Close doesn't throw anything, but it might in the future
                try { _reader.Close(); }
                catch { }
                _reader = null;
                _currentRow = null;
            }
        }

        public override bool IsClosed
        {
            get { return _reader == null; }
        }

        public override int RecordsAffected
        {
            get { return 0; }
        }

        public override int Depth
        {
            get { return 0; }
        }

        public override bool HasRows
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Zero for input without a "result" element.
        /// </summary>
        public override int FieldCount
        {
            get { return _indexedColumns.Length; }
        }

        public override Type GetFieldType(int ordinal)
        {
            CheckOrdinal(ordinal);
            return _indexedColumns[ordinal].DataType;
        }

        public override string GetName(int ordinal)
        {
            CheckOrdinal(ordinal);
            return _indexedColumns[ordinal].Name;
        }

        public override int GetOrdinal(string name)
        {
            CheckName(name);
            return _namedColumns[name].Ordinal;
        }

        /// <summary>
        /// One row per column, in ordinal order, giving ordinal, name, size and Type.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            DataTable metaTable = new DataTable("ColumnMetaData");
            DataColumnCollection metaCols = metaTable.Columns;
            metaCols.Add("ColumnOrdinal", typeof(int));
            metaCols.Add("ColumnName", typeof(string));
            metaCols.Add("ColumnSize", typeof(int));
            metaCols.Add("DataType", typeof(Type));

            foreach (var col in _indexedColumns)
            {
                DataRow metaRow = metaTable.NewRow();
                metaRow["ColumnOrdinal"] = col.Ordinal;
                metaRow["ColumnName"] = col.Name;
                metaRow["ColumnSize"] = col.Size;
                metaRow["DataType"] = col.DataType;
                metaTable.Rows.Add(metaRow);
            }

            return metaTable;
        }

        /// <summary>
        /// Only one result set exists, so this closes the reader and reports no further results.
        /// </summary>
        public override bool NextResult()
        {
            this.Close();
            return false;
        }

        /// <summary>
        /// DbEnumerator drives this reader through Read and exposes each row as a record.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }

        /// <summary>
        /// This and the other typed getters unbox GetValue's result directly, so the column's
        /// DataType must match exactly: GetInt64 on an Int32 column throws InvalidCastException,
        /// and a null cell throws NullReferenceException for value types.
        /// </summary>
        public override bool GetBoolean(int ordinal)
        {
            return (bool)GetValue(ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return (byte)GetValue(ordinal);
        }

        public override long GetBytes(int ordinal, long p_DataOffset, byte[] b_Buffer, int b_BufferOffset, int p_Length)
        {
            throw new NotImplementedException();
        }

        public override char GetChar(int ordinal)
        {
            return (char)GetValue(ordinal);
        }

        public override long GetChars(int ordinal, long p_DataOffset, char[] b_Buffer, int b_BufferOffset, int p_Length)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Short type name, e.g. "Int32" for System.Int32 and "DateTime" for ADDM.DateTime columns.
        /// </summary>
        public override string GetDataTypeName(int ordinal)
        {
            return GetFieldType(ordinal).Name;
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)GetValue(ordinal);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)GetValue(ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return (double)GetValue(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return (float)GetValue(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return (Guid)GetValue(ordinal);
        }

        public override short GetInt16(int ordinal)
        {
            return (short)GetValue(ordinal);
        }

        public override int GetInt32(int ordinal)
        {
            return (int)GetValue(ordinal);
        }

        public override long GetInt64(int ordinal)
        {
            return (long)GetValue(ordinal);
        }

        public override string GetString(int ordinal)
        {
            return (string)GetValue(ordinal);
        }

        /// <summary>
        /// Raw stream opened by a constructor; read by BytesRead and disposed when initialisation
        /// fails.
        /// </summary>
        private Stream _stream;
        /// <summary>
        /// Null once closed; IsClosed tests exactly this.
        /// </summary>
        private XmlReader _reader;

        /// <summary>
        /// Column metadata together with the function that turns a cell's text into the column's
        /// DataType.
        /// </summary>
        private class MetaColumn
        {
            /// <summary>
            /// Ordinal and size arrive as text and are parsed with XmlConvert.ToInt32.
            /// "ADDM.DateTime" maps to DateTime with its own parser; any other name goes through
            /// Type.GetType, so it must resolve (e.g. "System.Int32") and its type must have a
            /// deserializer in Converters, or construction throws.
            /// </summary>
            public MetaColumn(string ordinal, string name, string size, string typeName)
            {
                this.Ordinal = XmlConvert.ToInt32(ordinal);
                this.Name = name;
                this.Size = XmlConvert.ToInt32(size);
                if (typeName.Equals("ADDM.DateTime"))
                {
                    this.DataType = Type.GetType("System.DateTime");
                    _des = ADDMDateTime;
                }
                else
                {
                    this.DataType = Type.GetType(typeName);
                    _des = Converters.DeserializerFor(this.DataType);
                }
            }

            /// <summary>
            /// Expects day name, month name, day, time and year. A single-digit day padded with an
            /// extra space leaves a space at index 8, which is removed so the text fits the single
            /// "d" specifier; a two-digit day puts a digit there and is left as is.
            /// </summary>
            static object ADDMDateTime(string s)
            {
                var dateFormat = "ddd MMM d HH:mm:ss yyyy";
                if (s.Length > 8 && s[8] == ' ')
                    s = s.Remove(8, 1);
                return DateTime.ParseExact(s, dateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
            }

            /// Ordinal is the column number indexed from zero.
            public int Ordinal { get; private set; }

            /// Name is the column name (heading)
            public string Name { get; private set; }

            /// Size is the width of the column.
            /// If DataType is a String then this is the maximum possible length.
            public int Size { get; private set; }

            /// The .Net type name of the column.
            public Type DataType { get; private set; }

            /// <summary>
            /// Converter chosen in the constructor; OverrideDeserializer can replace it.
            /// </summary>
            Func<string, object> _des;

            /// <summary>
            /// Null text from a void, null or missing cell gives null. String columns are cut to
            /// Size before conversion, e.g. a 300-character value in a 255-wide column returns its
            /// first 255 characters.
            /// </summary>
            public object Deserialize(string val)
            {
                if (val != null)
                {
                    // truncate to the column size if the DataType is string
                    if (DataType == typeof(string) && val.Length > Size)
                        return val.Remove(Size);
                    return _des(val);
                }
                return null;
            }

            /// <summary>
            /// Null is ignored, so the current converter stays in place.
            /// </summary>
            public void OverrideDeserializer(Func<string, object> overrideLambda)
            {
                if (overrideLambda != null)
                    _des = overrideLambda;
            }

            public override string ToString()
            {
                return string.Format("MetaColumn[{0}: Name={1} Size={2} DataType={3}]", Ordinal, Name, Size, DataType.FullName);
            }
        }

        /// <summary>
        /// Holds one row's cell texts by position.
        /// </summary>
        private class RowValue
        {
            /// <summary>
            /// Child elements are matched to columns by position, not name. A child named void or
            /// null leaves its slot null, children past columnCount are dropped, and a row with
            /// fewer children leaves the remaining slots null.
            /// </summary>
            public RowValue(XElement element, int columnCount)
            {
                _values = new string[columnCount];
                int i = 0;
                foreach (var child in element.Elements())
                {
                    if (i < columnCount && false == child.Name.LocalName.Equals("void") && false == child.Name.LocalName.Equals("null"))
                        _values[i] = child.Value;
                    i++;
                }
            }

            public string this[int ordinal]
            {
                get { return _values[ordinal]; }
            }

            /// <summary>
            /// False for void, null or missing cells; an ordinal outside the array throws
            /// IndexOutOfRangeException.
            /// </summary>
            public bool HasValue(int ordinal)
            {
                return _values[ordinal] != null;
            }

            string[] _values;
        }

        /// <summary>
        /// Columns by ordinal, set once during construction; empty when there is no "result"
        /// element.
        /// </summary>
        MetaColumn[] _indexedColumns;
        /// <summary>
        /// Columns by name, built from _indexedColumns.
        /// </summary>
        Dictionary<string, MetaColumn> _namedColumns;
        /// <summary>
        /// Lazy row source; null when the input has no "result" element.
        /// </summary>
        IEnumerator<RowValue> _dataRows;
        /// <summary>
        /// Row last returned by Read; null before the first Read, after the last row and after
        /// Close.
        /// </summary>
        RowValue _currentRow;
    }
}
