/*
 * Holds the shared ResourceManager that every logged message in the library is read from;
 * SetResourceManager must run before any of them, or they dereference null.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace BRIVIRENDataExportUtility.Library
{
    public class BRIVIRENDataExportUtilityResourceLibrary
    {
        public static ResourceManager  resourceManager;
      
        public static void SetResourceManager(Assembly resourceAssembly)
        {
            CultureInfo currentCulture = CultureInfo.CurrentCulture;
            // Makes the UI culture match the formatting culture, so resource lookups follow it.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = currentCulture;
            resourceManager = new ResourceManager("BRIVIRENDataExportUtility.Resources.BRIVIRENDataExportUtility", resourceAssembly);

        }

    }
}
