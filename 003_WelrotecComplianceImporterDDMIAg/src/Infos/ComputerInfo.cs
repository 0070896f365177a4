/*
 * Holds one machine's hardware, operating system, network and login details gathered from an
 * inventory scan. Most values are plain settable properties. Network addresses go into two private
 * lists that take each non-blank value once and are joined into comma-separated strings on demand.
 * Disk count and total disk space each have two sources: a per-disk size list and stand-alone
 * totals. The Calculate methods use the list whenever one has been assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrotec.Compliance.Importer.DDMIAgent.Infos
{
    class ComputerInfo
    {
        /// <summary>
        /// AddIPAddress and AddMACAddress are the only writers, so both lists keep insertion order
        /// and hold no duplicates or blank entries; the MAC list also drives NumberOfNetworkCards.
        /// </summary>
        List<string> m_IPAddresses = new List<string>();
        List<string> m_MACAddresses = new List<string>();

        public ComputerInfo()
        { }

        public string AssetTag
        {
            get;
            set;
        }

        public string ComputerName
        {
            get;
            set;
        }

        public string DomainQualifiedName
        {
            get;
            set;
        }

        public string DomainFlatName
        {
            get;
            set;
        }

        public string OperatingSystem
        {
            get;
            set;
        }

        public string ServicePack
        {
            get;
            set;
        }

        public string OSVersion
        {
            get;
            set;
        }

        public int NumberOfProcessors
        {
            get;
            set;
        }

        public string ProcessorType
        {
            get;
            set;
        }

        public int MaxClockSpeed
        {
            get;
            set;
        }

        public int NumberOfCores
        {
            get;
            set;
        }

        public int NumberOfSockets
        {
            get;
            set;
        }

        public long TotalMemory
        {
            get;
            set;
        }

        public string ChassisType
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null until a caller assigns a list; a non-null list, even an empty one, takes
        /// precedence over NumberOfHardDrives and TotalDiskSpace in the Calculate methods.
        /// </summary>
        public List<long> HardDriveSizes
        {
            get;
            set;
        }

        public int NumberOfHardDrives
        {
            get;
            set;
        }

        public long TotalDiskSpace
        {
            get;
            set;
        }

        /// <summary>
        /// Derived rather than stored: one card per distinct MAC address added, so a machine that
        /// reported no MAC addresses counts zero cards.
        /// </summary>
        public int NumberOfNetworkCards
        {
            get
            {
                return m_MACAddresses.Count;
            }
        }

        public int NumberOfDisplayAdapters
        {
            get;
            set;
        }

        public string Manufacturer
        {
            get;
            set;
        }

        public string ModelNo
        {
            get;
            set;
        }

        public string SerialNo
        {
            get;
            set;
        }

        public string LastLoggedOnUser
        {
            get;
            set;
        }

        public DateTime LastLoggedOnDate
        {
            get;
            set;
        }

        public string InventoryDate
        {
            get;
            set;
        }

        public void AddIPAddress(string p_Address)
        {
            if (!m_IPAddresses.Contains(p_Address) && !String.IsNullOrWhiteSpace(p_Address))
            {
                m_IPAddresses.Add(p_Address);
            }
        }

        public void AddMACAddress(string p_Address)
        {
            if (!m_MACAddresses.Contains(p_Address) && !string.IsNullOrWhiteSpace(p_Address))
            {
                m_MACAddresses.Add(p_Address);
            }
        }

        public string GetIPAddressString()
        {
            string delimited = string.Empty;
            foreach (var address in m_IPAddresses)
            {
                if (delimited != string.Empty)
                {
                    delimited += ", ";
                }
                delimited += address;
            }

            return delimited;
        }

        public string GetMACAddressString()
        {
            string delimited = string.Empty;
            foreach (var address in m_MACAddresses)
            {
                if (delimited != string.Empty)
                {
                    delimited += ", ";
                }
                delimited += address;
            }

            return delimited;
        }

        /// <summary>
        /// Counts the per-disk list when it exists, e.g. two entries give 2 even if
        /// NumberOfHardDrives holds 4; otherwise falls back to the stored count.
        /// </summary>
        public int CalculateNumberOfHardDrives()
        {
            if (HardDriveSizes == null)
            {
                return NumberOfHardDrives;
            }
            else
            {
                return HardDriveSizes.Count;
            }
        }

        /// <summary>
        /// Sums the per-disk list when present, e.g. entries of 524288000 and 1048576000 bytes give
        /// 1572864000; otherwise returns TotalDiskSpace.
        /// </summary>
        public long CalculateTotalDiskSpace()
        {
            if (HardDriveSizes == null)
            {
                return TotalDiskSpace;
            }
            else
            {
                return HardDriveSizes.Sum();
            }
        }
    }
}
