using System;

namespace ADDMSource
{
    public interface IHttpWebResponse : IDisposable
    {
        System.IO.Stream GetResponseStream();
    }

    /// <summary>
    /// The request members are grouped behind this interface so a factory can supply the object
    /// that does the request.
    /// </summary>
    public interface IHttpWebRequest
    {
        IHttpWebResponse GetResponse();

        string Method { get; set; }
        string Accept { get; set; }
        bool KeepAlive { get; set; }
        int Timeout { get; set; }
    }

    public interface IHttpWebRequestFactory
    {
        IHttpWebRequest Create(string uri);
    }
}
