// Stand-in for the fire-sim subscription service (the check-subscription endpoint that
// MainMenuManager.IValidateHost posts the code to): a tiny HTTP listener on loopback that refuses
// every code. It never answers success, so the subscription check stays in force.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Subscription
{
    const string Refusal = "{\"success\":false,\"response\":null,\"msg\":\"Subscription code invalid\"}";
    static LoopbackHttp server;

    // The check's URL, on the listener (started on first use).
    public static string Url => (server ??= new LoopbackHttp(path => (200, Encoding.UTF8.GetBytes(Refusal)))).Url + "api/firesim/check-susbcription";
}

// A tiny HTTP server on 127.0.0.1 (a free port): every request, whatever its method, gets the
// status and body the given function returns for its path. Used by the subscription stand-in and,
// in the tests, as the video file server.
public sealed class LoopbackHttp : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Func<string, (int status, byte[] body)> answer;

    public LoopbackHttp(Func<string, (int status, byte[] body)> answer)
    {
        this.answer = answer;
        listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            }
            catch (SocketException)
            {
            }
        }) { IsBackground = true }.Start();
    }

    public string Url { get; }

    public void Dispose() => listener.Stop();

    void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) return;
                head.Append((char)b);
            }
            string[] lines = head.ToString().Split("\r\n");
            foreach (string line in lines)
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    for (int n = int.Parse(line.Substring(15).Trim()); n > 0 && stream.ReadByte() >= 0; n--) { }
                }
            }
            var (status, body) = answer(Uri.UnescapeDataString(lines[0].Split(' ')[1]));
            byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(top);
            stream.Write(body);
        }
    }
}
