/*
 * Describes one staging table from either a table or a link element: its db-name, label and append
 * flag, plus a column list. A table element takes its columns from nested column elements. A link
 * element instead gets two fixed Guid columns. Any other element name leaves DataType null and
 * Columns empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Welrotec.Importer.Staging.HPuCMDB {
    public class SettingsTable
    {
        public string TableName { get; set; }
        public string DataType { get; set; }
        public string Label { get; set; }
        public bool Append { get; set; }
        /// <summary>
        /// This is a public field, not a property, and it stays null when the constructor gets a
        /// null node.
        /// </summary>
        public List<uCMDBColumnDefinition>  Columns;

        public SettingsTable(XElement p_Node)
        {
            if (p_Node != null)
            {
                // db-name and label are required, because a missing attribute makes Value throw.
                this.TableName = p_Node.Attribute("db-name").Value;
                this.Append = Settings.GetBoolAttribute(p_Node, "append", false);
                this.Label = p_Node.Attribute("label").Value;
                this.Columns = new List<uCMDBColumnDefinition>();

                if (p_Node.Name == "table")
                {
                    this.DataType = Settings.GetStringAttribute(p_Node, "data-type", "CI");
                    // Descendants also finds column elements nested below other children of this
                    // table.
                    IEnumerable<XElement> xcolumns = from column in p_Node.Descendants() where column.Name == "column" select column;
                    foreach (XElement xcolumn in xcolumns)
                    {
                        // Each column needs src, dest, data-size and data-type. Int32.Parse turns
                        // "255" into 255 but throws FormatException on a value such as "abc".
                        this.Columns.Add(new uCMDBColumnDefinition(xcolumn.Attribute("src").Value, xcolumn.Attribute("dest").Value, Int32.Parse(xcolumn.Attribute("data-size").Value), xcolumn.Attribute("data-type").Value));
                    }
                }
                else if (p_Node.Name == "link")
                {
                    this.DataType = Settings.GetStringAttribute(p_Node, "data-type", "Relation");
                    // A link always has exactly these two columns, sized 16 because a Guid takes
                    // 16 bytes.
                    this.Columns.Add(new uCMDBColumnDefinition("@End1", "End1", 16, "System.Guid"));
                    this.Columns.Add(new uCMDBColumnDefinition("@End2", "End2", 16, "System.Guid"));
                }
            }
        }

    }
}
