// Stand-in for the internet time service that BraraNex.Time.OfflineTime asks (not reachable here):
// an HTTP server on 127.0.0.1 that answers any GET, proxied or not, with the current local time.
// Start it with `dotnet run --project stubs/TimeServer -- PORT` and set http_proxy=http://127.0.0.1:PORT.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class TimeServer : IDisposable
{
    readonly TcpListener m_Listener;
    int m_Requests;

    public TimeServer(int port = 0)
    {
        m_Listener = new TcpListener(IPAddress.Loopback, port);
        m_Listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public int port
    {
        get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
    }

    /// <summary>How many requests it has answered.</summary>
    public int requests
    {
        get { return m_Requests; }
    }

    void Serve()
    {
        try
        {
            while (true)
            {
                using (TcpClient client = m_Listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string line = reader.ReadLine();
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    string body = line != null && line.StartsWith("GET ") ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : "";
                    string status = body.Length > 0 ? "200 OK" : "405 Method Not Allowed";
                    byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    stream.Write(reply, 0, reply.Length);
                    Interlocked.Increment(ref m_Requests);
                }
            }
        }
        catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is IOException)
        {
        }
    }

    public void Dispose()
    {
        m_Listener.Stop();
    }
}
