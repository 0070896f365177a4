/*
 * Reads installed-program entries (display name, version, publisher) from an offline registry hive
 * file through P/Invoke into the Windows offline registry library, without loading the hive into
 * the live registry. Process starts from a streaming profile XML, picks its newest target, finds
 * that target's InstallRoot.dat locally or downloads it to a temporary file, and passes the hive
 * to RetrieveMsiData; AppVPackageReader calls RetrieveMsiData directly on an extracted hive.
 * RetrieveMsiData opens the hive, walks the 32-bit and then the native Uninstall key, and closes
 * the handles it opened.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml.Linq;
using System.Net;
using System.Text;
using Welrotec.Compliance.Importer.XenAppAgent.DataStructure;

namespace Welrotec.Compliance.Importer.XenAppAgent.Logic
{
    public static class StreamingProfileReader
    {
        /// <summary>
        /// Registry type code for a null-terminated string; GetRegistryValue decodes only this
        /// type.
        /// </summary>
        private const UInt32 REG_SZ = 1;

        //Import offreg.dll functions
        #region Imports

        [DllImport("offreg.dll", EntryPoint = "OROpenHive", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern UInt32 OpenRegHive(string p_FilePath, out IntPtr p_HiveHandle);

        [DllImport("offreg.dll", EntryPoint = "ORCloseHive", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern UInt32 CloseRegHive(IntPtr p_CurrentHiveHandle);

        [DllImport("offreg.dll", EntryPoint = "OROpenKey", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern UInt32 OpenRegKey(IntPtr p_CurrentKeyHandle, string p_SubKeyName, out IntPtr p_SubKeyHandle);

        [DllImport("offreg.dll", EntryPoint = "ORCloseKey", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern UInt32 CloseRegKey(IntPtr p_CurrentKeyHandle);

        /// <summary>
        /// OREnumKey writes the name of the child at the given index into the caller's char buffer;
        /// it returns 0 while the index names a child and a nonzero code past the last one, which
        /// is how GetChildKeys knows to stop.
        /// </summary>
        [DllImport("offreg.dll", EntryPoint = "OREnumKey", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern UInt32 GetChildKeyNames(IntPtr p_CurrentKeyHandle, Int32 p_Index, [In, Out] char[] p_ChildKeyNameBuffer, ref Int32 p_BufferSize, IntPtr p_ClassBuffer, IntPtr p_ClassBufferSize, IntPtr p_LastWriteTime);

        /// <summary>
        /// With a buffer that is too small, ORGetValue reports the needed byte count through the
        /// size argument, which GetRegistryValue uses to size its second call.
        /// </summary>
        [DllImport("offreg.dll", EntryPoint = "ORGetValue", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern UInt32 GetRegValue(IntPtr p_CurrentKeyHandle, string p_SubKeyName, string p_SubKeyValueName, out UInt32 p_KeyType, byte[] p_KeyData, ref Int32 p_KeyDataSize);



        #endregion
        public static List<MsiData> Process(String p_FilePath)
        {
            Logger.LogMessage(MessageType.Informational, "Beginning to process {0}", p_FilePath);
            List<MsiData> msiDetails = new List<MsiData>();
            
            // If the path is not remote, and the file specified does not exist at the path, give up.
            // It is also possible for the file to be remote, so we need not exist the func
            if (!p_FilePath.ToLower().StartsWith("http") && !File.Exists(p_FilePath))
            {
                Logger.LogMessage(MessageType.Error, "Failed to load streaming profile: {0}", p_FilePath);
                return msiDetails;
            }
            

            string latestTarget;
            try
            {
                // XElement.Load accepts a URI as well as a file path, so remote profiles are read
                // the same way; any load or parse failure ends processing with an empty list.
                latestTarget = GetLatestTarget(p_FilePath);
            }
            catch(Exception err)
            {
                Logger.LogMessage(MessageType.Error, "Failed to process streaming profile file: {0}\n{1}", p_FilePath, err.StackTrace);
                return msiDetails;
            }
            

            string installRootPath = String.Empty;
            string tempPath = String.Empty;

            string remoteFileNamePath = "InstallRoot.dat";

            try
            {
                if (p_FilePath.ToLower().StartsWith("http"))
                {
                    // The hive address is the profile's address up to and including its last '/',
                    // then the target folder and file name; e.g. a profile at '.../apps/p.profile'
                    // with target 'g_3' maps to '.../apps/g_3/InstallRoot.dat'.
                    string remoteFilePath = String.Format(@"{0}{1}/{2}", p_FilePath.Substring(0, p_FilePath.LastIndexOf('/') + 1), latestTarget,
                        remoteFileNamePath);

                    // The download goes to a Guid-prefixed relative file in the current working
                    // directory, so repeated runs do not collide; the finally block below removes
                    // it.
                    tempPath = String.Format("{0}_{1}", Guid.NewGuid().ToString(), remoteFileNamePath);

                    Logger.LogMessage(MessageType.Informational, "Attempting to download streaming profile at {0}.", remoteFilePath);
                    try
                    {
                        using (WebClient client = new WebClient())
                            client.DownloadFile(remoteFilePath, tempPath);
                    }
                    catch
                    {
                        Logger.LogMessage(MessageType.Error, "Failed to download streaming profile at {0}.", remoteFilePath);
                        // The failure is logged with its address and rethrown, so the outer catch
                        // also logs it and returns the empty list.
                        throw;
                    }

                    installRootPath = tempPath;
                }
                else
                {
                    // Locally, the hive sits in a folder named after the target, beside the
                    // profile file; e.g. 'D:\p\x.profile' with target 'g_3' gives
                    // 'D:\p\g_3\InstallRoot.dat'.
                    installRootPath = Path.Combine(Path.GetDirectoryName(p_FilePath), latestTarget, remoteFileNamePath);
                }

                msiDetails = RetrieveMsiData(installRootPath);
            }
            catch (Exception err)
            {
                // A NotImplementedException from a non-string value also lands here, so the
                // evidence read so far for this profile is discarded.
                Logger.LogMessage(MessageType.Error, "Failed to process offline registry for streaming profile file: {0}\n{1}", installRootPath, err.StackTrace);
                return msiDetails;
            }
            finally
            {
                // In the local case tempPath stays empty, File.Exists returns false for it, and
                // so the profile's own hive is never deleted.
                if (File.Exists(tempPath))
                {
                    Logger.LogMessage(MessageType.Informational, "Removing downloaded {0} file.", remoteFileNamePath);
                    File.Delete(tempPath);
                }
                
            }

            return msiDetails;
        }

        /// <summary>
        /// Returns '&lt;Guid&gt;_&lt;Ver&gt;' of the Target with the largest ModifyTime. The
        /// comparison is strict and starts from 0, so the first of equal maxima wins and a target
        /// is chosen only if its time is positive; if none is chosen, the result is just '_'. E.g.
        /// times 5, 9, 9 pick the second target.
        /// </summary>
        private static string GetLatestTarget(String p_FilePath)
        {
            Logger.LogMessage(MessageType.Informational, "Attempting to find the latest target for {0}", p_FilePath);
            XElement tree = XElement.Load(p_FilePath);
            int latestModifyTime = 0;
            string latestVersion = String.Empty;
            string latestGuid = String.Empty;

            foreach (XElement targetNode in tree.Element("Targets").Elements("Target"))
            {
                // Int32.Parse throws on a missing or non-numeric ModifyTime, and a missing
                // Targets, Guid or Ver element throws when read; Process catches these.
                int curModifyTime = Int32.Parse(targetNode.Element("ModifyTime").Value);
                if (curModifyTime > latestModifyTime)
                {
                    latestModifyTime = curModifyTime;
                    latestGuid = targetNode.Element("Guid").Value;
                    latestVersion = targetNode.Element("Ver").Value;
                }
            }

            return $"{latestGuid}_{latestVersion}";
        }


        /// <summary>
        /// Lists a key's direct child names by asking for index 0, 1, 2, ... until the call fails;
        /// a zero handle yields an empty list without any call.
        /// </summary>
        private static List<String> GetChildKeys(IntPtr p_KeyHandle)
        {
            List<String> childKeys = new List<String>();
            if (p_KeyHandle == IntPtr.Zero)
                return childKeys;

            UInt32 returnCode = 0x0;

            Int32 keyNameBufferSize;
            Int32 index = 0;
            while (returnCode == 0x0)
            {
                // The size is reset on every pass because each call overwrites it with the length
                // of the name it returned.
                keyNameBufferSize = 1025;
                char[] keyNameBuffer = new char[1025];

                returnCode = GetChildKeyNames(p_KeyHandle, index, keyNameBuffer, ref keyNameBufferSize, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                if (returnCode == 0x0)
                    childKeys.Add(new string(keyNameBuffer));

                index++;
            }
            
            return childKeys;
        }

        /// <summary>
        /// Reads a string value in two calls: the first, with an empty buffer, only learns the
        /// size, and the second fills a buffer of that size. A reported size of 0 returns an empty
        /// string without a second call.
        /// </summary>
        private static String GetRegistryValue(IntPtr p_KeyHandle, String p_SubKeyName, String p_ValueName)
        {
            byte[] value = new byte[0];

            UInt32 regType;
            Int32 valueSize = 0x00;

            GetRegValue(p_KeyHandle, p_SubKeyName, p_ValueName, out regType, value, ref valueSize);

            value = new byte[valueSize];

            if (valueSize == 0x00)
                return string.Empty;

            GetRegValue(p_KeyHandle, p_SubKeyName, p_ValueName, out regType, value, ref valueSize);

            string regValue = string.Empty;

            // The bytes are UTF-16 with a terminator, which TrimEnd removes; e.g. 'Acme' arrives
            // as 10 bytes (5 chars) and returns as 4 chars. Any other value type throws, and the
            // exception propagates out of RetrieveMsiData.
            if (regType == REG_SZ)
            {
                regValue = Encoding.Unicode.GetString(value, 0, value.Length).TrimEnd('\0');
            }
            else
            {
                throw new NotImplementedException("Only REG_SZ keys are handled");
            }

            return regValue;
        }

        /// <summary>
        /// Reads DisplayName, DisplayVersion and Publisher from each child of the 32-bit Uninstall
        /// key and then the native one, appending one MsiData per child in that order, with no
        /// deduplication. A missing hive file is logged and gives an empty list.
        /// </summary>
        public static List<MsiData> RetrieveMsiData(String p_InstallRootPath)
        {
            List<MsiData> msiDetails = new List<MsiData>();

            if (!File.Exists(p_InstallRootPath))
            {
                Logger.LogMessage(MessageType.Error, "Failed to load offline registry at '{0}'" , p_InstallRootPath);
                return msiDetails;
            }

            IntPtr hiveHandle;
            OpenRegHive(p_InstallRootPath, out hiveHandle);


            IntPtr uninstallKey32Handle;
            // The 32-bit view's entries are probed first; this handle variable is reused for the
            // fallback path below.
            OpenRegKey(hiveHandle, @"REGISTRY\MACHINE\software\Wow6432node\Microsoft\Windows\CurrentVersion\Uninstall", out uninstallKey32Handle);

            // if looking for WOW64 returns nothing, try without the 'w' 
            if (GetChildKeys(uninstallKey32Handle).Count == 0)
            {
                // The empty key is closed first; a failed fallback open then leaves no handle.
                if (uninstallKey32Handle != IntPtr.Zero)
                    CloseRegKey(uninstallKey32Handle);
                uninstallKey32Handle = IntPtr.Zero;
                OpenRegKey(hiveHandle, @"REGISTRY\MACHINE\software\_ow6432node\Microsoft\Windows\CurrentVersion\Uninstall", out uninstallKey32Handle);
            }

            // Child names are enumerated again here, so the list comes from whichever key is open
            // after the fallback.
            foreach(string key in GetChildKeys(uninstallKey32Handle))
            {
                string DisplayName = GetRegistryValue(uninstallKey32Handle, key, "DisplayName");
                string Version = GetRegistryValue(uninstallKey32Handle, key, "DisplayVersion");
                string Publisher = GetRegistryValue(uninstallKey32Handle, key, "Publisher");
                msiDetails.Add(new MsiData(DisplayName, Version, Publisher));
                Logger.LogMessage(MessageType.Informational, "Found installer evidence from 32bit registry '{0}'; '{1}'; '{2}'", DisplayName, Version, Publisher);
            }

            // The first handle was closed before the fallback path was opened, so this closes
            // the one still open.
            if (uninstallKey32Handle != IntPtr.Zero)
                CloseRegKey(uninstallKey32Handle);

            IntPtr uninstallKey64Handle;
            // The native Uninstall key is read the same way; its entries follow the 32-bit ones in
            // the result.
            OpenRegKey(hiveHandle, @"REGISTRY\MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", out uninstallKey64Handle);

            foreach (string key in GetChildKeys(uninstallKey64Handle))
            {
                string DisplayName = GetRegistryValue(uninstallKey64Handle, key, "DisplayName");
                string Version = GetRegistryValue(uninstallKey64Handle, key, "DisplayVersion");
                string Publisher = GetRegistryValue(uninstallKey64Handle, key, "Publisher");
                msiDetails.Add(new MsiData(DisplayName, Version, Publisher));
                Logger.LogMessage(MessageType.Informational, "Found installer evidence from 64bit registry '{0}'; '{1}'; '{2}'", DisplayName, Version, Publisher);
            }

            if (uninstallKey64Handle != IntPtr.Zero)
                CloseRegKey(uninstallKey64Handle);

            
            // The hive is closed last, after the key handles opened from it.
            CloseRegHive(hiveHandle);

            Logger.LogMessage(MessageType.Informational, "Found {0} installer evidence record(s) in App-V registry hive", msiDetails.Count);
            
            return msiDetails;
        }
    }
}
