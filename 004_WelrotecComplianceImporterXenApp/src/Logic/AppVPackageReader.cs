/*
 * Pulls installer evidence out of an App-V package. It unzips only the package's registry hive
 * into a Guid-named folder under the current directory, reads its uninstall entries through
 * StreamingProfileReader, and stores them on the application. FillApplicationDetails drives these
 * steps and ExtractPackage does the unzip; the temporary folder is removed in a finally block, and
 * errors are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Welrotec.Compliance.Importer.XenAppAgent.DataStructure;

namespace Welrotec.Compliance.Importer.XenAppAgent.Logic
{
    /// <summary>
    /// Class to handle App-V package.
    /// </summary>
    public class AppVPackageReader
    {
        /// <summary>
        /// name of the Registry file inside a App-V package
        /// </summary>
        public const string RegHiveName = "Registry.dat";

        /// <summary>
        /// Extracts the App-V package and get the uninstall key reference for the app install details
        /// </summary>
        /// <param name="application">Application object containing CommandLineExecutable value for package path</param>
        public static void FillApplicationDetails(AclApplication application)
        {
            // The evidence list is reset to empty first, so any early return leaves an empty list
            // rather than a stale or null one.
            string packagePath = application.CommandLineExecutable;
            application.StreamedProfileMsiData = new List<MsiData>();

            // The check is case-sensitive, so a path ending in '.APPV' is rejected and logged.
            if (!packagePath.EndsWith(".appv"))
            {
                Logger.LogMessage(MessageType.Error, "'{0}' is not valid appv package path", packagePath);
                return;
            }

            Logger.LogMessage(MessageType.Informational, "Inspecting '{0}' App-V package for installer evidence data", packagePath);

            // A fresh Guid name stops repeated or parallel runs from sharing a folder; the
            // relative name resolves against the current working directory.
            var extractedPath = Guid.NewGuid().ToString();
            try
            {
                if (!ExtractPackage(extractedPath, packagePath))
                {
                    return;
                }

                var msiDetailsList = StreamingProfileReader.RetrieveMsiData(Path.Combine(extractedPath, AppVPackageReader.RegHiveName));
                application.StreamedProfileMsiData = msiDetailsList;

                // FoundEvidence is set once the hive has been read, even when it held no uninstall
                // entries.
                application.FoundEvidence = true;
            }
            catch (Exception err)
            {
                Logger.LogMessage(MessageType.Error, "Cannot read the '{0}' appv package data.", packagePath);
                Logger.LogMessage(MessageType.Error, err.ToString());
            }
            finally
            {
                // Files and subfolders are deleted first because a non-recursive Directory.Delete
                // fails on a folder that is not empty.
                if (Directory.Exists(extractedPath))
                {
                    DirectoryInfo directory = new DirectoryInfo(extractedPath);
                    foreach (FileInfo file in directory.GetFiles()) file.Delete();
                    foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
                    directory.Delete();
                }
            }
        }

        /// <summary>
        /// Extract the required resource from the app-v package
        /// </summary>
        /// <param name="extractedPath">Path where the app-v need to be extracted</param>
        /// <param name="packagePath">App-V file path</param>
        /// <returns>true if extracted successful</returns>
        private static bool ExtractPackage(string extractedPath, string packagePath)
        {
            try
            {
                // The archive is opened read-only and scanned for the entry whose full name equals
                // Registry.dat exactly, case and path included; only that entry is extracted.
                using (ZipArchive archive = ZipFile.OpenRead(packagePath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        if (entry.FullName == RegHiveName)
                        {
                            var destinationPathWithFilename = Path.Combine(extractedPath, entry.FullName);
                            string directoryName = Path.GetDirectoryName(destinationPathWithFilename);
                            // For a root-level hive this directory is the Guid folder, which must
                            // exist before ExtractToFile can write into it.
                            if (directoryName.Length > 0) Directory.CreateDirectory(directoryName);
                            entry.ExtractToFile(Path.Combine(extractedPath, entry.FullName));
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // A failure while opening or extracting is logged and reported as false, and the
                // caller then returns with an empty evidence list.
                Logger.LogMessage(MessageType.Error, "Cannot read the appv package from '{0}'", packagePath);
                return false;
            }

            return true;
        }
    }
}
