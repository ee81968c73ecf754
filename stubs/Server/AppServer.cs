// Stands in for the app's server: listens for the app's socket (messages framed as
// ByteBuffer.WriteString writes them: little-endian ushort byte count, UTF-8 JSON) and, on a
// second port, for the web servers' HTTP requests (WebServer.cs).
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;

public partial class AppServer
{
    public readonly ServerSettings Settings;
    public TextWriter Log = Console.Out;
    public int TcpPort { get; private set; }
    public int HttpPort { get; private set; }

    TcpListener tcp, http;

    public AppServer(ServerSettings settings)
    {
        Settings = settings;
    }

    public void Start()
    {
        tcp = new TcpListener(IPAddress.Loopback, Settings.TcpPort);
        http = new TcpListener(IPAddress.Loopback, Settings.HttpPort);
        tcp.Start();
        http.Start();
        TcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
        HttpPort = ((IPEndPoint)http.LocalEndpoint).Port;
        _ = Accept(tcp, ServeSocket);
        _ = Accept(http, ServeHttp);
    }

    // Log is a synchronized writer (Console.Out, or TextWriter.Synchronized in the tests).
    void Print(string line)
    {
        Log.WriteLine(line);
    }

    async Task Accept(TcpListener listener, Func<NetworkStream, Task> serve)
    {
        while (true)
        {
            TcpClient c;
            try { c = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; } // the listener failed
            _ = Task.Run(async () =>
            {
                try { await serve(c.GetStream()); }
                catch (Exception) { } // the peer went away
                finally { c.Close(); }
            });
        }
    }

    // One connection carries any number of messages, each answered in turn.
    async Task ServeSocket(NetworkStream s)
    {
        byte[] head = new byte[2];
        while (true)
        {
            try { await s.ReadExactlyAsync(head); }
            catch (EndOfStreamException) { return; }
            byte[] body = new byte[BinaryPrimitives.ReadUInt16LittleEndian(head)];
            await s.ReadExactlyAsync(body);
            string text = Encoding.UTF8.GetString(body);
            Print("收到: " + text);
            string answer = Answer(text);
            Print("发送: " + answer);
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            byte[] msg = new byte[bytes.Length + 2];
            BinaryPrimitives.WriteUInt16LittleEndian(msg, (ushort)bytes.Length);
            bytes.CopyTo(msg, 2);
            await s.WriteAsync(msg);
        }
    }
}
