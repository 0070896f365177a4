using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace ADDMSource {
    internal static class XmlReaderExtensions {
        /// <summary>Parses element children from the reader's current element.</summary>
        /// <param name="baseReader">The XmlReader to read from.</param>
        /// <param name="elementName">The name of the children to read.</param>
        /// <returns>One XElement per child element.</returns>
        public static IEnumerable<XElement> ReadChildren(this XmlReader baseReader, string elementName) {
            // Disposing the subtree reader when enumeration ends leaves baseReader on the parent's
            // end tag, so callers must enumerate fully before reading on.
            using (XmlReader reader = baseReader.ReadSubtree()) {
                reader.MoveToContent();
                // Steps from the parent start tag to its first child; MoveToContent then skips
                // whitespace.
                reader.Read();
                reader.MoveToContent();

                // Stops at the first node that is not a matching start element, so an empty parent
                // yields nothing.
                while (reader.Name == elementName && reader.NodeType == XmlNodeType.Element) {
                    yield return (XElement)XElement.ReadFrom(reader);
                    reader.MoveToContent();
                }
            }
        }

        /// <summary>Parses XML elements into XElement.</summary>
        /// <param name="baseReader">The XmlReader to read from.</param>
        /// <param name="elementName">The name of the children to read.</param>
        /// <returns>One XElement per child element.</returns>
        public static IEnumerable<XElement> ReadElements(this XmlReader baseReader, string elementName) {
            XmlReader reader = baseReader;

            reader.Read();
            reader.MoveToContent();
            while (reader.Name == elementName && reader.NodeType == XmlNodeType.Element) {
                // ReadFrom consumes the whole element and leaves the reader on the following node.
                yield return (XElement)XElement.ReadFrom(reader);
                reader.MoveToContent();
            }
        }

        /// <summary>Returns the value of an attribute or null.</summary>
        /// <param name="element">The XElement to parse.</param>
        /// <param name="name">The name of the attribute to return.</param>
        /// <returns>The attribute's value or null.</returns>
        public static string AttributeValue(this XElement element, string name) {
            XAttribute attribute = element.Attribute(name);
            if (attribute != null)
                return attribute.Value;

            return null;
        }
    }
}
