using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welrotec.Compliance.Importer.DDMIAgent
{
	/// <summary>
	/// Provides the unprocessed inventories for all threads to use as source data.
	/// </summary>
	class InventorySource
	{
		/// <summary>
		/// Directory where the source XSF files are located. 
		/// </summary>
		private string m_SourceDirectory;

		/// <summary>
		/// Lazy sequence: the directory is listed on the first MoveNext, not in the constructor,
		/// and files are filtered as threads pull them.
		/// </summary>
		private IEnumerable<FileInfo> m_InventoryEnumerable;

		/// <summary>
		/// One enumerator shared by every worker thread; it must only be advanced under the lock in
		/// GetNextInventoryFile.
		/// </summary>
		private IEnumerator<FileInfo> m_InventoryEnumerator;

		/// <summary>
		/// Creates a new instance of the class <see cref="InventorySource"/>
		/// </summary>
		/// <param name="p_SourceDirectory">Directory where the source XSF files are located.</param>
		public InventorySource(string p_SourceDirectory, List<InventoryImportDateInfo> p_InventoryImportDateInfos)
		{
			m_SourceDirectory = p_SourceDirectory;
			m_InventoryEnumerable = this.EnumerateInventoryFileInfos(p_InventoryImportDateInfos);
			m_InventoryEnumerator = m_InventoryEnumerable.GetEnumerator();
		}

		/// <summary>
		/// Gets the next inventory file to process.
		/// </summary>
		/// <returns>If there is another inventory file still to process, it is returned. If not, null is returned.</returns>
		public FileInfo GetNextInventoryFile()
		{
			// IEnumerator is not thread-safe, so MoveNext and Current are read together under one
			// lock to stop two threads from getting the same file.
			lock (m_InventoryEnumerator)
			{
				// Call MoveNext(). If false, return null.
				if (!m_InventoryEnumerator.MoveNext()) { return null; }
				return m_InventoryEnumerator.Current;
			}
		}

		/// <summary>
		/// Enumerates all XSF files in the source directory and returns a FileInfo object for those needing processing.
		/// </summary>
		/// <returns>All FileInfo objects needing processing.</returns>
		private IEnumerable<FileInfo> EnumerateInventoryFileInfos(List<InventoryImportDateInfo> p_InventoryImportDateInfos)
		{
			foreach (string path in Directory.GetFiles(m_SourceDirectory))
			{
				var currentFileInfo = new FileInfo(path);
				if (".XSF".Equals(currentFileInfo.Extension, StringComparison.InvariantCultureIgnoreCase))
				{
					// Matching is by file name only and case-insensitive, so files with the same
					// name in different folders share one import date.
					InventoryImportDateInfo currentDateInfo = p_InventoryImportDateInfos
						.Where(x => currentFileInfo.Name.Equals(x.InventoryFileName, StringComparison.InvariantCultureIgnoreCase))
						.FirstOrDefault();

					// A file is imported when it has no recorded date or its last write time is
					// strictly later than the recorded date. An equal time counts as already
					// imported.
					if (currentDateInfo == null || currentDateInfo.InventoryfileDate < currentFileInfo.LastWriteTime)
					{
						Logger.LogMessage(MessageType.Informational, "Processing " + path);
						yield return currentFileInfo;
					}
					else
					{
						Logger.LogMessage(MessageType.Informational, "Skipping '" + path + "' because the inventory file is not newer than the DDMI data.");
					}
				}
			}
		}
	}
}
