// Stand-in for the Unity WebSocket wrapper (global WebSocket class): hands on to WebSocketSharp's client and queues what it receives for polling.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Text;

public class WebSocket
{
    private readonly Uri _url;
    private WebSocketSharp.WebSocket _socket;
    private readonly ConcurrentQueue<byte[]> _messages = new ConcurrentQueue<byte[]>();
    private volatile bool _isConnected;
    private volatile string _error;

    public WebSocket(Uri url)
    {
        _url = url;
    }

    /// <summary>Set when the connection fails or the other side closes it.</summary>
    public string error { get { return _error; } }

    /// <summary>Run as a coroutine: yields until the socket is open or has failed.</summary>
    public IEnumerator Connect()
    {
        _socket = new WebSocketSharp.WebSocket(_url.ToString());
        _socket.OnOpen += (sender, e) => _isConnected = true;
        _socket.OnMessage += (sender, e) => _messages.Enqueue(e.RawData);
        _socket.OnError += (sender, e) => _error = e.Message;
        _socket.OnClose += (sender, e) =>
        {
            _isConnected = false;
            if (_error == null)
                _error = string.Format("Closed ({0}) {1}", e.Code, e.Reason);
        };
        System.Threading.Tasks.Task.Run(() => _socket.Connect());
        while (!_isConnected && _error == null)
            yield return 0;
    }

    /// <summary>A send on a link that is not open fails as the link's error, which the caller polls, not as an exception.</summary>
    public void Send(byte[] buffer)
    {
        try
        {
            _socket.Send(buffer);
        }
        catch (InvalidOperationException e)
        {
            if (_error == null)
                _error = e.Message;
        }
    }

    /// <summary>The next received message as text, or null when none is waiting.</summary>
    public string RecvString()
    {
        byte[] message;
        return _messages.TryDequeue(out message) ? Encoding.UTF8.GetString(message) : null;
    }

    public void Close()
    {
        if (_socket != null)
            _socket.Close();
    }
}
