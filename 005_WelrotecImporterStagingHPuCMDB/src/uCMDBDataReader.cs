/*
 * Exposes CI or relation records from uCMDB topology maps as a forward-only DbDataReader, one
 * table per instance. The constructor builds column metadata from a SettingsTable, mapping each
 * destination column to a source property name and a .NET type. AddTopologyMap turns every node
 * whose label matches the table's label into a RowValue, converting and truncating each property
 * into a per-row array indexed by column ordinal. Callers construct, add one or more maps, then
 * call Read before any value access. The two metadata collections are shared by row building,
 * schema queries and every getter.
 */
using System;
using System.Xml;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using Welrotec.Importer.Staging.HPuCMDB.wrCMDB;

namespace Welrotec.Importer.Staging.HPuCMDB
{
    public class uCMDBDataReader : DbDataReader
    {
        private class MetaColumn
        {
            /// <summary>
            /// Ordinal and size arrive as strings and are parsed by XmlConvert.ToInt32, which
            /// throws on non-integer text; the type name goes through Type.GetType, so it must be a
            /// resolvable name such as "System.String" for the type switch in MapColumns to match.
            /// </summary>
            public MetaColumn(string p_Ordinal, string p_Name, string p_SourceName, string p_DataSize, string p_DataTypeName)
            {
                Ordinal = XmlConvert.ToInt32(p_Ordinal);
                Name = p_Name;
                SrcName = p_SourceName;
                Size = XmlConvert.ToInt32(p_DataSize);
                DataType = Type.GetType(p_DataTypeName);
            }
            public int Ordinal { get; private set; }
            public string Name { get; private set; }
            public string SrcName { get; private set; }
            public int Size { get; private set; }
            public Type DataType { get; private set; }
            public override string ToString()
            {
                return string.Format("MetaColumn[{0}: Name={1} SrcName={2} Size={3} DataType={4}]", Ordinal, Name, SrcName, Size, DataType.FullName);
            }
        }

        /// <summary>
        /// One materialised row; every value is converted once at construction so reads are plain
        /// array lookups.
        /// </summary>
        private class RowValue
        {
            /// <summary>
            /// Accepts only text that DateTime.TryParse reads under the current culture and that
            /// falls inside the SQL Server datetime range; for example "1700-05-01" parses but is
            /// below the lower bound, so the column stays null.
            /// </summary>
            private static bool IsValidSQLDateTime(string p_DateTime)
            {
                DateTime dt;
                bool isValid = false;
                if (DateTime.TryParse(p_DateTime, out dt))
                {
                    // 997 ms is the highest millisecond value the SQL Server datetime type can
                    // hold, hence the odd upper bound.
                    var lowDate = new DateTime(1753, 1, 1);
                    var highDate = new DateTime(9999, 12, 31, 23, 59, 59, 997);

                    if (dt >= lowDate && dt <= highDate)
                    {
                        isValid = true;
                    }
                }
                return isValid;
            }

