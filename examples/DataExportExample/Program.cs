// Example caller of BRIVIRENDataExportUtility.Library: hands in its own log messages, then exports the
// rows of Queries/Devices.txt (run on the BRIVIREN database) into the intermediate table ExportedDevices.
using System;
using BRIVIRENDataExportUtility.Library;

namespace DataExportExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Program).Assembly));
            BRIVIRENDataExportUtilityResourceLibrary.SetResourceManager(typeof(Program).Assembly);
            try
            {
                new ExportCustomViewData(-1, "Devices", "ExportedDevices");
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
