/*
 * Reads the server, database and staging sections of an XML settings file into typed objects, each
 * built from one element that may be null. The server and staging constructors pass default values
 * to the attribute helpers of Settings. The staging Method is the single source of four derived
 * flags that say which stages of a run are enabled.
 */
using System;
using System.Xml.Linq;

namespace Welrotec.Importer.Staging.HPuCMDB
{
	public class SettingsServer
	{
		public SettingsServer(XElement p_Node)
		{
			// A missing element keeps the property initialisers.
			if (p_Node != null)
			{
				Protocol = Settings.GetStringAttribute(p_Node, "protocol", "http");
				Port = Settings.GetIntAttribute(p_Node, "port", 80);
				// Protocol, Port, certificate check and Timeout defaults here match their property
				// initialisers; Address, Username and Password get "" here but stay null when the
				// element is missing.
				Address = Settings.GetStringAttribute(p_Node, "address", "");
				Username = Settings.GetStringAttribute(p_Node, "username", "");
				Password = Settings.GetStringAttribute(p_Node, "password", "");
				HttpsCheckServerCertificate = Settings.GetBoolAttribute(p_Node, "https-check-server-certificate", true);
				Timeout = Settings.GetIntAttribute(p_Node, "timeout", 180);
			}
		}

		public string Protocol { get; set; } = "http";
		public int Port { get; set; } = 80;
		public string Address { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public bool HttpsCheckServerCertificate { get; set; } = true;
		public int Timeout { get; set; } = 180; // timeout in seconds
	}

	public class SettingsDatabase
	{
		public SettingsDatabase(XElement p_Node)
		{
			if (p_Node != null)
			{
				// A present element without a connection-string attribute makes .Value throw
				// NullReferenceException.
				ConnectionString = p_Node.Attribute("connection-string").Value;
			}
		}

		public string ConnectionString { get; set; }
	}

	public class SettingsStaging
	{
		/// <summary>
		/// Flags per method: STAGE sets query and download; PRESTAGED sets database and file
		/// import; STAGED sets all four; STREAM sets query and database; SQLGENERATE sets none.
		/// </summary>
		public enum Methods
		{
			STAGE,   // for backwards compatability
			PRESTAGED,
			STAGED,
			STREAM,
			SQLGENERATE
		}

		public SettingsStaging(XElement p_Node)
		{
			if (p_Node != null)
			{
				Path = Settings.GetStringAttribute(p_Node, "path", ".");
				// The attribute is upper-cased before Enum.Parse, so "stream" and "Staged" both
				// match; a name outside the enum throws ArgumentException.
				Method = (Methods)Enum.Parse(typeof(Methods), Settings.GetStringAttribute(p_Node, "method", "stream").ToUpper());
			}
		}

		// do uCMDB queries?
		public bool DouCMDBQuery
		{
			get
			{
				return Method == Methods.STAGE || Method == Methods.STAGED || Method == Methods.STREAM;
			}
		}

		// do database import?
		public bool DoDatabase
		{
			get
			{
				return Method == Methods.PRESTAGED || Method == Methods.STAGED || Method == Methods.STREAM;
			}
		}

		// do uCMDB download?
		public bool DouCMDBDownload
		{
			get
			{
				return Method == Methods.STAGE || Method == Methods.STAGED;
			}
		}

		// do file import?
		public bool DoFileImport
		{
			get
			{
				return Method == Methods.PRESTAGED || Method == Methods.STAGED;
			}
		}

		public string Path { get; set; } = ".";
		public Methods Method { get; set; } = Methods.STREAM;
	}
}
