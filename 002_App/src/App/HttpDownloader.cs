/*
 * Downloads one file over plain HTTP/1.1 into a local file and blocks the calling thread
 * throughout. The constructor parses the URL and accepts only http. Download connects an IPv4
 * socket, sends a GET request and reads the header block one character at a time. It then requires
 * status 200 and a positive Content-Length and streams exactly that many bytes to disk. Each
 * socket operation is started asynchronously and then awaited on a ManualResetEvent, and the
 * receive arguments and the pending-byte queue are shared by the header and body steps. Outcome
 * and progress are exposed through the properties, and the optional callback runs after every
 * chunk written.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Net;

namespace App
{
  public class HttpDownloader
  {
    /// <summary>
    /// Size of both the socket receive buffer and the largest chunk written to disk per loop pass.
    /// </summary>
    private const int BUF_SIZE = 32 * 1024;
    private const string USER_AGENT = "undefined";
    private readonly string url_;
    private readonly string host_;
    private readonly string filePath_;
    private readonly int port_;
    private readonly string requestPath_;
    private System.IO.FileStream file_;
    private Socket socket_;
    private string error_;
    private bool done_;
    private bool failed_;
    private long fileLength_;
    private long receivedLength_;
    private string serverResponse_;
    private int statusCode_;

    public HttpDownloader(string uri, string file)
    {
      Completed = false;
      Failed = false;
      ErrorMessage = null;
      Headers = null;
      TotalBytes = 0;
      ReceivedBytes = 0;
      StatusCode = 0;

      url_ = uri;
      filePath_ = file;
      
      string protocol;
      if (!ParseUrl(url_, out protocol, out host_, out port_, out requestPath_))
      {
        throw new ArgumentException("Invalid URI", "uri");
      }

      if (protocol != "http")
      {
        throw new ArgumentException("Only HTTP protocol supported", "uri");
      }
    }

    public string ErrorMessage
    {
      get { return error_; }
      private set { error_ = value; }
    }

    public bool Failed
    {
      get { return failed_; }
      private set { failed_ = value; }
    }

    public bool Completed
    {
      get { return done_; }
      private set { done_ = value; }
    }

    public long TotalBytes
    {
      get { return fileLength_; }
      private set { fileLength_ = value; }
    }

    public long ReceivedBytes
    {
      get { return receivedLength_; }
      private set { receivedLength_ = value; }
    }

    public string Headers
    {
      get { return serverResponse_; }
      private set { serverResponse_ = value; }
    }

    public int StatusCode
    {
      get { return statusCode_; }
      private set { statusCode_ = value; }
    }

    public float Progress
    {
      // Stays 0 until a positive total is known; otherwise a fraction from 0 to 1, e.g. 8192 of
      // 32768 bytes gives 0.25.
      get { return TotalBytes <= 0 ? 0f : (float)ReceivedBytes / (float)TotalBytes; }
    }

    public string BuildRequest()
    {
      // Only spaces in the path are percent-encoded. Connection: close asks the server to end the
      // connection after the body.
      return "GET " + requestPath_.Replace(" ", "%20") + " HTTP/1.1\r\nHost: " + host_ + "\r\nUser-Agent: " + USER_AGENT + "\r\nConnection: close\r\n\r\n";
    }

    /// <summary>
    /// Tries each resolved address of the socket's family in turn, waiting up to 5 seconds for
    /// each, and stops at the first success. ok is written from the completion callback. A host
    /// that does not resolve fails the connection.
    /// </summary>
    private bool Connect(Socket socket, string host, int port)
    {
      var ok = false;
      IPAddress[] addresses;
      try
      {
        addresses = Dns.GetHostAddresses(host);
      }
      catch (SocketException)
      {
        return false;
      }
      foreach (var address in addresses)
      {
        // Download creates an InterNetwork socket, so only IPv4 addresses pass this check.
        if (address.AddressFamily != socket.AddressFamily)
        {
          continue;
        }
        var reset = new ManualResetEvent(false);
        var endpoint = new IPEndPoint(address, port);
        var connectArgs = new SocketAsyncEventArgs() {RemoteEndPoint = endpoint};
        EventHandler<SocketAsyncEventArgs> connected = (s, e) =>
        {
          ok = e.SocketError == SocketError.Success;
          reset.Set();
        };
        connectArgs.Completed += connected;
        reset.Reset();
        // ConnectAsync returns false when it completed synchronously, and then the Completed event
        // is not raised, so the handler is invoked directly.
        if (!socket.ConnectAsync(connectArgs)) connected(socket, connectArgs);
        reset.WaitOne(5000);
        if (ok)
        {
          break;
        }
      }

      return ok;
    }

    public void Download(Action<HttpDownloader> notificationCallback = null)
    {
      var requestBytes = Encoding.UTF8.GetBytes(BuildRequest());

      // Resetting the state lets the same instance run Download again.
      Completed = false;
      Failed = false;
      ErrorMessage = null;
      ReceivedBytes = 0;
      TotalBytes = 0;
      Headers = "";
      StatusCode = 0;
      try
      {
        socket_ = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
      }
      catch (Exception e)
      {
        Close();
        SetError("Can't create socket: " + e.Message);
        return;
      }

      if (!Connect(socket_, host_, port_))
      {
        Close();
        SetError("Can't connect to " + host_ + ":" + port_);
        return;
      }

      var manualReset = new ManualResetEvent(false);
      var sendArgs = new SocketAsyncEventArgs();
      sendArgs.RemoteEndPoint = socket_.RemoteEndPoint;
      sendArgs.UserToken = null;
      sendArgs.Completed += (s, e) => { manualReset.Set(); };
      sendArgs.SetBuffer(requestBytes, 0, requestBytes.Length);
      manualReset.Reset();
      // A synchronous completion raises no Completed event, so the event is set here; otherwise
      // WaitOne would block forever.
      if (!socket_.SendAsync(sendArgs)) manualReset.Set();
      manualReset.WaitOne();

      // Holds bytes received but not yet consumed. Header parsing and the body loop both draw from
      // it, so body bytes that arrived with the headers are written first.
      Core.ByteQueue dataBuf = new Core.ByteQueue();
      bool recvError = false;

      var recvArgs = new SocketAsyncEventArgs();
      recvArgs.RemoteEndPoint = socket_.RemoteEndPoint;
      recvArgs.SetBuffer(new byte[BUF_SIZE], 0, BUF_SIZE);
      // Shared completion handler for every receive. It queues the bytes, or sets recvError on a
      // socket error or a zero-byte read, which is how a closed connection shows up.
      EventHandler<SocketAsyncEventArgs> received = (s, e) =>
      {
        if (e.SocketError == SocketError.Success && e.BytesTransferred > 0)
        {
          dataBuf.Enqueue(e.Buffer, e.Offset, e.BytesTransferred);
        }
        else
        {
          recvError = true;
        }
        manualReset.Set();
      };
      recvArgs.Completed += received;
      manualReset.Reset();
      // The first receive is done up front so the header parser starts with data.
      if (!socket_.ReceiveAsync(recvArgs)) received(socket_, recvArgs);
      manualReset.WaitOne();

      // Reads lines up to CR, drops the following LF and appends each to Headers. The empty line
      // that ends the header block stops the loop, and body bytes after it stay in dataBuf. Headers
      // split over reads are completed by further receives; a closed connection ends the block.
      Func<char> nextChar = () =>
      {
        if (!dataBuf.HasPending && !recvError)
        {
          manualReset.Reset();
          if (!socket_.ReceiveAsync(recvArgs)) received(socket_, recvArgs);
          manualReset.WaitOne();
        }
        return dataBuf.HasPending ? dataBuf.DequeueChar() : '\r';
      };
      string line;
      char ch;
      do
      {
        line = "";
        while ((ch = nextChar()) != '\r')
        {
          line += ch;
        }
        // Consumes the character after CR, which ends each header line.
        nextChar();

        Headers += line + "\r\n";
      } while (line.Length > 0);

      // Matches the first HTTP/1.0 or HTTP/1.1 status line, e.g. "HTTP/1.1 200 OK" yields 200; -1
      // when none matches.
      StatusCode = GetStatusCode(Headers);

      if (StatusCode != 200)
      {
        Close();
        SetError("Server code: " + StatusCode);
        return;
      }

      // GetContentLength returns -1 when the header is absent, which this check rejects.
      TotalBytes = GetContentLength(Headers);
      if (TotalBytes < 1)
      {
        Close();
        SetError("Can't read file size: " + TotalBytes);
        return;
      }

      try
      {
        // FileMode.Create truncates an existing file at this path.
        file_ = new FileStream(filePath_, System.IO.FileMode.Create);
      }
      catch (Exception e)
      {
        Close();
        SetError("Can't create result file: " + e.Message);
        return;
      }

      var buf = new byte[BUF_SIZE];
      // Each pass writes at most BUF_SIZE queued bytes, then receives more while the total is not
      // reached. E.g. with 40000 bytes queued, one pass writes 32768, and the next writes the
      // remaining 7232 plus whatever the next receive added, up to 32768.
      while (ReceivedBytes < TotalBytes)
      {
        // Once a receive has set recvError, the download stops here even if bytes are still
        // queued.
        if (!recvError)
        {
          if (dataBuf.HasPending)
          {
            int count = BUF_SIZE;
            if (dataBuf.PendingCount < count)
            {
              count = (int)dataBuf.PendingCount;
            }
            dataBuf.Dequeue(buf, 0, count);
            ReceivedBytes += count;

            file_.Write(buf, 0, count);
            if (notificationCallback != null)
            {
              notificationCallback(this);
            }
          }
        }
        else
        {
          Close();
          SetError("Can't download file");
          return;
        }

        if (ReceivedBytes < TotalBytes)
        {
          manualReset.Reset();
          if (!socket_.ReceiveAsync(recvArgs)) received(socket_, recvArgs);
          manualReset.WaitOne();
        }
      }

      file_.Flush();
      Close();
      Completed = true;
    }

    /// <summary>
    /// Each handle is nulled after closing, so a second call does nothing.
    /// </summary>
    private void Close()
    {
      if (file_ != null)
      {
        file_.Close();
        file_ = null;
      }

      if (socket_ != null)
      {
        socket_.Close();
        socket_ = null;
      }
    }

    /// <summary>
    /// A failure also sets Completed, so Completed means finished either way and Failed tells
    /// which.
    /// </summary>
    private void SetError(string error)
    {
      Failed = true;
      ErrorMessage = error;
      Completed = true;
    }

    private static long GetContentLength(string header)
    {
      var length = -1L;

      // The lookbehind requires exactly one whitespace character after the colon, e.g.
      // "Content-Length: 1024" yields 1024.
      var regex = new Regex(@"(?<=Content-Length:\s)\d+", RegexOptions.IgnoreCase);
      var match = regex.Match(header);
      if (match.Success)
      {
        length = long.Parse(regex.Match(header).Value);
      }

      return length;
    }

    private static int GetStatusCode(string header)
    {
      var code = -1;
      // The match includes the trailing whitespace, which int.Parse accepts by default.
      var regex = new Regex(@"(?<=HTTP/1\.[01]\s)\d+\s", RegexOptions.IgnoreCase);
      var match = regex.Match(header);
      if (match.Success)
      {
        code = int.Parse(match.Value);
      }

      return code;
    }

    private static bool ParseUrl(string url, out string protocol, out string host, out int port, out string request)
    {
      protocol = null;
      host = null;
      request = null;
      port = 0;

      var regex = new Regex(@"(http[^:]*)(?:://)([^/]+)([/]*.*)", RegexOptions.IgnoreCase);
      var match = regex.Match(url);
      if (match.Success)
      {
        protocol = match.Groups[1].Value.ToLowerInvariant();
        // Host and port text are lowercased; the path keeps its case.
        var hostPort = match.Groups[2].Value.ToLowerInvariant();
        var delimiter = hostPort.IndexOf(':');
        if (delimiter > 0)
        {
          // A port that fails to parse leaves port at 0, which then takes the scheme default
          // below.
          int.TryParse(hostPort.Substring(delimiter + 1), out port);
          host = hostPort.Substring(0, delimiter);
        }
        else
        {
          host = hostPort;
        }

        request = match.Groups[3].Value;
        if (string.IsNullOrEmpty(request))
        {
          request = "/";
        }

        if (port == 0)
        {
          switch (protocol)
          {
            case "http":
              port = 80;
              break;
            case "https":
              port = 443;
              break;
            case "ftp":
              port = 21;
              break;
          }
        }

        return true;
      }

      return false;
    }
  }
}
