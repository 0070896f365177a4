/*
 * Builds one import mapping from an XML element by reading its description, an optional query
 * element with its type, and an optional tables element whose table and link elements each become
 * a SettingsTable. Element lookups and attribute defaults go through Settings helpers. A null node
 * leaves every property null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Welrotec.Importer.Staging.HPuCMDB
{
    public class SettingsMapping
    {
        public string Description { get; set; }
        public string Query { get; set; }
        public string QueryType { get; set; }
        public string FileName { get; set; }
        public List<SettingsTable> Tables { get; set; }

        public SettingsMapping(XElement p_Node)
        {
            if (p_Node != null)
            {
                // The description attribute is required: XElement.Attribute returns null when it
                // is absent, so reading Value then throws NullReferenceException.
                this.Description = p_Node.Attribute("description").Value;

                XElement xquery = Settings.GetElement(p_Node, "query");
                if (xquery != null)
                {
                    this.Query = xquery.Value;
                    this.QueryType = Settings.GetStringAttribute(xquery, "type", "name");
                }

                XElement xtables = Settings.GetElement(p_Node, "tables");
                if (xtables != null)
                {
                    this.FileName = xtables.Attribute("filename").Value;

                    // Tables stays null when there is no tables element, so callers must allow for
                    // a null list as well as an empty one.
                    this.Tables = new List<SettingsTable>();
                    // Descendants searches every depth, so table and link elements nested inside
                    // other elements are also picked up, in document order.
                    IEnumerable<XElement> xtablelist = from table in xtables.Descendants() where table.Name == "table" || table.Name == "link" select table;
                    foreach (XElement xtable in xtablelist)
                    {
                        this.Tables.Add(new SettingsTable(xtable));
                    }
                }
            }
        }
    }
}
