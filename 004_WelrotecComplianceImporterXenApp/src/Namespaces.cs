// Namespaces named in using directives (AclImporter, GetBrokerApplicationGroupCommandWrapper)
// whose members are used from elsewhere: DataHelper lives in the agent's namespace and the
// ConvertToCollection extension in PsObjectExtensions.
namespace Welrotec.Compliance.Importer.XenAppAgent.DataHelpers { }
namespace Welrotec.Compliance.Importer.XenAppAgent.Exceptions { }
namespace PowerShellSdk.Extensions { }
