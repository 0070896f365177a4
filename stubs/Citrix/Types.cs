// Stand-in for the result types and enums of the Citrix Broker PowerShell snap-in (BrokerSnapin,
// Citrix.Broker.Admin.SDK): only the members the 004 agent reads, plus the few the stand-in's site
// model needs to tie machines to their delivery groups.
using System;
using System.Collections.Generic;

namespace Citrix.Broker.Admin.SDK
{
    public enum DesktopDeliveryType { None, DesktopsOnly, AppsOnly, DesktopsAndApps }
    public enum PowerState { Unknown, Unmanaged, Off, On, Suspended, TransitioningToUnknown }
    public enum MachineInternalState { Unknown, Available, TurnedOff, NoPowerSchemeManaging }
    /// <summary>
    /// Only TurnOn is defined; the snap-in's enum also has actions such as TurnOff, Shutdown,
    /// Restart and Reset.
    /// </summary>
    public enum PowerManagementAction { TurnOn }
    public enum ApplicationType { HostedOnDesktop, Content }
    public enum AllowedUser { Filtered, Anonymous }
    public enum MachineFaultState { None }

    // Parameter types of the cmdlets only; the agent never sets them.
    public enum AllocationType { }
    public enum AllowedConnection { }
    public enum ColorDepth { }
    public enum ConnectionFailureReason { }
    public enum CpuPriorityLevel { }
    public enum DeliveryType { }
    public enum DeregistrationReason { }
    public enum DesktopKind { }
    public enum DesktopSummaryState { }
    public enum FunctionalLevel { }
    public enum LicenseModel { }
    public enum PersistUserChanges { }
    public enum ProvisioningType { }
    public enum PvdStage { }
    public enum RegistrationState { }
    public enum ScheduledReboot { }
    public enum SessionChangeHostingAction { }
    public enum SessionState { }
    public enum SessionSupport { }
    public enum SessionType { }
    public enum VMToolsState { }
    public enum WindowsConnectionSetting { }

    public class Site
    {
        public string Name { get; set; }
    }

    public class User
    {
        public string Name { get; set; }
        public string SID { get; set; }
    }

    public class Machine
    {
        public int Uid { get; set; }
        public string MachineName { get; set; }
        public string IPAddress { get; set; }
        public int DesktopGroupUid { get; set; }
        public string DesktopGroupName { get; set; }
        public DesktopDeliveryType DeliveryType { get; set; }
        public PowerState PowerState { get; set; }
        public MachineInternalState MachineInternalState { get; set; }
        public bool PowerActionPending { get; set; }
        public MachineFaultState FaultState { get; set; }
        public string[] SupportedPowerActions { get; set; } = new string[0];
        public string[] PublishedApplications { get; set; } = new string[0];
    }

    public class Desktop
    {
        public int MachineUid { get; set; }
        public string MachineName { get; set; }
        public int DesktopGroupUid { get; set; }
        public string DesktopGroupName { get; set; }
        public DesktopDeliveryType DeliveryType { get; set; }
        public PowerState PowerState { get; set; }
        public MachineInternalState MachineInternalState { get; set; }
    }

    public class DesktopGroup
    {
        public int Uid { get; set; }
        public Guid UUID { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class AccessPolicyRule
    {
        public int DesktopGroupUid { get; set; }
        public bool Enabled { get; set; } = true;
        public AllowedUser AllowedUsers { get; set; }
        public bool IncludedUserFilterEnabled { get; set; }
        public User[] IncludedUsers { get; set; } = new User[0];
        public bool ExcludedUserFilterEnabled { get; set; }
        public User[] ExcludedUsers { get; set; } = new User[0];
    }

    public class ApplicationGroup
    {
        public int Uid { get; set; }
        public Guid UUID { get; set; }
        public bool Enabled { get; set; } = true;
        public bool UserFilterEnabled { get; set; }
        public string[] AssociatedUserNames { get; set; } = new string[0];
        public int[] AssociatedDesktopGroupUids { get; set; } = new int[0];
        public Guid[] AssociatedDesktopGroupUUIDs { get; set; } = new Guid[0];
    }

    public class Application
    {
        public string BrowserName { get; set; }
        public bool Enabled { get; set; } = true;
        public ApplicationType ApplicationType { get; set; }
        public string CommandLineExecutable { get; set; }
        public Dictionary<string, string> MetadataMap { get; set; } = new Dictionary<string, string>();
        public bool UserFilterEnabled { get; set; }
        public string[] AssociatedUserNames { get; set; } = new string[0];
        public int[] AssociatedDesktopGroupUids { get; set; } = new int[0];
        public int[] AssociatedApplicationGroupUids { get; set; } = new int[0];
        public Guid[] AssociatedApplicationGroupUUIDs { get; set; } = new Guid[0];
    }
}
