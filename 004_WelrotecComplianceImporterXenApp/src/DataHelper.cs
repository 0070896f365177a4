/*
 * Turns a list of application records into an XML document, and separately reads the version
 * resource of a file on disk. BuildAclMappingsXmlDocument walks each application and its servers,
 * users and optional MSI entries, creating every element through AddElement. AddElement takes
 * alternating attribute names and values and writes only the pairs whose value is not null.
 * GetFileInfo does not touch the document code: it fills four out values from the file and signals
 * a missing file by returning false with every output left null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Welrotec.Compliance.Importer.XenAppAgent.DataStructure;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// Builds the ACL document and reads file details for the evidence pass.
    /// </summary>
    public static class DataHelper
    {
        /// <summary>
        /// One Application element per application, its fields as attributes, with Server, User
        /// and MsiData child elements. Fields without a value are left out.
        /// </summary>
        public static XmlDocument BuildAclMappingsXmlDocument(List<AclApplication> p_Applications)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("AclMappings");
            document.AppendChild(root);

            foreach (AclApplication application in p_Applications)
            {
                // Attributes appear in the order of these name/value pairs; bool fields such as
                // FoundEvidence come out as lower-case true or false through AddElement.
                XmlElement element = AddElement(root, "Application", "AppID", application.AppID, "FarmName", application.FarmName,
                    "ApplicationName", application.ApplicationName, "ApplicationFileName", application.ApplicationFileName,
                    "ApplicationVersion", application.ApplicationVersion, "ApplicationPublisher", application.ApplicationPublisher,
                    "ApplicationDescription", application.ApplicationDescription, "CommandLineExecutable", application.CommandLineExecutable,
                    "FilterType", application.FilterType, "FoundEvidence", application.FoundEvidence, "IsStreamedProfile", application.IsStreamedProfile);
                // Only the values of Servers are written; its keys do not appear in the output.
                foreach (AclServer server in application.Servers.Values)
                    AddElement(element, "Server", "ServerName", server.ServerName, "ServerDomainName", server.ServerDomainName, "DesktopGroupUuid", server.DesktopGroupUuid);
                foreach (AclUser user in application.Users)
                    AddElement(element, "User", "UserName", user.UserName, "DomainName", user.DomainName, "DomainFlatName", user.DomainFlatName,
                        "Sid", user.Sid, "DesktopGroupID", user.DesktopGroupID, "ApplicationGroupID", user.ApplicationGroupID);
                // Only this collection is null-checked; Servers and Users are enumerated directly,
                // so they must be non-null.
                if (application.StreamedProfileMsiData != null)
                    foreach (MsiData msiData in application.StreamedProfileMsiData)
                        AddElement(element, "MsiData", "DisplayName", msiData.DisplayName, "Version", msiData.Version, "Publisher", msiData.Publisher);
            }

            return document;
        }

        /// <summary>
        /// Reads name, product version, company and description of a file; false when the file
        /// is not there.
        /// </summary>
        public static bool GetFileInfo(string p_Path, out string p_Name, out string p_Version, out string p_Publisher, out string p_Description)
        {
            // Every out parameter needs a value before the early return, so all four are cleared
            // first.
            p_Name = p_Version = p_Publisher = p_Description = null;
            if (!File.Exists(p_Path))
                return false;

            // The three version fields come from the file's version resource and can be null when
            // it lacks them; the method still returns true in that case.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(p_Path);
            p_Name = Path.GetFileName(p_Path);
            p_Version = info.ProductVersion;
            p_Publisher = info.CompanyName;
            p_Description = info.FileDescription;
            return true;
        }

        private static XmlElement AddElement(XmlElement p_Parent, string p_Name, params object[] p_Attributes)
        {
            XmlElement element = p_Parent.OwnerDocument.CreateElement(p_Name);
            // Arguments come in name/value pairs, so the count must be even because index i + 1 is
            // read for every name; for example ("Server", "ServerName", "srv1",
            // "DesktopGroupUuid", null) yields a Server element with only ServerName="srv1".
            for (int i = 0; i < p_Attributes.Length; i += 2)
            {
                object value = p_Attributes[i + 1];
                if (value != null)
                    element.SetAttribute((string)p_Attributes[i], value is bool ? XmlConvert.ToString((bool)value) : value.ToString());
            }
            p_Parent.AppendChild(element);
            return element;
        }
    }
}
