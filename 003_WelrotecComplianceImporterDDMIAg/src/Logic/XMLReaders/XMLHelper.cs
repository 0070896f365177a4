/*
 * Provides two lookups over an element's direct children, both case-insensitive and both returning
 * null when nothing matches. GetChildElementValue returns the text of the first child with a given
 * local name. GetChildElementValueByName finds the first verinfo child whose name attribute
 * matches and returns its value attribute.
 */
using System;
using System.Xml.Linq;

namespace Welrotec.Compliance.Importer.DDMIAgent.Logic.XMLReaders
{
    internal static class XMLHelper
    {
        public static string GetChildElementValue(XElement p_Element, string p_Name)
        {
            foreach (XElement childElement in p_Element.Elements())
            {
                if (String.Equals(p_Name, childElement.Name.LocalName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return childElement.Value;
                }
            }
            return null;
        }

        public static string GetChildElementValueByName(XElement p_Element, string p_Name)
        {
            foreach (XElement childElement in p_Element.Elements("verinfo"))
            {
                if (String.Equals(p_Name, childElement.Attribute("name").Value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return childElement.Attribute("value").Value;
                }
            }
            return null;
        }

    }
}