            /// <summary>
            /// Indexed by MetaColumn.Ordinal; a null entry means the source had no usable value and
            /// is reported as DBNull.
            /// </summary>
            private object[] m_Values;
            /// <summary>
            /// Fills m_Values for every configured column, first from the fixed identity fields
            /// (ID, relation ends, type) and otherwise from the typed property arrays keyed by
            /// property name. Properties absent from the source leave the slot null rather than
            /// failing the row.
            /// </summary>
            private void MapColumns(string p_ID, string p_End1, string p_End2, string p_Type, CIProperties p_Props, Dictionary<string, MetaColumn> p_NamedColumns)
            {
                // The array length is the number of named columns, so every ordinal must be
                // smaller than that count; Initialize assigns ordinals 0..n-1 to keep this true.
                m_Values = new object[p_NamedColumns.Count];
                var l_StrProps = new Dictionary<string, StrProp>();
                var l_IntProps = new Dictionary<string, IntProp>();
                var l_LongProps = new Dictionary<string, LongProp>();
                var l_FloatProps = new Dictionary<string, FloatProp>();
                var l_DateProps = new Dictionary<string, DateProp>();
                var l_BooleanProps = new Dictionary<string, BooleanProp>();

                // ToDictionary throws ArgumentException if the source carries two properties of
                // the same kind with the same name; missing or empty arrays keep the empty
                // dictionaries so the lookups below simply miss.
                if ((p_Props != null) && (p_Props.strProps != null) && (p_Props.strProps.Length > 0))
                    l_StrProps = p_Props.strProps.ToDictionary(p => p.name, p => p);
                if ((p_Props != null) && (p_Props.intProps != null) && (p_Props.intProps.Length > 0))
                    l_IntProps = p_Props.intProps.ToDictionary(p => p.name, p => p);
                if ((p_Props != null) && (p_Props.longProps != null) && (p_Props.longProps.Length > 0))
                    l_LongProps = p_Props.longProps.ToDictionary(p => p.name, p => p);
                if ((p_Props != null) && (p_Props.floatProps != null) && (p_Props.floatProps.Length > 0))
                    l_FloatProps = p_Props.floatProps.ToDictionary(p => p.name, p => p);
                if ((p_Props != null) && (p_Props.dateProps != null) && (p_Props.dateProps.Length > 0))
                    l_DateProps = p_Props.dateProps.ToDictionary(p => p.name, p => p);
                if ((p_Props != null) && (p_Props.booleanProps != null) && (p_Props.booleanProps.Length > 0))
                    l_BooleanProps = p_Props.booleanProps.ToDictionary(p => p.name, p => p);

                foreach (string l_FullyQualifiedColumnName in p_NamedColumns.Keys)
                {
                    var column = p_NamedColumns[l_FullyQualifiedColumnName];
                    // A failed Guid.TryParse leaves Guid.Empty in the out value, so an unparseable
                    // ID is stored as Guid.Empty, not null.
                    if (column.SrcName == "@ID" && (p_ID != null))
                    {
                        Guid theGuid = Guid.Empty;
                        Guid.TryParse(p_ID, out theGuid);
                        m_Values[column.Ordinal] = theGuid;
                    }
                    // The @ID test above is separate from this else-if chain, so an @ID column
                    // also reaches the type switch, which keeps the Guid unless a property
                    // literally named "@ID" exists.
                    if (column.SrcName == "@End1" && (p_End1 != null))
                    {
                        Guid theGuid = Guid.Empty;
                        Guid.TryParse(p_End1, out theGuid);
                        m_Values[column.Ordinal] = theGuid;
                    }
                    else if (column.SrcName == "@End2" && (p_End2 != null))
                    {
                        Guid theGuid = Guid.Empty;
                        Guid.TryParse(p_End2, out theGuid);
                        m_Values[column.Ordinal] = theGuid;
                    }
                    else if (column.SrcName == "@Type" && (p_Type != null))
                    {
                        // Truncates to the configured size; with Size 5, a type of "node_x" is
                        // stored as "node_".
                        m_Values[column.Ordinal] = (p_Type.Length > column.Size) ? p_Type.Substring(0, column.Size) : p_Type;
                    }
                    else
                    {
                        // Type.ToString returns the full name, so only these exact framework types
                        // are accepted; any other configured type reaches the default branch.
                        switch (column.DataType.ToString())
                        {
                            case "System.String":
                                if (l_StrProps.ContainsKey(column.SrcName))
                                {
                                    string theString = l_StrProps[column.SrcName].value;
                                    // Remove(Size) keeps the first Size characters; shorter
                                    // strings are stored unchanged.
                                    if (theString.Length > column.Size)
                                        theString = theString.Remove(column.Size);
                                    m_Values[column.Ordinal] = theString;
                                }
                                else if (l_DateProps.ContainsKey(column.SrcName))
                                {
                                    // A string column can also be fed from a date property; the
                                    // original text is kept, but only when it lies in the SQL date
                                    // range.
                                    string theDate = l_DateProps[column.SrcName].value;
                                    if (IsValidSQLDateTime(theDate)) m_Values[column.Ordinal] = theDate;
                                }
                                break;

                            case "System.Guid":
                                if (l_StrProps.ContainsKey(column.SrcName))
                                {
                                    Guid theGuid = Guid.Empty;
                                    Guid.TryParse(l_StrProps[column.SrcName].value, out theGuid);
                                    m_Values[column.Ordinal] = theGuid;
                                }
                                break;

                            case "System.Int32":
                                if (l_IntProps.ContainsKey(column.SrcName))
                                {
                                    object theIntObject = l_IntProps[column.SrcName].value;
                                    if (theIntObject.GetType() == typeof(String))
                                    {
                                        // Text that is not a valid Int32 becomes 0 because
                                        // TryParse resets the out value on failure.
                                        int theInt = 0;
                                        Int32.TryParse(l_IntProps[column.SrcName].value, out theInt);
                                        m_Values[column.Ordinal] = theInt;
                                    }
                                    else if (theIntObject.GetType() == typeof(int))
                                    {
                                        m_Values[column.Ordinal] = theIntObject;
                                    }
                                }
                                break;

                            case "System.Int64":
                                if (l_LongProps.ContainsKey(column.SrcName))
                                {
                                    m_Values[column.Ordinal] = l_LongProps[column.SrcName].value;
                                }
                                break;
                            case "System.Double":
                                if (l_FloatProps.ContainsKey(column.SrcName))
                                {
                                    m_Values[column.Ordinal] = l_FloatProps[column.SrcName].value;
                                }
                                break;

                            case "System.DateTime":
                                if (l_DateProps.ContainsKey(column.SrcName))
                                {
                                    string theDate = l_DateProps[column.SrcName].value;
                                    // Validation runs first, so DateTime.Parse here sees text
                                    // already accepted by TryParse and within range.
                                    if (IsValidSQLDateTime(theDate))
                                        m_Values[column.Ordinal] = DateTime.Parse(theDate);
                                }
                                break;

                            case "System.Boolean":
                                if (l_BooleanProps.ContainsKey(column.SrcName))
                                {
                                    m_Values[column.Ordinal] = l_BooleanProps[column.SrcName].value;
                                }
                                break;

                            default:
                                // An unsupported column type throws while the row is being built,
                                // which aborts the whole AddTopologyMap call.
                                throw new uCMDBDataException(string.Format(Properties.Resources.uCMDBDataExceptionUnexpectedColumnType, column.DataType, column.Name));
                        }
                    }
                }
            }

