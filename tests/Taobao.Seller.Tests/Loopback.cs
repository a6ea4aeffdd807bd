/*
 * The constructor reserves a port and starts serving on a background task; a test sends its
 * request, calls Served, and then reads Request and Body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

// A loopback HTTP listener that answers one request with a fixed reply and status and keeps what it was sent.
internal sealed class Loopback : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly Task served;
    public readonly string Url;
    public HttpListenerRequest Request;
    public string Body;

    public Loopback(byte[] reply, int status = 200)
    {
        // Port 0 makes the system pick a free port. The probe is stopped so that HttpListener,
        // whose prefix needs a concrete port, can take that number.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        this.Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        this.listener.Prefixes.Add(this.Url);
        this.listener.Start();
        this.served = Task.Run(() =>
        {
            HttpListenerContext context = this.listener.GetContext();
            this.Request = context.Request;
            this.Body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        });
    }

    public Loopback Served()
    {
        // This waits at most ten seconds and returns even on timeout, so Request and Body can
        // still be null.
        this.served.Wait(10000);
        return this;
    }

    public void Dispose()
    {
        this.listener.Close();
    }
}
