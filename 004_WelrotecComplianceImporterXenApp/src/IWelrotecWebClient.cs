/*
 * Minimal web-client abstraction for uploading a string to a URI with either explicit or default
 * credentials.
 */
using System.Net;

namespace Welrotec.Compliance.Importer.XenAppAgent {
    public interface IWelrotecWebClient {
        ICredentials Credentials { get; set; }
        bool UseDefaultCredentials { get; set; }
        string UploadString(System.Uri p_Address, string p_Method, string p_Data);
    }
}