            public RowValue(CI p_CI, Dictionary<string, MetaColumn> p_NamedColumns)
            {
                MapColumns(p_CI.ID.Value, null, null, p_CI.type, p_CI.props, p_NamedColumns);
            }

            /// <summary>
            /// Relation IDs and both end IDs are dereferenced without null checks, unlike the CI
            /// path in AddTopologyMap.
            /// </summary>
            public RowValue(Relation p_Relation, Dictionary<string, MetaColumn> p_NamedColumns)
            {
                MapColumns(p_Relation.ID.Value, p_Relation.end1ID.Value, p_Relation.end2ID.Value, p_Relation.type, p_Relation.props, p_NamedColumns);
            }

            public object this[int p_Ordinal]
            {
                get { return m_Values[p_Ordinal]; }
            }

            public bool HasValue(int p_Ordinal) => m_Values[p_Ordinal] != null;
        }

        #region Private Variables
        /// <summary>
        /// Copied from the SettingsTable; m_DataType selects CI or relation handling and m_Label
        /// selects which topology nodes belong to this table.
        /// </summary>
        private string m_TableName = "";
        private string m_DataType = "";
        private string m_Label = "";

        /// <summary>
        /// Columns by ordinal for positional access, and the same objects by destination name for
        /// name lookups.
        /// </summary>
        MetaColumn[] m_IndexedColumns;
        Dictionary<string, MetaColumn> m_NamedColumns;

