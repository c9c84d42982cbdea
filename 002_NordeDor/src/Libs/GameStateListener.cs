/*
 * Hosts a localhost HTTP endpoint that receives posted game-state text and raises an event for
 * each non-empty request body. Construction picks a port, either random or fixed, binds an
 * HttpListener, and on a binding conflict steps the port upward. It then starts a background loop
 * that passes each request's path and body to subscribers and answers with a small fixed HTML
 * reply.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace NordeDor
{
    internal class GameStateListener
    {
        private HttpListener _gameStatsServer;
        private Task _listenTask;
        
        public delegate void GameStatsEventHandler(object sender, GameStatEventArgs e);

        public event GameStatsEventHandler ReceivedGameStats;

        /// <summary>
        /// First port attempted, kept so the upward search can be bounded.
        /// </summary>
        private int _startPort;

        public int Port { get; set; }

        /// <summary>
        /// Binding a TcpListener to port 0 lets the OS choose a free port, which is then released,
        /// so another process could take it before HttpListener binds.
        /// </summary>
        public static int GetRandomUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Creates a gameState listener. Will find the first available port.
        /// </summary>
        public GameStateListener()
        {
            var port = GetRandomUnusedPort();
            Port = port;

            Start();
        }

        /// <summary>
        /// Creates a gameState listener on the given fixed port
        /// </summary>
        /// <param name="fixedport">The fixed port.</param>
        public GameStateListener(int fixedport)
        {
            Port = fixedport;
            Start();
        }

        /// <summary>
        /// Tries to bind to given port, or the next closest port.
        /// </summary>
        private void Start()
        {
            // Start must run after Port is set, since the search begins from that value.
            _startPort = Port;
            TryNextPort();
            // ListenLoop is async void, so this task completes at its first await rather than
            // tracking the loop.
            _listenTask = Task.Factory.StartNew(ListenLoop);
        }

        private void TryNextPort()
        {
            try
            {
                _gameStatsServer = new HttpListener();
                _gameStatsServer.Prefixes.Add($@"http://localhost:{Port}/");
                _gameStatsServer.Start();
            }
            catch (HttpListenerException ex)
            {
                const int errorAccessIsDenied = 5;
                const int errorURLReservationAlreadyExists = 183;
                // Only access-denied and reservation-exists errors lead to a retry; any other
                // listener error propagates.
                if (ex.ErrorCode != errorAccessIsDenied && ex.ErrorCode != errorURLReservationAlreadyExists) throw;
                // Recursive walk upward: starting at 8000, ports through 10001 are tried, and a
                // failure at 10001 (offset 2001) rethrows.
                if (Port - _startPort <= 2000)
                {
                    Port++;
                    TryNextPort();
                }
                else
                {
                    throw;
                }
            }
        }

        private async void ListenLoop()
        {
            while (true)
            {
                // Requests are handled one at a time; the next context is awaited only after the
                // current reply is written.
                var ctx = await _gameStatsServer.GetContextAsync();
                try
                {
                    var req = ctx.Request;
                    var resp = ctx.Response;
                    var rstr = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    
                    // The leading slashes are trimmed, so "/stats" arrives as "stats", and
                    // subscribers run before the reply is written.
                    OnReceivedGameStats(req.Url.AbsolutePath.TrimStart('/'), rstr);
                    
                    
                    var msg = "<HTML>DONE2</HTML>";
                    var encoded = Encoding.UTF8.GetBytes(msg);
                    resp.ContentLength64 = encoded.Length;

                    var stream = resp.OutputStream;
                    stream.Write(encoded, 0, encoded.Length);
                    stream.Close();
                }
                catch (Exception)
                {
                    // Any failure, including one thrown by a subscriber, aborts this connection,
                    // and the loop then continues with the next request.
                    ctx.Response.Abort();
                }
            }
        }

        private void OnReceivedGameStats(string url, string stats)
        {
            // Empty or null bodies raise no event.
            if (!string.IsNullOrEmpty(stats))
            {
                ReceivedGameStats?.Invoke(this, new GameStatEventArgs(url, stats));
            }
        }
    }

    /// <summary>
    /// Carries the trimmed request path as Endpoint and the raw body text as Data.
    /// </summary>
    public class GameStatEventArgs : EventArgs
    {
        public string Data { get; set; }

        public string Endpoint { get; set; }

        public GameStatEventArgs(string endpoint, string stats)
        {
            Endpoint = endpoint;
            Data = stats;
        }
    }
}
