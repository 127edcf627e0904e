/*
 * Fetches a URL with one HTTP request and reads the whole response into memory, so callers can
 * open it as a stream afterwards, any number of times. Each instance keeps only its last request
 * and response, so one instance serves one request at a time. The static Proxy applies to every
 * instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Xml.XPath;


public enum FetchMode
{
    GET
}

public sealed class HttpFetcher
{
    #region Private Members

    private HttpWebRequest request = null;
    private string responseString = null;
    private ResponseBuffer responseBuffer = null;
    private HeaderList headers;
    private string requestData;

    private static ICertificatePolicy certPolicy = null;
    private static Dictionary<string, string> mimeTypes = new Dictionary<string, string>();

    #endregion      

    #region Proxy

    /// <summary>
    /// A proxy for all web requests.
    /// </summary>
    public static IWebProxy Proxy = null;

    #endregion

    #region Constructors

    
    /// <summary>
    /// Create a new instance, making a copy of the existing instance.        
    /// </summary>
    public HttpFetcher(HttpFetcher inst)
    {
        request = null;
        responseString = null;
        responseBuffer = null;

        // A null source gives an empty header list; otherwise the source's entries are copied into
        // a new list, so the two instances do not share it.
        if (inst == null)
        {
            headers = new HeaderList();
        }
        else
        {
            headers = new HeaderList(inst.headers);
        }
    }

    /// <summary>
    /// Create using default values for all parameters.
    /// </summary>
    public HttpFetcher()
        : this(null)
    {
    }

    #endregion      

    #region Requests

    /// <summary>
    /// Sends the request and reads the whole response, which GetResponseStream then gives out.
    /// </summary>
    public void Request(string url, FetchMode mode)
    {
        request = (HttpWebRequest)WebRequest.Create(url);
        // The method name comes from the enum value's name; "GET" is the only value.
        request.Method = mode.ToString();
        request.Proxy = Proxy;
        // A fresh, empty buffer is set before the call, so if GetResponse throws,
        // GetResponseStream gives an empty stream rather than the previous response.
        responseBuffer = new ResponseBuffer();
        using (WebResponse response = request.GetResponse())
        using (Stream stream = response.GetResponseStream())
        {
            responseBuffer.Read(stream);
        }
    }

    /// <summary>
    /// A stream over the response that the last Request read.
    /// </summary>
    public Stream GetResponseStream()
    {
        // Request must have been called first, because responseBuffer is null until then.
        return responseBuffer.Open();
    }

    #endregion

    #region Nested Types

    private sealed class HeaderList
    {
        private List<string> items;

        public HeaderList()
        {
            items = new List<string>();
        }

        public HeaderList(HeaderList other)
        {
            items = new List<string>(other.items);
        }
    }

    private sealed class AcceptAllCertificatePolicy : ICertificatePolicy
    {
        public AcceptAllCertificatePolicy()
        {
        }

        /// <summary>
        /// Accepts a certificate only when the reported problem code is 0.
        /// </summary>
        public bool CheckValidationResult(ServicePoint servicePoint, X509Certificate certificate, WebRequest webRequest, int certificateProblem)
        {
            return certificateProblem == 0;
        }
    }

    private sealed class ResponseBuffer
    {
        private byte[] data = new byte[0];

        public ResponseBuffer()
        {
        }

        public void Read(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            // Reads the stream to its end; an empty body gives a zero-length array.
            stream.CopyTo(copy);
            data = copy.ToArray();
        }

        public Stream Open()
        {
            // Each call gives a new stream at position 0 over the same bytes, so the streams do
            // not affect one another.
            return new MemoryStream(data);
        }
    }

    #endregion
}
