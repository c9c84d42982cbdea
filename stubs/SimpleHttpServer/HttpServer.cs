// Stand-in for the SimpleHttpServer sample (Bend.Util): a small HTTP/1.x server on localhost, one background thread per connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Bend.Util
{
    public abstract class HttpServer
    {
        private readonly int port;

        public HttpServer(int port)
        {
            this.port = port;
        }

        public void listen()
        {
            // Listens on loopback only, while the sample's TcpListener(port) accepts connections
            // on every interface.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            while (true)
            {
                var processor = new HttpProcessor(listener.AcceptTcpClient(), this);
                new Thread(processor.Process) { IsBackground = true }.Start();
            }
        }

        public abstract void handleGETRequest(HttpProcessor p);

        public abstract void handlePOSTRequest(HttpProcessor p, StreamReader inputData);
    }

    public class HttpProcessor
    {
        public string http_method;
        public string http_url;
        public StreamWriter outputStream;

        private readonly TcpClient socket;
        private readonly HttpServer server;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Stream inputStream;
        private bool responseStarted;

        internal HttpProcessor(TcpClient socket, HttpServer server)
        {
            this.socket = socket;
            this.server = server;
        }

        /// <summary>
        /// Sends whatever status the caller passes, while the sample's writeSuccess takes only a
        /// content type and always answers 200 OK.
        /// </summary>
        public void writeSuccess(string contentType, string status)
        {
            responseStarted = true;
            outputStream.Write("HTTP/1.0 " + status + "\r\nContent-Type: " + contentType + "\r\nConnection: close\r\n\r\n");
        }

        internal void Process()
        {
            try
            {
                socket.ReceiveTimeout = 30000;
                NetworkStream network = socket.GetStream();
                inputStream = new BufferedStream(network);
                outputStream = new StreamWriter(network, new UTF8Encoding(false));
                try
                {
                    HandleRequest();
                }
                catch (Exception e)
                {
                    if (!responseStarted)
                    {
                        writeSuccess("text/plain", e is InvalidDataException ? "400 Bad Request" : "500 Internal Server Error");
                    }
                }
                outputStream.Flush();
                // Send FIN, then drain what the client still sends so closing does not reset the connection before it reads the reply.
                socket.Client.Shutdown(SocketShutdown.Send);
                socket.ReceiveTimeout = 1000;
                var buffer = new byte[4096];
                while (network.Read(buffer, 0, buffer.Length) > 0)
                {
                }
            }
            catch (Exception)
            {
                // A broken connection must never take the process down; it is just closed.
            }
            finally
            {
                socket.Close();
            }
        }

        private void HandleRequest()
        {
            string requestLine = ReadLine();
            if (requestLine == null)
            {
                return;
            }
            string[] parts = requestLine.Split(' ');
            if (parts.Length != 3 || parts[0].Length == 0 || parts[1].Length == 0 || !parts[2].StartsWith("HTTP/", StringComparison.Ordinal))
            {
                throw new InvalidDataException("Bad request line.");
            }
            http_method = parts[0];
            http_url = parts[1];
            string line;
            while ((line = ReadLine()) != "")
            {
                int colon = line == null ? -1 : line.IndexOf(':');
                if (colon <= 0)
                {
                    throw new InvalidDataException("Bad header line.");
                }
                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (http_method == "GET")
            {
                server.handleGETRequest(this);
            }
            else if (http_method == "POST")
            {
                server.handlePOSTRequest(this, new StreamReader(new MemoryStream(ReadBody()), Encoding.UTF8));
            }
            else
            {
                // Other methods get a 501 reply here, while the sample's processor sends nothing
                // for them.
                writeSuccess("text/plain", "501 Not Implemented");
            }
        }

        private byte[] ReadBody()
        {
            string value;
            int length = 0;
            if (headers.ContainsKey("Transfer-Encoding")
                || (headers.TryGetValue("Content-Length", out value) && (!int.TryParse(value, out length) || length < 0 || length > 16 * 1024 * 1024)))
            {
                throw new InvalidDataException("Unsupported body length.");
            }
            if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                outputStream.Write("HTTP/1.1 100 Continue\r\n\r\n");
                outputStream.Flush();
            }
            var body = new byte[length];
            for (int read = 0, n; read < length; read += n)
            {
                n = inputStream.Read(body, read, length - read);
                if (n == 0)
                {
                    throw new InvalidDataException("Body shorter than Content-Length.");
                }
            }
            return body;
        }

        // Reads one CRLF- or LF-terminated line; null at end of stream.
        private string ReadLine()
        {
            var bytes = new List<byte>();
            int b;
            while ((b = inputStream.ReadByte()) != '\n')
            {
                if (b == -1)
                {
                    return null;
                }
                if (bytes.Count > 16384)
                {
                    throw new InvalidDataException("Line too long.");
                }
                bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
        }
    }
}
