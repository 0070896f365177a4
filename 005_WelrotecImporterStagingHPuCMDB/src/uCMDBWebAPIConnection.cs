/*
 * Wraps a uCMDB SOAP web service client to run a topology query and return its whole result. The
 * constructor builds the service proxy through CreateService, plus a context that names this
 * assembly as the caller. RetrieveTopologyMap sends either a TQL definition or a query name. It
 * lets ProcessTopology gather the chunked results into one map, then releases the server-side
 * chunks. uCMDBServerVersion is a separate static HTTP call that reads the version from the API
 * connect page.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Linq;
using System;

namespace Welrotec.Importer.Staging.HPuCMDB
{
    public class uCMDBWebAPIConnection
    {
        #region Class Variables

        /// <summary>
        /// The service proxy and caller context are shared by every request made through this
        /// instance.
        /// </summary>
        private wrCMDB.UcmdbService m_uCMDBService;
        private wrCMDB.CmdbContext m_uCMDBContext;

        #endregion

        public uCMDBWebAPIConnection(SettingsServer p_Server)
        {
            string ProductName = Assembly.GetExecutingAssembly().GetName().Name;
            if (p_Server.HttpsCheckServerCertificate == false)
            {
                // This callback is set on ServicePointManager, so it accepts any server
                // certificate for every later HTTPS connection in the process, not just this
                // service.
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    delegate (object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                    System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
                    { return true; };
            }
            m_uCMDBService = uCMDBWebAPIConnection.CreateService(p_Server.Protocol, p_Server.Port, p_Server.Address,
                p_Server.Username, p_Server.Password, p_Server.Timeout);
            m_uCMDBContext = new wrCMDB.CmdbContext();
            m_uCMDBContext.callerApplication = ProductName;
        }

        /// <summary>
        /// Makes the same connect-page request as uCMDBJMXConsoleConnection.uCMDBServerVersion but
        /// reads its settings from a SettingsServer. It returns "ServerVersion.BuildNumber", with
        /// an empty part for any line not found.
        /// </summary>
        public static string uCMDBServerVersion(SettingsServer p_Server)
        {
            string tServerVersion = "";
            string tBuildNumber = "";
            NetworkCredential tCredentials = new NetworkCredential(p_Server.Username, p_Server.Password);
            // retrieving the server version
            UriBuilder tUriConnect = new UriBuilder(p_Server.Protocol, p_Server.Address, p_Server.Port, "/ucmdb-api/connect", "");
            System.Net.Security.RemoteCertificateValidationCallback tCertificateCallback = null;
            if (p_Server.HttpsCheckServerCertificate == false) {
                tCertificateCallback = delegate (object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) { return true; };
            }
            // conversion of URI to httpWebRequest
            HttpWebRequest tWebRequestConnect = (HttpWebRequest)WebRequest.Create(tUriConnect.Uri);
            tWebRequestConnect.Credentials = tCredentials;
            tWebRequestConnect.ServerCertificateValidationCallback = tCertificateCallback;
            tWebRequestConnect.Method = "GET";
            tWebRequestConnect.Accept = "text/xml";
            tWebRequestConnect.KeepAlive = false; // disabling keep alive to avoid errors for consecutive connections
            tWebRequestConnect.Timeout = p_Server.Timeout * 1000;
            tWebRequestConnect.UserAgent = "HPuCMDBStage";
            HttpWebResponse tWebResponseConnect = (HttpWebResponse)tWebRequestConnect.GetResponse();
            System.IO.Stream tResponseStream = tWebResponseConnect.GetResponseStream();
            System.IO.TextReader streamReader = new System.IO.StreamReader(tResponseStream);
            // Read the content of streamReader.
            string tReturnedString = streamReader.ReadToEnd();
            tWebResponseConnect.Close();
            // The last . in each pattern consumes the character before the line end, such as a
            // carriage return, which keeps it out of the group.
            tServerVersion = System.Text.RegularExpressions.Regex.Match(tReturnedString, "ServerVersion=(?<inbetween>.+?).$", RegexOptions.Multiline).Groups["inbetween"].Value;
            tBuildNumber = System.Text.RegularExpressions.Regex.Match(tReturnedString, "BuildNumber=(?<inbetween>.+?).$", RegexOptions.Multiline).Groups["inbetween"].Value;
            return string.Format("{0}.{1}", tServerVersion, tBuildNumber);
        }

        /// <summary>
        /// Builds a proxy for /axis2/services/UcmdbService. The credentials are registered in a
        /// CredentialCache for that exact URI under the Basic scheme, and the timeout is given in
        /// seconds, so 60 becomes 60000.
        /// </summary>
        public static wrCMDB.UcmdbService CreateService(string p_Protocol, int p_Port,
            string p_Server, string p_Username, string p_Password, int p_Timeout)
        {
            wrCMDB.UcmdbService tService= new wrCMDB.UcmdbService();
            NetworkCredential tCredentials = new NetworkCredential(p_Username, p_Password);
            CredentialCache tCacheCredentials = new CredentialCache();
            UriBuilder tUcmdbServiceUri = new UriBuilder(p_Protocol, p_Server, p_Port, "/axis2/services/UcmdbService", "");
            tCacheCredentials.Add(tUcmdbServiceUri.Uri, "Basic", tCredentials);
            tService.Credentials = tCacheCredentials;
            tService.Url = tUcmdbServiceUri.Uri.AbsoluteUri;
            tService.Timeout = p_Timeout * 1000; // in milliseconds

            return tService;
        }

        /// <summary>
        /// Runs the mapping's query and returns all nodes and relations. The comparison with "tql"
        /// is exact and case-sensitive; any other QueryType is treated as the name of a query.
        /// </summary>
        public wrCMDB.TopologyMap RetrieveTopologyMap(SettingsMapping p_Mapping)
        {
            wrCMDB.TopologyMap tTopoMap = null;
            wrCMDB.ChunkInfo tChunkInfo = null;
            if (p_Mapping.QueryType.Equals("tql"))
            {
                wrCMDB.executeTopologyQueryWithParameters tRequestParameters = new wrCMDB.executeTopologyQueryWithParameters();
                tRequestParameters.cmdbContext = m_uCMDBContext;
                // Here Query holds the query XML itself; it is trimmed and sent without
                // parameterized nodes.
                tRequestParameters.queryXml = p_Mapping.Query.Trim();
                tRequestParameters.parameterizedNodes = null;
                wrCMDB.executeTopologyQueryByNameWithParametersResponse tResponse = m_uCMDBService.executeTopologyQueryWithParameters(tRequestParameters);
                tTopoMap = tResponse.topologyMap;
                tChunkInfo = tResponse.chunkInfo;
            }
            else
            {
                wrCMDB.executeTopologyQueryByName tRequestParameters = new wrCMDB.executeTopologyQueryByName();
                tRequestParameters.cmdbContext = m_uCMDBContext;
                tRequestParameters.queryName = p_Mapping.Query;
                wrCMDB.executeTopologyQueryByNameResponse tResponse = m_uCMDBService.executeTopologyQueryByName(tRequestParameters);
                tTopoMap = tResponse.topologyMap;
                tChunkInfo = tResponse.chunkInfo;
            }
            // ProcessTopology must run before the release below, because it pulls the chunks by
            // the key that releaseChunks then frees. The release is sent even when the result was
            // not chunked.
            wrCMDB.TopologyMap tReturnTopology = this.ProcessTopology(tTopoMap, tChunkInfo);
            Logger.LogMessage(MessageType.Informational, Properties.Resources.LogMsguCMDBAllDataRetrieved);

            wrCMDB.releaseChunks tChunkRelease = new wrCMDB.releaseChunks();
            tChunkRelease.cmdbContext = m_uCMDBContext;
            tChunkRelease.chunksKey = tChunkInfo.chunksKey;
            m_uCMDBService.releaseChunks(tChunkRelease);

            return tReturnTopology;
        }

        /// <summary>
        /// Returns the first response's map unchanged when numberOfChunks is 0 or less. Otherwise
        /// it pulls chunks 1 through N in order and joins their CI nodes and relation nodes into a
        /// new map; only those two arrays are filled on it. For example, 3 chunks of 500 CIs each
        /// give 1500 CIs.
        /// </summary>
        private wrCMDB.TopologyMap ProcessTopology(wrCMDB.TopologyMap p_TopologyMap, wrCMDB.ChunkInfo p_ChunkInfo)
        {
            wrCMDB.TopologyMap tReturn = new wrCMDB.TopologyMap();
            List<wrCMDB.CINode> CINodes = new List<wrCMDB.CINode>();
            List<wrCMDB.RelationNode> RelationNodes = new List<wrCMDB.RelationNode>();
            int tNoOfChunks = p_ChunkInfo.numberOfChunks;
            if (tNoOfChunks > 0)
            {
                Logger.LogMessage(MessageType.Informational, Properties.Resources.LogMsguCMDBChunkSummary, tNoOfChunks);
                Logger.LogNewLine();

                // Chunk numbering starts at 1 and includes the last chunk.
                for (int i = 1; i <= tNoOfChunks; i++)
                {
                    wrCMDB.ChunkRequest tChunkRequest = new wrCMDB.ChunkRequest();
                    tChunkRequest.chunkInfo = p_ChunkInfo;
                    tChunkRequest.chunkNumber = i;
                    wrCMDB.pullTopologyMapChunks tRequestParameters = new wrCMDB.pullTopologyMapChunks();
                    tRequestParameters.ChunkRequest = tChunkRequest;
                    tRequestParameters.cmdbContext = m_uCMDBContext;
                    // retry logic for the pull when a timeout occurs
                    int tRetryLimit = 4;
                    int tCount = 0;
                    wrCMDB.pullTopologyMapChunksResponse tResponse = new wrCMDB.pullTopologyMapChunksResponse();
                    while (tRetryLimit > 0)
                    {
                        try
                        {
                            tRetryLimit--;
                            tCount++;
                            tResponse = m_uCMDBService.pullTopologyMapChunks(tRequestParameters);
                            tRetryLimit = 0; // we succeeded, so stop retrys
                        }
                        catch (Exception tExc)
                        {
                            Logger.LogMessage(MessageType.Warning, Properties.Resources.LogMsgExceptionWeb, tExc.Message);
                            System.Threading.Thread.Sleep(2000 * tCount); // waits 2-6 seconds depending on retries
                            if (tRetryLimit <= 1) // stop giving it another shot
                            {
                                // The last failure propagates, which stops the pull of all
                                // remaining chunks.
                                throw tExc;
                            }
                        }
                    }
                    if (tResponse != null)
                    {
                        wrCMDB.TopologyMap tChunkTopology = tResponse.topologyMap;
                        // Either array can be null in a chunk, so each is checked before it is
                        // appended.
                        if (tChunkTopology.CINodes != null)
                        {
                            CINodes.AddRange(tChunkTopology.CINodes);
                        }
                        if (tChunkTopology.relationNodes != null)
                        {
                            RelationNodes.AddRange(tChunkTopology.relationNodes);
                        }
                    }
                    // Progress messages overwrite one console line with i of N, and LogNewLine
                    // after the loop ends that line.
                    Logger.LogMessage(MessageType.Progress, Properties.Resources.LogMsguCMDBChunkRetrieved, i, tNoOfChunks);
                }
                Logger.LogNewLine();
                tReturn.CINodes = CINodes.ToArray();
                tReturn.relationNodes = RelationNodes.ToArray();
            }
            else
            {
                tReturn = p_TopologyMap;
            }
            return tReturn;
        }
    }
}
