using System.Linq;
using System.Threading;

namespace Welrotec.Compliance.Importer.DDMIAgent.Logic
{
	/// <summary>
	/// Defines the operations of a single thread for processing inventory into the staging database.
	/// </summary>
	class InventoryProcessorThread
	{
		/// <summary>
		/// Defines the source of unprocessed inventories.
		/// </summary>
		private InventorySource m_InventorySource;

		/// <summary>
		/// Transports data from XSF into the target database.
		/// </summary>
		private DataTransport m_DataTransport;

		/// <summary>
		/// Defines the thread this object is running on.
		/// </summary>
		public Thread Thread { get; set; }

		/// <summary>
		/// Creates a new instance of <see cref="InventoryProcessorThread"/>
		/// </summary>
		/// <param name="p_InventorySource">Defines the source of unprocessed inventories.</param>
		/// <param name="p_ConnectionString">Defines the target of transported data.</param>
		/// <param name="p_Timeout">Timeout for SQL command execution.</param>
		public InventoryProcessorThread(InventorySource p_InventorySource, string p_ConnectionString, int p_Timeout)
		{
			m_InventorySource = p_InventorySource;
			m_DataTransport = new DataTransport(p_ConnectionString, p_Timeout);
		}

		/// <summary>
		/// Starts running the configured thread.
		/// </summary>
		public void Start()
		{
			// A new thread is created on every call, so Start is meant to be called once per
			// instance.
			Thread = new Thread(new ThreadStart(Process));
			Thread.Start();
		}

		/// <summary>
		/// Handles the finding inventories needing processing and calls for their processing and importing into the database.
		/// </summary>
		private void Process()
		{
			var fileInfo = m_InventorySource.GetNextInventoryFile();

			while (fileInfo != null)
			{
				m_DataTransport.ImportInventory(fileInfo);

				fileInfo = m_InventorySource.GetNextInventoryFile();
			}
		}
	}
}
