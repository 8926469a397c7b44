// Stand-in for UnityEngine.WWW (Unity's engine is not available here): a real HTTP GET in the
// background, through the proxy that the standard http_proxy setting names.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly HttpClient m_Client;
        readonly Task<string> m_Request;

        public WWW(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            var handler = new HttpClientHandler();
            if (!string.IsNullOrEmpty(proxy))
            {
                handler.Proxy = new WebProxy(proxy);
                handler.UseProxy = true;
            }
            // This stub's request gives up after 10 seconds and the failure then shows in error;
            // Unity's WWW sets no such time limit.
            m_Client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
            m_Request = m_Client.GetStringAsync(url);
        }

        public bool isDone
        {
            get { return m_Request.IsCompleted; }
        }

        public string error
        {
            get { return m_Request.IsFaulted ? m_Request.Exception.GetBaseException().Message : null; }
        }

        public string text
        {
            get { return m_Request.IsCompletedSuccessfully ? m_Request.Result : string.Empty; }
        }

        public void Dispose()
        {
            m_Client.Dispose();
        }
    }
}
