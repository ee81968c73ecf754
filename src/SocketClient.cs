/*
 * Keeps one TCP link to the server: SendConnect connects and starts a background reader, and
 * SendMessage writes under a lock, connecting first when there is no stream. The reader turns each
 * length-prefixed frame into a string for DispatcherEventName.Judge; a read or write failure sets
 * stream to null so the next send reconnects.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 与服务器的TCP连接  每条消息为 ByteBuffer.WriteString 的格式
/// 服务器地址取环境变量 APP_SERVER（host:port），默认本机 127.0.0.1:8885
/// </summary>
public class SocketClient
{
    private static SocketClient instance;
    private TcpClient client;
    private NetworkStream stream;
    private readonly object sendLock = new object();

    public static SocketClient GetInstance()
    {
        if (instance == null)
        {
            instance = new SocketClient();
        }
        return instance;
    }

    public void SendConnect()
    {
        // The value must be host:port; with no colon, address[1] throws inside the try and counts
        // as a failed connect.
        string[] address = (Environment.GetEnvironmentVariable("APP_SERVER") ?? "127.0.0.1:8885").Split(':');
        try
        {
            client = new TcpClient();
            client.Connect(address[0], int.Parse(address[1]));
            stream = client.GetStream();
            Thread thread = new Thread(Receive);
            thread.IsBackground = true;
            thread.Start(stream);
            Debug.Log("连接服务器成功");
        }
        catch (Exception e)
        {
            stream = null;
            Debug.LogError("连接服务器失败:" + e.Message);
        }
    }

    public void SendMessage(ByteBuffer buffer)
    {
        // If connecting fails here, stream is still null and the write below throws; the catch
        // logs it and the message is not kept.
        if (stream == null)
        {
            SendConnect();
        }
        byte[] bytes = buffer.ToBytes();
        buffer.Close();
        lock (sendLock)
        {
            try
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                stream = null;
                Debug.LogError("发送失败:" + e.Message);
            }
        }
    }

    private void Receive(object state)
    {
        NetworkStream ns = (NetworkStream)state;
        try
        {
            while (true)
            {
                byte[] head = ReadBytes(ns, 2);
                // Two-byte little-endian length: bytes 0x10, 0x02 mean 16 + 2×256 = 528 payload
                // bytes, so a frame holds at most 65535.
                int len = head[0] | head[1] << 8;
                byte[] message = new byte[2 + len];
                head.CopyTo(message, 0);
                ReadBytes(ns, len).CopyTo(message, 2);
                ByteBuffer buffer = new ByteBuffer(message);
                string json = buffer.ReadString();
                buffer.Close();
                try
                {
                    // A failing handler is logged and reading goes on.
                    DispatcherEventName.Judge(json);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        catch (Exception e)
        {
            // Clears stream only if it still belongs to this reader, so an old reader can't drop a
            // newer link.
            if (stream == ns)
            {
                stream = null;
            }
            Debug.Log("连接已断开:" + e.Message);
        }
    }

    private static byte[] ReadBytes(NetworkStream ns, int count)
    {
        byte[] data = new byte[count];
        int read = 0;
        while (read < count)
        {
            // Read may return fewer bytes than asked, so it loops; 0 means the server closed.
            int n = ns.Read(data, read, count - read);
            if (n <= 0) throw new Exception("服务器关闭连接");
            read += n;
        }
        return data;
    }

    public void OnRemove()
    {
        if (client != null)
        {
            client.Close();
        }
        stream = null;
        client = null;
    }
}
