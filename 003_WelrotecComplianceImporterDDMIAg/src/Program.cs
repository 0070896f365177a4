/*
 * Parses the command line, checks the thread count and source folder, and loads the dates of
 * already-imported files. It then imports inventory files on several worker threads and finishes
 * with one post-processing step. The dates are loaded before the InventorySource is built because
 * it filters files against them. All workers share that one InventorySource, which hands each file
 * to exactly one worker, and each worker owns its own DataTransport. Main joins every worker
 * before post-processing, so the cleanup procedure runs only after all of them have stopped.
 */
using System;
using System.Collections.Generic;
using CommandLine;
using Welrotec.Compliance.Importer.DDMIAgent.Logic;
using Welrotec.Compliance.Importer.DDMIAgent.Properties;
using System.IO;

namespace Welrotec.Compliance.Importer.DDMIAgent
{
	class Program
	{
		private const int MaxNumberOfThreads = 20;

		/// <summary>
		/// Program the entry method.
		/// </summary>
		/// <param name="args">Command line arguments.</param>
		private static void Main(string[] args)
		{
			CommandLineOptions options = new CommandLineOptions();
			var parser = new Parser(settings => { settings.HelpWriter = Console.Error; });
			// On bad arguments the parser writes help to standard error and ParseArguments returns
			// false, so Main exits without doing anything.
			if (parser.ParseArguments(args, options))
			{
				// Set logging level.
				Logger.LoggingLevel = options.LoggingLevel;

				// Ensure there is an acceptable number of threads.
				if (options.Threads > MaxNumberOfThreads || options.Threads < 1) { Console.WriteLine(Resources.InvalidNumberOfThreadsMessage, MaxNumberOfThreads); return; }
   				
				// The logging level was set above so that this and every later message is filtered
				// by it.
				Logger.LogMessage(MessageType.Informational, "Loading Inventory dates from database.");
				List<InventoryImportDateInfo> infos;
				try
				{
					infos = InventoryImportDateInfo.GetInventoryImportDateInfos(options.DatabaseConnectionString, options.TimeOut);
				}
				catch (Exception ex)
				{
					Logger.LogMessage(
						MessageType.Error,
						"There was an error while connecting to the staging database. Check your database connection string and try again.");
					Logger.LogMessage(MessageType.Error, ex.Message);
					Logger.LogMessage(MessageType.Error, ex.StackTrace);
					Console.WriteLine(Resources.DatabaseConnectionError);
					Console.WriteLine(ex.Message);
					Console.WriteLine(ex.StackTrace);
					return;
				}

				// The folder check comes after the database check, so a bad connection string is
				// reported first.
				if (!Directory.Exists(options.SourceInventoryFolder))
				{
					Logger.LogMessage(MessageType.Error, "The source directory \"" + options.SourceInventoryFolder + "\" does not exist.");
					Console.WriteLine(Resources.SourceFolderDoesNotExistError, options.SourceInventoryFolder);
					return;
				}

				try
				{
					// Create all threads.
					var inventorySource = new InventorySource(options.SourceInventoryFolder, infos);
					var processingThreads = new InventoryProcessorThread[options.Threads];
					// All workers are created before any of them starts, so a failure in this loop
					// leaves nothing running.
					for (int index = 0; index < options.Threads; index++) { processingThreads[index] = new InventoryProcessorThread(inventorySource, options.DatabaseConnectionString, options.TimeOut); }

					Logger.LogMessage(MessageType.Informational, "Beginning import of inventories in " + options.SourceInventoryFolder);

					// Start all threads.
					foreach (var thread in processingThreads) { thread.Start(); }

					// Wait for all threads to exit.
					foreach (var thread in processingThreads) { thread.Thread.Join(); }

					// Now that all inventory is in the staging tables, do post processing.
					PostProcessing.DoPostProcessing(options.DatabaseConnectionString, options.TimeOut);

				}
				catch (Exception ex)
				{
					Logger.LogMessage(MessageType.Error, "There was a problem while processing inventory files:");
					Logger.LogMessage(MessageType.Error, ex.Message);
					Logger.LogMessage(MessageType.Error, ex.StackTrace);
					Console.WriteLine(Resources.GeneralError);
					Console.WriteLine(ex.Message);
					Console.WriteLine(ex.StackTrace);
				}
			}
		}
	}
}
