/*
 * Streams installed-application records from an inventory XML document and maps each onto four
 * columns: name, version, publisher and package type. The lazy iterator yields two shapes of
 * element. Application and partialapp elements carry their data in attributes, while
 * hwOSInstalledApps_value elements carry it in child elements, and GetValue branches on the shape
 * of the current element. The Windows flag passed to the constructor changes how names are chosen
 * and fixes the type column to MSI. Read advances the iterator and Dispose ends it, which also
 * closes the XmlReader once reading has begun.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Welrotec.Compliance.Importer.DDMIAgent.Logic.XMLReaders
{
    internal class InstallerEvidenceXMLReader : BaseXMLReader
    {
        /// <summary>
        /// Selects the naming rules and the package type that GetValue reports.
        /// </summary>
        private bool m_windowsOS = false;
        public InstallerEvidenceXMLReader(XmlReader p_xmlReader, bool p_WindowsOS)
        {
            m_xmlReader = p_xmlReader;
            // Creating the enumerator reads nothing; the XmlReader is first touched on the first
            // Read.
            m_enumerator = GetXmlStream().GetEnumerator();
            m_windowsOS = p_WindowsOS;
        }

        private IEnumerable<XElement> GetXmlStream()
        {
            using (m_xmlReader)
            {
                m_xmlReader.MoveToContent();

                while (!m_xmlReader.EOF)
                {
                    if (IsInstalledAppElement())
                    {
                        // ReadFrom consumes the whole element and leaves the reader on the next
                        // node, so that node is examined next without another Read.
                        yield return XNode.ReadFrom(m_xmlReader) as XElement;
                        continue;
                    }
                    m_xmlReader.Read();
                }
            }
        }

        /// <summary>
        /// True only for element nodes named application, partialapp or hwOSInstalledApps_value, in
        /// any case.
        /// </summary>
        private bool IsInstalledAppElement()
        {
            if (m_xmlReader.NodeType != XmlNodeType.Element)
            {
                return false;
            }

            return IsApplicationElement(m_xmlReader.Name) || String.Equals("hwOSInstalledApps_value", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsApplicationElement(string p_ElementName)
        {
            return (String.Equals("application", p_ElementName, StringComparison.InvariantCultureIgnoreCase) ||
                       String.Equals("partialapp", p_ElementName, StringComparison.InvariantCultureIgnoreCase));
        }

        public override object GetValue(int i)
        {
            XElement element = m_enumerator.Current;

            if (String.Equals("hwOSInstalledApps_value", element.Name.LocalName, StringComparison.InvariantCultureIgnoreCase))
            {
                switch (i)
                {
                    // On Windows the description is used, then the hidden description. Elsewhere a
                    // non-empty short name wins over either description, e.g. a non-Windows entry
                    // with name "bash" and description "GNU Bourne Again shell" reports "bash".
                    case 0: //name
                        string name = null;
                        if (m_windowsOS)
                        {
                            // For windows, first use description
                            string descName = XMLHelper.GetChildElementValue(element, "hwOSInstalledAppDescription");
                            if (descName == null)
                            {
                                // Test for hw scaned, "visible" package
                                name = XMLHelper.GetChildElementValue(element, "hwOSInstalledAppHiddenDescription");

                            }
                            else
                            {
                                name = descName;
                            }
                        }
                        else
                        {
                            // For Non Windows, first desc, then shortname
                            string descValue = XMLHelper.GetChildElementValue(element, "hwOSInstalledAppDescription");
                            if (descValue == null)
                            {
                                // Test for hw scaned, "visible" package
                                descValue = XMLHelper.GetChildElementValue(element, "hwOSInstalledAppHiddenDescription");
                            }
                            string shortNameValue = XMLHelper.GetChildElementValue(element, "hwOSInstalledAppName");
                            if (!String.IsNullOrEmpty(shortNameValue))
                            {
                                name = shortNameValue;
                            }
                            else
                            {
                                name = descValue;
                            }
                        }

                        // If name value is still null, set it to an empty string
                        if (name == null)
                        {
                            name = String.Empty;
                        }

                        return StringHelper.TrimAndTruncate(name, 256);
                    case 1: //version
                        // A non-empty release is appended to the version with a hyphen, e.g. "2.4"
                        // and "1.el7" give "2.4-1.el7". A missing version with a release gives
                        // "-1.el7", since concatenating null adds nothing.
                        string release = XMLHelper.GetChildElementValue(element, "hwOSInstalledAppRelease");
                        if (!String.IsNullOrEmpty(release))
                        {

                            return StringHelper.TrimAndTruncate(XMLHelper.GetChildElementValue(element, "hwOSInstalledAppVersion") + "-" + release, 72);
                        }
                        else
                        {

                            return StringHelper.TrimAndTruncate(XMLHelper.GetChildElementValue(element, "hwOSInstalledAppVersion"), 72);
                        }
                    case 2: //publisher
                        return StringHelper.TrimAndTruncate(XMLHelper.GetChildElementValue(element, "hwOSInstalledAppPublisher"), 200);
                    case 3: //type
                        string pkgTypeValue = XMLHelper.GetChildElementValue(element, "hwOSInstalledAppPackageType");
                        // Windows always reports MSI. Other systems map the package type
                        // case-insensitively to SUNPKG, RPM, OUI or SWIDTag, and report Unknown
                        // for any other or missing value.
                        if (m_windowsOS)
                        {
                            return "MSI";
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(pkgTypeValue))
                            {
                                if (String.Compare("Solaris PKG", pkgTypeValue, StringComparison.InvariantCultureIgnoreCase) == 0)
                                {
                                    return "SUNPKG";
                                }
                                if (String.Equals("RPM", pkgTypeValue, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return "RPM";
                                }
                                if (String.Equals("Oracle App", pkgTypeValue, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return "OUI";
                                }
                                if (String.Equals("swidtag", pkgTypeValue, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return "SWIDTag";
                                }
                            }
                            return "Unknown";

                        }

                    default:
                        throw new InvalidOperationException("Column count mismatch.");
                }
            }
            else if (IsApplicationElement(element.Name.LocalName))
            {
                switch (i)
                {
                    case 0: //name
                        {
                            // Attribute-based elements take name, version and publisher straight
                            // from attributes and report MSI or Unknown by platform alone.
                            return StringHelper.TrimAndTruncate(element.Attribute("name").Value, 256);
                        }
                    case 1: //version
                        {
                            return StringHelper.TrimAndTruncate(element.Attribute("version").Value, 72);
                        }
                    case 2: //publisher
                        {
                            return StringHelper.TrimAndTruncate(element.Attribute("publisher").Value, 200);
                        }
                    case 3: //type
                        {
                            if (m_windowsOS)
                            {
                                return "MSI";
                            }
                            else
                            {
                                return "Unknown";
                            }
                        }
                    default:
                        throw new InvalidOperationException("Column count mismatch.");
                }
            }
            else
            {
                // Any element whose local name matches neither shape is rejected with an
                // exception.
                throw new Exception("Unknown Element Name " + element.Name?.ToString());
            }
        }

        public override int FieldCount
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Returns false once the document is exhausted; each true result makes a new element
        /// current for GetValue.
        /// </summary>
        public bool Read()
        {
            return m_enumerator.MoveNext();
        }

        public void Dispose()
        {
            // Calls after the first do nothing.
            if (m_disposed)
            {
                return;
            }

            // Disposing the enumerator runs the iterator's using block if enumeration had begun,
            // which closes the XmlReader.
            m_enumerator.Dispose();
            m_disposed = true;
        }
    }

}