        /// <summary>
        /// m_DataRows accumulates across AddTopologyMap calls; the enumerator is what Read
        /// advances.
        /// </summary>
        IEnumerator<RowValue> m_DataRowEnumerator;
        List<RowValue> m_DataRows;

        /// <summary>
        /// Null before the first Read, after the last row and after Close; IsClosed and
        /// EnsureCurrentRow rely on this.
        /// </summary>
        RowValue m_CurrentRow;
        #endregion

        /// <summary>
        /// Only stores settings and builds metadata; no rows exist until AddTopologyMap is called.
        /// </summary>
        public uCMDBDataReader(SettingsTable p_Table)
        {
            m_TableName = p_Table.TableName;
            m_DataType = p_Table.DataType;
            m_Label = p_Table.Label;
            Initialize(p_Table);
        }

        /// <summary>
        /// Assigns ordinals in the order the settings list the columns, so ordinal 0 is the first
        /// configured column.
        /// </summary>
        public void Initialize(SettingsTable p_Table)
        {
            // create the meta column collections
            var columnMetaData = new List<MetaColumn>();
            int columnOrdinal = 0;
            foreach (var col in p_Table.Columns)
            {
                // Name comes from FieldDest and SrcName from FieldSrc, so readers look columns up
                // by destination name while row building matches on source name.
                columnMetaData.Add(new MetaColumn(columnOrdinal.ToString(), col.FieldDest, col.FieldSrc, col.DataSize.ToString(), col.DataType));
                columnOrdinal++;
            }

            // Now create the collections of meta columns and sort to ensure the ordinal sequence
            m_IndexedColumns = columnMetaData.OrderBy(m => m.Ordinal).ToArray();

            m_NamedColumns = new Dictionary<string, MetaColumn>();
            // Now create the lookup collection of meta columns by column name
            foreach (var column in m_IndexedColumns)
            {
                // Indexer assignment instead of Add, so a repeated destination name keeps the
                // later column in the name lookup rather than throwing.
                m_NamedColumns[column.Name] = column;
            }
        }

        /// <summary>
        /// Appends the rows of one topology map and resets the enumerator over all rows collected
        /// so far, so a later call makes Read start again from the first row. An empty node array
        /// returns early and leaves the existing enumerator untouched. A data type other than "CI"
        /// or "Relation" (case-sensitive) throws here, not in the constructor.
        /// </summary>
        public void AddTopologyMap(TopologyMap p_TopologyMap)
        {
            // Created lazily so that several maps can be added to the same list.
            if (m_DataRows == null)
            {
                m_DataRows = new List<RowValue>();
            }

            // Determine what type of data in the dataReader
            if (m_DataType == "CI")
            {
                // Get the data from the Node collection where the node label matches this table's label
                if (p_TopologyMap.CINodes == null || p_TopologyMap.CINodes.Length == 0)
                {
                    return;
                }

                foreach (var node in p_TopologyMap.CINodes)
                {
                    // Only nodes whose label equals this table's label contribute rows; the
                    // comparison is ordinal and case-sensitive.
                    if (node.label == m_Label && node.CIs != null)
                    {
                        foreach (var aci in node.CIs)
                        {
                            // CIs without an ID or without properties are skipped rather than
                            // producing empty rows.
                            if (aci.ID != null && aci.props != null)
                            {
                                m_DataRows.Add(new RowValue(aci, m_NamedColumns));
                            }
                        }
                    }
                }
                // Prepare to read the data
                m_DataRowEnumerator = m_DataRows.GetEnumerator();
            }
            else if (m_DataType == "Relation")
            {
                // Get the data from the relation Node collection where the node label matches this table's label
                if (p_TopologyMap.relationNodes == null || p_TopologyMap.relationNodes.Length == 0)
                {
                    return;
                }

                foreach (var node in p_TopologyMap.relationNodes)
                {
                    if (node.label == m_Label && node.relations != null)
                    {
                        foreach (var relation in node.relations)
                        {
                            // Relations are added without the ID and props checks applied to CIs.
                            m_DataRows.Add(new RowValue(relation, m_NamedColumns));
                        }
                    }
                }
                // Prepare to read the data
                m_DataRowEnumerator = m_DataRows.GetEnumerator();
            }
            else
            {
                throw new uCMDBDataException(string.Format(Properties.Resources.uCMDBDataExceptionUnexpectedDataType, m_DataType, m_TableName));
            }
        }

