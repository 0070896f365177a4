using System;
using System.Net;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// Thin wrapper that forwards every member to the WebClient it was given, so uploads can be
    /// reached through IWelrotecWebClient.
    /// </summary>
    public class WelrotecWebClient : IWelrotecWebClient
    {
        private WebClient m_wc;

        public WelrotecWebClient(WebClient p_WebClient)
        {
            m_wc = p_WebClient;


        }
        public ICredentials Credentials
        {
            get
            {
                return m_wc.Credentials;
            }
            set
            {
                m_wc.Credentials = value;
            }
         
        }

        public bool UseDefaultCredentials { 
            get
            {
                return m_wc.UseDefaultCredentials;
            }
            set
            {
                m_wc.UseDefaultCredentials = value;
            } } 


        /// <summary>
        /// Explicit interface member: it is only reachable through an IWelrotecWebClient reference,
        /// not through the class type.
        /// </summary>
        string IWelrotecWebClient.UploadString(Uri p_Address, string p_Method, string p_Data)
        {
            return m_wc.UploadString(p_Address, p_Method, p_Data);
        }
    }
}
