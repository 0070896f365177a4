/*
 * Talks to a uCMDB server through HTTP(S) GET requests sent with network credentials. HTTPStream
 * runs the mapping's query through the JMX console in two steps. It first asks for the result
 * count, then requests that many results as XML and hands back the open response stream. The
 * constructor keeps that stream so that BytesRead can report progress. uCMDBServerVersion
 * separately reads the version and build number from the API connect page. When certificate
 * checking is off, each request gets a callback that accepts any server certificate.
 */
using System;
using System.Net;

namespace Welrotec.Importer.Staging.HPuCMDB {
    public class uCMDBJMXConsoleConnection {
        #region Class Variables

        private System.IO.Stream m_Stream;
        #endregion

        /// <summary>
        /// The stream is opened only when a mapping is passed; without one, m_Stream stays null and
        /// BytesRead reports 0.
        /// </summary>
        public uCMDBJMXConsoleConnection(string p_Protocol, int p_Port, string p_Server, string p_UserName, string p_Password, int p_Timeout,
            bool p_HTTPSCheckServerCertificate, SettingsMapping p_Mapping = null) {
            if (p_Mapping != null) {
                this.m_Stream = uCMDBJMXConsoleConnection.HTTPStream(p_Protocol, p_Port, p_Server, p_UserName, p_Password, p_Timeout, p_HTTPSCheckServerCertificate, p_Mapping);
            }
        }

        /// <summary>
        /// Returns the second response's stream without closing it, so the caller owns it and must
        /// read and close it.
        /// </summary>
        public static System.IO.Stream HTTPStream(string p_Protocol, int p_Port, string p_Server, string p_UserName, string p_Password, int p_Timeout,
            bool p_HTTPSCheckServerCertificate, SettingsMapping p_Mapping) {
            System.IO.Stream tResponseStream = null;
            System.Net.NetworkCredential tCredentials = new System.Net.NetworkCredential(p_UserName, p_Password);
            // retrieving amount of records to retrieve
            UriBuilder tURIQueryResultCount = new UriBuilder(p_Protocol, p_Server, p_Port, "jmx-console/HtmlAdaptor", string.Format("?action=invokeOpByName&name=UCMDB%3Aservice%3DTQL+Services&methodName=retrieveTqlResultCount&arg0=1&arg1={0}&arg2=True", p_Mapping.Query));
            // Null leaves validation to the default rules; the callback is attached per request,
            // not process-wide.
            System.Net.Security.RemoteCertificateValidationCallback tCertificateCallback = null;
            if (p_HTTPSCheckServerCertificate == false) {
                tCertificateCallback = delegate (object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) { return true; };
            }
            // conversion of URI to httpWebRequest
            HttpWebRequest tWebRequestQueryResultCount = (HttpWebRequest)WebRequest.Create(tURIQueryResultCount.Uri);
            tWebRequestQueryResultCount.Credentials = tCredentials;
            tWebRequestQueryResultCount.ServerCertificateValidationCallback = tCertificateCallback;
            tWebRequestQueryResultCount.Method = "GET";
            tWebRequestQueryResultCount.Accept = "text/xml";
            tWebRequestQueryResultCount.KeepAlive = false; // disabling keep alive to avoid errors for consecutive connections
            // The timeout is given in seconds and converted to milliseconds; for example, 30
            // becomes 30000.
            tWebRequestQueryResultCount.Timeout = p_Timeout * 1000;
            HttpWebResponse tWebResponseQueryResultCount = (HttpWebResponse)tWebRequestQueryResultCount.GetResponse();
            tResponseStream = tWebResponseQueryResultCount.GetResponseStream();
            System.IO.TextReader streamReader = new System.IO.StreamReader(tResponseStream);
            // Read the content of streamReader.
            string tReturnedString = streamReader.ReadToEnd();
            tWebResponseQueryResultCount.Close();
            // Scrapes the count from the HTML page: the text between "Count for pattern <query>:
            // <pre>" and the next </pre>. Regex.Escape makes characters in the query, such as
            // dots, match literally. If the page does not match, the value is an empty string and
            // is passed on as the count.
            string tQueryResultCount = System.Text.RegularExpressions.Regex.Match(tReturnedString, string.Format("<pre>Count for pattern {0}: <pre>(?<inbetween>.+?)</pre>", System.Text.RegularExpressions.Regex.Escape(p_Mapping.Query))).Groups["inbetween"].Value;

            // retrieving records
            UriBuilder tURIQueryResult = new UriBuilder(p_Protocol, p_Server, p_Port, "jmx-console/HtmlAdaptor", string.Format("?action=invokeOpByName&name=UCMDB%3Aservice%3DTQL+Services&methodName=retrieveTqlResult&arg0=1&arg1={0}&arg2={1}&arg3=mapxml", p_Mapping.Query, tQueryResultCount));
            // conversion of URI to httpWebRequest
            HttpWebRequest tWebRequestQueryResult = (HttpWebRequest)WebRequest.Create(tURIQueryResult.Uri);
            tWebRequestQueryResult.Credentials = tCredentials;
            tWebRequestQueryResult.ServerCertificateValidationCallback = tCertificateCallback;
            tWebRequestQueryResult.Method = "GET";
            tWebRequestQueryResult.Accept = "text/xml";
            tWebRequestQueryResult.KeepAlive = false; // disabling keep alive to avoid errors for consecutive connections
            tWebRequestQueryResult.Timeout = p_Timeout * 1000;
            HttpWebResponse tWebResponseQueryResult = (HttpWebResponse)tWebRequestQueryResult.GetResponse();
            tResponseStream = tWebResponseQueryResult.GetResponseStream();
            return tResponseStream;
        }