        #region Private Methods

        /// <summary>
        /// Shared argument guards that give getters ArgumentOutOfRangeException or
        /// InvalidOperationException instead of raw index or key errors.
        /// </summary>
        private void CheckOrdinal(int ordinal)
        {
            if (ordinal < 0 || ordinal >= m_IndexedColumns.Length)
            {
                throw new ArgumentOutOfRangeException("ordinal", ordinal, "The requested column ordinal does not exist");
            }
        }

        private void CheckName(string name)
        {
            if (!m_NamedColumns.ContainsKey(name))
            {
                throw new ArgumentOutOfRangeException("name", name, "The requested column name does not exist");
            }
        }

        private void EnsureCurrentRow()
        {
            if (m_CurrentRow == null)
            {
                throw new InvalidOperationException("There is no current row in the reader. Call Read() to check if rows are available.");
            }
        }

        #endregion

        #region Public Overrides

        /// <summary>
        /// Returns false when no map supplied rows, since the enumerator is still null then.
        /// </summary>
        public override bool Read()
        {
            bool hasNext = false;
            if (m_DataRowEnumerator != null)
            {
                hasNext = m_DataRowEnumerator.MoveNext();
            }
            // Clearing the current row on exhaustion makes IsClosed true and makes value getters
            // throw until rows are re-added.
            m_CurrentRow = hasNext ? m_DataRowEnumerator.Current : null;

            return hasNext;
        }

        /// <summary>
        /// The ordinal is checked before the current row, so a bad ordinal is reported even when no
        /// row is loaded.
        /// </summary>
        public override object GetValue(int ordinal)
        {
            CheckOrdinal(ordinal);
            EnsureCurrentRow();

            try
            {
                return m_CurrentRow[ordinal];
            }
            catch (Exception cex)
            {
                // Wraps the failure with the stored value (or "NULL"), ordinal, name, size and
                // type of the column to identify the failing field.
                throw new uCMDBDataException(string.Format(Properties.Resources.uCMDBDataExceptionConversion,
                                                           (m_CurrentRow[ordinal] == null) ? ("NULL") : (m_CurrentRow[ordinal]),
                                                           m_IndexedColumns[ordinal].Ordinal,
                                                           m_IndexedColumns[ordinal].Name,
                                                           m_IndexedColumns[ordinal].Size,
                                                           m_IndexedColumns[ordinal].DataType.FullName), cex);
            }
        }

        public override int GetValues(object[] p_Values)
        {
            // An array shorter than the column count is filled partly; the return value is the
            // number of values copied.
            if (p_Values.Length > m_IndexedColumns.Length)
            {
                throw new ArgumentException("The size of given array must equal the number of columns in the data reader", "values");
            }

            // Reads the current row directly, so Read must have returned true first.
            for(int i = 0; i < p_Values.Length; ++i)
            {
                p_Values[i] = m_CurrentRow[i];
            }

            return p_Values.Length;
        }

        /// <summary>
        /// Null slots come from missing, invalid or out-of-range source values; no ordinal check is
        /// done here.
        /// </summary>
        public override bool IsDBNull(int ordinal)
        {
            return !m_CurrentRow.HasValue(ordinal);
        }

        /// <summary>
        /// The name is the destination column name, resolved to its ordinal and then routed through
        /// GetValue with the same checks.
        /// </summary>
        public override object this[string name]
        {
            get
            {
                CheckName(name);
                return GetValue(m_NamedColumns[name].Ordinal);
            }
        }

