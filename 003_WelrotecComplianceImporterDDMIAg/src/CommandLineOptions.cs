/*
 * Declares the switches the CommandLine parser in Program fills in: -s and -d are required, while
 * -l, -t and -n fall back to 1, 3600 and 5, and usage help comes from a resource string.
 */
using CommandLine;
using Welrotec.Compliance.Importer.DDMIAgent.Properties;

namespace Welrotec.Compliance.Importer.DDMIAgent
{
	class CommandLineOptions
	{
		[Option('s', "source", DefaultValue="", Required = true, HelpText = "Location of source files")]
		public string SourceInventoryFolder { get; set; }
		
		[Option('d', "database", DefaultValue = "", Required = true, HelpText = "Connection string to target database")] 
		public string DatabaseConnectionString { get; set; }

		[Option('l', "logging", Required = false, DefaultValue = 1, HelpText = "Indicates level of logging. 0 = no logging, 1 = log errors, 2 = log warnings, 3 = verbose logging")]
		public int LoggingLevel { get; set; }

		[Option('t', "timeout", Required = false, DefaultValue = 3600, HelpText = "SQL timeout value")]
		public int TimeOut { get; set; }

		/// <summary>
		/// Program rejects values above 20 or below 1 before any work starts.
		/// </summary>
		[Option('n', "threads", Required = false, DefaultValue = 5, HelpText = "Number of threads")]
		public int Threads { get; set; }

		[HelpOption]
		public string GetUsage()
		{
			return Resources.UsageMessage;
		}
	}
}