        // utility property to get to the total bytes read as the xmlReader progresses through the file
        public long BytesRead {
            get {
                if (this.m_Stream != null && this.m_Stream.CanSeek)
                    return this.m_Stream.Position;
                else return 0;
            }
        }
        /// <summary>
        /// Requests /ucmdb-api/connect and returns "ServerVersion.BuildNumber". A line that is not
        /// found leaves its part empty, so if both are missing the result is ".".
        /// </summary>
        public static string uCMDBServerVersion(string p_Protocol, int p_Port, string p_Server, string p_UserName, string p_Password, int p_Timeout,
            bool p_HTTPSCheckServerCertificate) {
            string tServerVersion = "";
            string tBuildNumber = "";
            System.Net.NetworkCredential tCredentials = new System.Net.NetworkCredential(p_UserName, p_Password);
            // retrieving the server version
            UriBuilder tUriConnect = new UriBuilder(p_Protocol, p_Server, p_Port, "/ucmdb-api/connect", "");
            System.Net.Security.RemoteCertificateValidationCallback tCertificateCallback = null;
            if (p_HTTPSCheckServerCertificate == false) {
                tCertificateCallback = delegate (object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) { return true; };
            }
            // conversion of URI to httpWebRequest
            HttpWebRequest tWebRequestConnect = (HttpWebRequest)WebRequest.Create(tUriConnect.Uri);
            tWebRequestConnect.Credentials = tCredentials;
            tWebRequestConnect.ServerCertificateValidationCallback = tCertificateCallback;
            tWebRequestConnect.Method = "GET";
            tWebRequestConnect.Accept = "text/xml";
            tWebRequestConnect.KeepAlive = false; // disabling keep alive to avoid errors for consecutive connections
            tWebRequestConnect.Timeout = p_Timeout * 1000;
            tWebRequestConnect.UserAgent = "HPuCMDBStage";
            HttpWebResponse tWebResponseConnect = (HttpWebResponse)tWebRequestConnect.GetResponse();
            System.IO.Stream tResponseStream = tWebResponseConnect.GetResponseStream();
            System.IO.TextReader streamReader = new System.IO.StreamReader(tResponseStream);
            // Read the content of streamReader.
            string tReturnedString = streamReader.ReadToEnd();
            tWebResponseConnect.Close();
            // With Multiline, $ matches before each newline. The lazy group stops one character
            // short of the line end, and the final . consumes that character, for example the \r
            // of a CRLF line. Lines ServerVersion=10.33\r and BuildNumber=123\r give 10.33.123.
            tServerVersion = System.Text.RegularExpressions.Regex.Match(tReturnedString, "ServerVersion=(?<inbetween>.+?).$", System.Text.RegularExpressions.RegexOptions.Multiline).Groups["inbetween"].Value;
            tBuildNumber = System.Text.RegularExpressions.Regex.Match(tReturnedString, "BuildNumber=(?<inbetween>.+?).$", System.Text.RegularExpressions.RegexOptions.Multiline).Groups["inbetween"].Value;
            return String.Format("{0}.{1}", tServerVersion, tBuildNumber);
        }
    }
}