        public override object this[int ordinal]
        {
            get
            {
                return GetValue(ordinal);
            }
        }

        /// <summary>
        /// Only drops the current row; the collected rows and enumerator stay, so a later Read
        /// continues with the next row.
        /// </summary>
        public override void Close()
        {
            m_CurrentRow = null;
        }

        /// <summary>
        /// Derived from the current row, so this is also true before the first Read and after the
        /// last row.
        /// </summary>
        public override bool IsClosed
        {
            get
            {
                return m_CurrentRow == null;
            }
        }

        /// <summary>
        /// Read-only data with a single level, so both report zero.
        /// </summary>
        public override int RecordsAffected
        {
            get
            {
                return 0;
            }
        }

        public override int Depth
        {
            get
            {
                return 0;
            }
        }

        public override bool HasRows
        {
            get
            {
                // True once any row matched this table's label.
                return m_DataRows != null && m_DataRows.Count > 0;
            }
        }

        public override int FieldCount
        {
            get
            {
                return m_IndexedColumns.Length;
            }
        }

        public override Type GetFieldType(int ordinal)
        {
            CheckOrdinal(ordinal);
            return m_IndexedColumns[ordinal].DataType;
        }

        public override string GetName(int ordinal)
        {
            CheckOrdinal(ordinal);
            return m_IndexedColumns[ordinal].Name;
        }

        public override int GetOrdinal(string name)
        {
            CheckName(name);
            return m_NamedColumns[name].Ordinal;
        }

        /// <summary>
        /// The schema carries only ordinal, name, size and type, taken straight from the metadata.
        /// </summary>
        public override DataTable GetSchemaTable()
        {           
            var tbl = new DataTable("ColumnMetaData");
            var cols = tbl.Columns;
            cols.Add(new DataColumn("ColumnOrdinal", typeof(int)));
            cols.Add(new DataColumn("ColumnName", typeof(string)));
            cols.Add(new DataColumn("ColumnSize", typeof(int)));
            cols.Add(new DataColumn("DataType", typeof(Type)));

            foreach(var column in m_IndexedColumns)
            {
                var row = tbl.NewRow();
                row["ColumnOrdinal"] = column.Ordinal;
                row["ColumnName"] = column.Name;
                row["ColumnSize"] = column.Size;
                row["DataType"] = column.DataType;
                tbl.Rows.Add(row);
            }

            return tbl;
        }

        /// <summary>
        /// Each reader holds a single result set, so there is never a next one.
        /// </summary>
        public override bool NextResult()
        {
            Close();
            return false;
        }

        /// <summary>
        /// DbEnumerator walks the rows by calling Read on this reader, so it shares and advances
        /// the same position.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }

        /// <summary>
        /// The typed getters unbox directly, so the stored type must match exactly; for example
        /// GetInt64 on a column holding a boxed Int32 throws InvalidCastException, and a null value
        /// type slot throws instead of returning a default.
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
        /// Returns the short type name, for example "Int32" rather than "System.Int32".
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
            return (Decimal)GetValue(ordinal);
        }

        public override Double GetDouble(int ordinal)
        {
            return (Double)GetValue(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return (float)GetValue(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return (Guid)GetValue(ordinal);
        }

        public override Int16 GetInt16(int ordinal)
        {
            return (Int16)GetValue(ordinal);
        }

        public override Int32 GetInt32(int ordinal)
        {
            return (Int32)GetValue(ordinal);
        }

        public override Int64 GetInt64(int ordinal)
        {
            return (Int64)GetValue(ordinal);
        }

        /// <summary>
        /// Unlike the value-type getters, a null slot comes back as a null string here rather than
        /// throwing.
        /// </summary>
        public override string GetString(int ordinal)
        {
            return (string)GetValue(ordinal);
        }

        #endregion
    }
}
