/*
 * Puts interfaces in front of HttpWebRequest and HttpWebResponse so the request used by
 * ADDMDataReader can be replaced. HttpWebRequestFactoryWrapper.Create passes the URI to the static
 * _factory, whose default builds a real HttpWebRequest and wraps it. Each wrapper property reads
 * and writes the wrapped object directly, and GetResponse returns the response inside a disposable
 * wrapper.
 */
using System;
using System.Net;

namespace ADDMSource
{
    public interface IHttpWebRequestFactory
    {
        IHttpWebRequest Create(string uri);
    }

    public interface IHttpWebRequest
    {
        string Method { get; set; }
        string Accept { get; set; }
        bool KeepAlive { get; set; }
        int Timeout { get; set; }
        System.Net.Security.RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; set; }
        IHttpWebResponse GetResponse();
    }

    public static class HttpWebRequestFactoryWrapper
    {
        public static IHttpWebRequest Create(string uri)
        {
            return _factory.Create(uri);
        }

        /// <summary>
        /// Public and static, so assigning another IHttpWebRequestFactory, such as one returning
        /// canned responses, changes every later Create call in the process.
        /// </summary>
        public static IHttpWebRequestFactory _factory = new HttpWebRequestFactory();

        private class HttpWebRequestFactory : IHttpWebRequestFactory
        {
            public IHttpWebRequest Create(string uri)
            {
                // WebRequest.Create picks the class by URI scheme; only http and https give an
                // HttpWebRequest, so other schemes fail this cast with InvalidCastException.
                return new HttpWebRequestWrapper((HttpWebRequest)WebRequest.Create(uri));
            }
        }
    }

    public class HttpWebRequestWrapper : IHttpWebRequest
    {
        private readonly HttpWebRequest _webRequest;

        public HttpWebRequestWrapper(HttpWebRequest request)
        {
            _webRequest = request;
        }

        public string Method
        {
            get { return _webRequest.Method; }
            set { _webRequest.Method = value; }
        }

        public string Accept
        {
            get { return _webRequest.Accept; }
            set { _webRequest.Accept = value; }
        }

        public bool KeepAlive
        {
            get { return _webRequest.KeepAlive; }
            set { _webRequest.KeepAlive = value; }
        }

        /// <summary>
        /// Milliseconds, as on HttpWebRequest.
        /// </summary>
        public int Timeout
        {
            get { return _webRequest.Timeout; }
            set { _webRequest.Timeout = value; }
        }

        public System.Net.Security.RemoteCertificateValidationCallback ServerCertificateValidationCallback
        {
            get { return _webRequest.ServerCertificateValidationCallback; }
            set { _webRequest.ServerCertificateValidationCallback = value; }
        }

        /// <summary>
        /// HttpWebRequest.GetResponse throws WebException for error status codes and failed
        /// connections, in which case no wrapper is built.
        /// </summary>
        public IHttpWebResponse GetResponse()
        {
            return new HttpWebResponseWrapper((HttpWebResponse)_webRequest.GetResponse());
        }
    }

    /// <summary>
    /// These interfaces gives us a way to create mock objects, since we can override the HttpWebResponseFactory
    /// that creates the HttpWebResponse objects, but the HttpWebResponse class does not implement any interface we could swap with a mock object.
    /// </summary>
    public interface IHttpWebResponse : IDisposable
    {
        System.IO.Stream GetResponseStream();
    }

    public class HttpWebResponseWrapper : IHttpWebResponse
    {
        public HttpWebResponseWrapper(HttpWebResponse response)
        {
            _webResponse = response;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The field is nulled after disposal, so a second Dispose does nothing; GetResponseStream
        /// has to be called before disposal.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && _webResponse != null)
            {
                _webResponse.Dispose();
                _webResponse = null;
            }
        }

        public System.IO.Stream GetResponseStream()
        {
            return _webResponse.GetResponseStream();
        }

        private System.Net.WebResponse _webResponse;
    }
}
