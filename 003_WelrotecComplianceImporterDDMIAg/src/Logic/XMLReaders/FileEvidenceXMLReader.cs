/*
 * Streams file evidence records out of an inventory XML document while filling a shared
 * ComputerInfo from the hardware elements met along the way. GetXmlStream is a lazy iterator:
 * nothing is read until the first MoveNext. Each element is first offered to ScrapeComputerInfo;
 * dir elements are then read whole, and their qualifying file children are yielded one at a time.
 * GetValue maps the current file element onto eight columns, taking the directory from
 * m_CurrentDirectory, which still holds the enclosing dir while its children are yielded. Scraping
 * is a side effect of enumeration, so the ComputerInfo is complete only after the stream has been
 * read to its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Welrotec.Compliance.Importer.DDMIAgent.Infos;

namespace Welrotec.Compliance.Importer.DDMIAgent.Logic.XMLReaders
{
    internal class FileEvidenceXMLReader : BaseXMLReader
    {
        /// <summary>
        /// Shared with the caller and written to during enumeration, not in the constructor.
        /// </summary>
        private ComputerInfo m_ComputerInfo;
        /// <summary>
        /// Name attribute of the dir whose files are currently being yielded; empty until the first
        /// dir has been read.
        /// </summary>
        private string m_CurrentDirectory = String.Empty;
        /// <summary>
        /// Suffixes are matched case-insensitively at the end of the file name, so "DRIVER.SYS"
        /// passes and "readme.txt" does not.
        /// </summary>
        private string[] m_ValidFileNameFilter = new string[] { ".exe", ".sys", ".sys2", ".swtag", ".swidtag", ".cmptag", ".lax" };

        public FileEvidenceXMLReader(XmlReader p_xmlReader, ComputerInfo p_ComputerInfo)
        {
            m_xmlReader = p_xmlReader;
            // GetEnumerator on an iterator runs none of its body, so the reader is untouched until
            // the first MoveNext; m_ComputerInfo is assigned before that can happen.
            m_enumerator = GetXmlStream().GetEnumerator();
            m_ComputerInfo = p_ComputerInfo;
        }

        private IEnumerable<XElement> GetXmlStream()
        {
            // The using block closes the XmlReader when the loop reaches EOF, or when the
            // enumerator is disposed after enumeration has started.
            using (m_xmlReader)
            {
                // Skips the declaration, comments and whitespace so the loop starts on the root
                // element.
                m_xmlReader.MoveToContent();

                while (!m_xmlReader.EOF)
                {
                    if (m_xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // This runs before the dir check for every element, so hardware elements
                        // anywhere in the document are captured. If it consumes an element, the
                        // reader already stands on the next node, which is examined without a Read.
                        if (ScrapeComputerInfo()) { continue; }

                        if (IsDirElement())
                        {
                            // ReadFrom consumes the whole dir subtree and leaves the reader on the
                            // following node. Only the dir's direct file children are examined;
                            // elements nested deeper inside it are never visited by the loop.
                            XElement element = XNode.ReadFrom(m_xmlReader) as XElement;

                            // Set before any child is yielded, so GetValue column 0 reports the
                            // dir that encloses the current file.
                            m_CurrentDirectory = element.Attribute("name").Value;

                            foreach (XElement child in element.Elements())
                            {
                                // A child is yielded only if it is named file in any case, has a
                                // name attribute and ends with one of the allowed extensions.
                                if (String.Equals("file", child.Name.LocalName, StringComparison.InvariantCultureIgnoreCase) && child.Attribute("name") != null && IsValidFileName(child.Attribute("name").Value))
                                {

                                    yield return child;
                                }
                            }
                            // Skips the Read at the bottom of the loop, because ReadFrom has
                            // already moved past the dir.
                            continue;
                        }
                    }
                    // Advances one node for anything not consumed above: text, end tags, and
                    // elements that are neither hardware fields nor dirs, whose children are then
                    // visited in turn.
                    m_xmlReader.Read();
                }
            }
        }

        /// <summary>
        /// Returns false for a null name; otherwise returns true as soon as one suffix from
        /// m_ValidFileNameFilter matches.
        /// </summary>
        private bool IsValidFileName(string p_FileName)
        {
            if (p_FileName == null)
            {
                return false;
            }

            foreach (var extension in m_ValidFileNameFilter)
            {
                if (p_FileName.EndsWith(extension, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsDirElement()
        {
            return String.Equals("dir", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Compares the current node's name case-insensitively with each known hardware element,
        /// reads that whole element through ReadFrom and stores its value in m_ComputerInfo.
        /// Returns true when an element was consumed, which tells the caller not to Read again.
        /// Returns false, with the reader unmoved, for any other name.
        /// </summary>
        private bool ScrapeComputerInfo()
        {
            if (String.Equals("hwAssetTag", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                m_ComputerInfo.AssetTag = child.Value;
            }
            else if (String.Equals("hwCPUSpeed", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;

                int intVal;
                // Non-numeric text leaves the previous MaxClockSpeed in place; the same TryParse
                // pattern guards every numeric field below.
                if (Int32.TryParse(child.Value, out intVal))
                {
                    m_ComputerInfo.MaxClockSpeed = intVal;
                }
            }
            else if (String.Equals("hwCPU", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                // Fills ProcessorType only while it is empty, whereas hwCPUDescription below
                // always overwrites it, so the description wins whichever element comes first.
                if (child.Value != null && m_ComputerInfo.ProcessorType == null)
                {
                    m_ComputerInfo.ProcessorType = child.Value;
                }
            }

            else if (String.Equals("hwCPUDescription", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                if (child.Value != null)
                {
                    m_ComputerInfo.ProcessorType = child.Value;
                }
            }
            else if (String.Equals("hwPhysicalCPUCount", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;

                int intVal;
                if (Int32.TryParse(child.Value, out intVal))
                {
                    m_ComputerInfo.NumberOfProcessors = intVal;
                }
            }
            else if (String.Equals("hwCPUCoreCount", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;

                int intVal;
                if (Int32.TryParse(child.Value, out intVal))
                {
                    m_ComputerInfo.NumberOfCores = intVal;
                }
            }
            else if (String.Equals("hwIPHostName", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                m_ComputerInfo.ComputerName = child.Value;
            }
            else if (String.Equals("hwIPDomain", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                m_ComputerInfo.DomainQualifiedName = child.Value;
            }
            else if (String.Equals("hwDomainName", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                m_ComputerInfo.DomainFlatName = child.Value;
            }
            else if (String.Equals("hwNICIPAddress", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                // The loopback address is not recorded; any other value goes to AddIPAddress,
                // which drops blanks and repeats.
                if (!"127.0.0.1".Equals(child.Value))
                {
                    m_ComputerInfo.AddIPAddress(child.Value);

                }
            }
            else if (String.Equals("hwNICPhysicalAddress", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                // Values of one character or less are ignored. Longer ones are reformatted first,
                // so duplicates are detected on the colon-separated form.
                if (child.Value != null && child.Value.Length > 1)
                {
                    m_ComputerInfo.AddMACAddress(FormatMACAddress(child.Value));

                }
            }
            else if (String.Equals("hwBiosManufacturer", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                if (child.Value != null)
                {
                    m_ComputerInfo.Manufacturer = child.Value;
                }

            }
            else if (String.Equals("hwsmbiosSystemManufacturer", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                // Manufacturer, ModelNo and SerialNo pair up the same way: the BIOS element always
                // overwrites, and the SMBIOS element fills the field only while it is still null.
                if (m_ComputerInfo.Manufacturer == null)
                {
                    m_ComputerInfo.Manufacturer = child.Value;
                }

            }
            else if (String.Equals("hwBiosMachineModel", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                if (child.Value != null)
                {
                    m_ComputerInfo.ModelNo = child.Value;
                }
            }
            else if (String.Equals("hwsmbiosProductName", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                if (m_ComputerInfo.ModelNo == null)
                {
                    m_ComputerInfo.ModelNo = child.Value;
                }
            }
            else if (String.Equals("hwBiosSerialNumber", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                if (child.Value != null)
                {
                    m_ComputerInfo.SerialNo = child.Value;
                }
            }
            else if (String.Equals("hwsmbiosSystemSerialNumber", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                if (m_ComputerInfo.SerialNo == null)
                {
                    m_ComputerInfo.SerialNo = child.Value;
                }
            }
            else if (String.Equals("hwHostOS", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                m_ComputerInfo.OperatingSystem = child.Value;
            }
            else if (String.Equals("hwOSServiceLevel", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                if (child.Value != null)
                {
                    m_ComputerInfo.ServicePack = child.Value;
                }

            }
            else if (String.Equals("hwOSHostVersion", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                // hwOSServiceLevel always writes ServicePack; the host version is used only when
                // no service level has been stored yet.
                if (m_ComputerInfo.ServicePack == null)
                {
                    m_ComputerInfo.ServicePack = child.Value;
                }
            }
            else if (String.Equals("hwMemTotalMB", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                long intVal;
                if (Int64.TryParse(child.Value, out intVal))
                {
                    // Scales megabytes to bytes, e.g. 8192 becomes 8589934592.
                    m_ComputerInfo.TotalMemory = intVal * 1048576;
                }
            }
            else if (String.Equals("hwsmbiosChassisType", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                m_ComputerInfo.ChassisType = child.Value;
            }
            else if (String.Equals("hwDisplayGraphicsAdapterName", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                // Each adapter element adds one, whatever its content; the element is still read
                // so that the reader moves past it.
                m_ComputerInfo.NumberOfDisplayAdapters++;
            }

            else if (String.Equals("hwPhysicalDiskData_value", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                string diskClass = XMLHelper.GetChildElementValue(child, "hwPhysicalDiskType");
                long intVal;
                // Only entries whose type is exactly "Fixed Disk" (case-sensitive) and whose size
                // parses are kept. The list is created on the first such disk, after which
                // ComputerInfo prefers it over hwSummaryMountPoints and hwDiskTotalSizeMB.
                if ("Fixed Disk".Equals(diskClass) && Int64.TryParse(XMLHelper.GetChildElementValue(child, "hwPhysicalDiskSize"), out intVal))
                {
                    if (m_ComputerInfo.HardDriveSizes == null)
                    {
                        m_ComputerInfo.HardDriveSizes = new List<long>();
                    }
                    // Scaled by 1048576, the same factor applied to hwDiskTotalSizeMB, so list
                    // entries and TotalDiskSpace share one unit.
                    m_ComputerInfo.HardDriveSizes.Add(intVal * 1048576);
                }
            }
            else if (String.Equals("hwSummaryMountPoints", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;

                int intVal;
                if (Int32.TryParse(child.Value, out intVal))
                {
                    m_ComputerInfo.NumberOfHardDrives = intVal;
                }
            }
            else if (String.Equals("hwDiskTotalSizeMB", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                long intVal;
                if (Int64.TryParse(child.Value, out intVal))
                {
                    m_ComputerInfo.TotalDiskSpace = intVal * 1048576;
                }
            }
            else if (String.Equals("hwScanDate", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;
                m_ComputerInfo.InventoryDate = child.Value;
            }
            else if (String.Equals("hwOSUserProfiles_value", m_xmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                XElement child = XNode.ReadFrom(m_xmlReader) as XElement;

                string name = XMLHelper.GetChildElementValue(child, "hwOSUserProfileName");
                string date = XMLHelper.GetChildElementValue(child, "hwOSUserProfileLastLogon");
                try
                {
                    // A missing or unreadable date throws and is caught below, leaving the stored
                    // user unchanged. LastLoggedOnDate starts at DateTime.MinValue, so the first
                    // parsable profile is taken, and later profiles replace it only with a
                    // strictly later date.
                    DateTime newDate = DateTime.Parse(date);
                    if (m_ComputerInfo.LastLoggedOnDate < newDate)
                    {
                        m_ComputerInfo.LastLoggedOnDate = newDate;
                        m_ComputerInfo.LastLoggedOnUser = name;
                    }
                }
                catch (Exception)
                {
                    Logger.LogMessage(MessageType.Warning, "Unable to parse date for last logged in user: " + date);
                }

            }
            else
            {
                return false;
            }
            return true;
        }

        public override object GetValue(int i)
        {
            // Reads the element the iterator yielded last, so it is valid only after a successful
            // advance of m_enumerator.
            XElement element = m_enumerator.Current;

            switch (i)
            {
                case 0: //dir
                    {
                        return m_CurrentDirectory;
                        
                    }
                case 1: //file
                    {
                        return StringHelper.TrimAndTruncate(element.Attribute("name").Value, 256);
                    }
                case 2: //size
                    {
                        long longVal;
                        if (Int64.TryParse(element.Attribute("size").Value, out longVal))
                        {
                            // Sizes beyond the Int32 range are clamped, e.g. 3000000000 becomes
                            // 2147483647; text that does not parse gives 0.
                            if (longVal > Int32.MaxValue)
                            {
                                return Int32.MaxValue;
                            }
                            return longVal;
                        }
                        return 0;
                    }

                case 3: // FileVersion
                    {
                        // Version fields come from verinfo children keyed by their name attribute;
                        // a missing entry gives null before truncation.
                        return StringHelper.TrimAndTruncate(XMLHelper.GetChildElementValueByName(element, "File Version"), 100);
                    }

                case 4: // Product Version
                    {
                        return StringHelper.TrimAndTruncate(XMLHelper.GetChildElementValueByName(element, "Product Version"), 100);
                    }
                case 5: // Product Name
                    {
                        return StringHelper.TrimAndTruncate(XMLHelper.GetChildElementValueByName(element, "Product Name"), 100);
                    }

                case 6: // Company Name
                    {
                        return StringHelper.TrimAndTruncate(XMLHelper.GetChildElementValueByName(element, "Company Name"), 100);
                    }

                case 7: // File Description
                    {
                        return StringHelper.TrimAndTruncate(XMLHelper.GetChildElementValueByName(element, "File Description"), 100);
                    }
                default:
                    // Any index outside 0 to 7 lands here, matching the eight columns FieldCount
                    // reports.
                    throw new InvalidOperationException("Column count mismatch.");
            }
        }

        private string FormatMACAddress(string p_rawMACAddress)
        {
            if (string.IsNullOrEmpty(p_rawMACAddress))
            {
                // Null or empty input is returned as it came.
                return p_rawMACAddress;
            }
            // The length is checked and the pairs are cut after trimming, so padding around the
            // twelve characters is dropped.
            string mac = p_rawMACAddress.Trim();
            // Any value other than twelve characters after trimming is returned unchanged and
            // untrimmed. A twelve-character value such as "001A2B3C4D5E" becomes
            // "00:1A:2B:3C:4D:5E".
            if (mac.Length != 12)
            {
                return p_rawMACAddress;
            }
            return string.Format("{0}:{1}:{2}:{3}:{4}:{5}", mac.Substring(0, 2), mac.Substring(2, 2), mac.Substring(4, 2), mac.Substring(6, 2), mac.Substring(8, 2), mac.Substring(10, 2));
        }

        public override int FieldCount
        {
            get
            {
                // Must stay equal to the number of cases GetValue handles.
                return 8;
            }
        }
    }
}
