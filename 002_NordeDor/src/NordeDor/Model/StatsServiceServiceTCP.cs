/*
 * Receives game state as HTTP POST bodies and raises it as the ReceivedGameStats event. The
 * constructor creates a NordeDorHttpServer on the given port and runs its listen loop on a
 * background thread. The server hands each POST body back through ReceivedState, which trims the
 * URL and raises the event only for non-empty bodies. GET requests are only answered with DONE.
 */
using System;
using System.Linq;
using log4net;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using Bend.Util;

namespace NordeDor.Model
{
	internal class StatsServiceServiceTCP : IStatsServerService
	{
		private ILog _Logger;
		private TcpListener listener;
		private Thread thread;
		private NordeDorHttpServer server;



		public event GameStatsEventHandler ReceivedGameStats;
		public int Port { get; set; }
		public StatsServiceServiceTCP(int port)
		{
			Port = port;
			server = new NordeDorHttpServer(this, port);
			thread = new Thread(StartListen);
			// A background thread does not keep the process alive once the foreground threads end.
			thread.IsBackground = true;
			thread.Start();
			_Logger = LogManager.GetLogger(GetType());
			_Logger.Info("Fallback Server started on Port " + Port);

		}

		private void StartListen()
		{
			server.listen();
		}
		public void ReceivedState(string url, string data)
		{
			// All leading slashes are removed, so "/csgo" is passed on as "csgo".
			OnReceivedGameStats(url.TrimStart('/'), data);
		}

		private void OnReceivedGameStats(string url, string stats)
		{
			_Logger.Debug("Calling event ReceivedGameStats.");
			// A null or empty body raises no event.
			if (!string.IsNullOrEmpty(stats))
			{
				ReceivedGameStats?.Invoke(this, new GameStatEventArgs(url, stats));
			}
		}
	}

	internal class NordeDorHttpServer : HttpServer
	{
		private StatsServiceServiceTCP service;
		private ILog _Logger;

		public NordeDorHttpServer(StatsServiceServiceTCP src, int port) : base(port)
		{
			service = src;
			_Logger = LogManager.GetLogger(GetType());
		}

		public override void handleGETRequest(HttpProcessor p)
		{
			p.writeSuccess("text/html", "200 OK");
			p.outputStream.WriteLine("DONE");
		}

		public override void handlePOSTRequest(HttpProcessor p, StreamReader inputData)
		{
			_Logger.Debug("Received state. " + p.http_url);
			// The whole body is read before it is dispatched, so handlers receive the complete
			// text.
			var request = inputData.ReadToEnd();
			service.ReceivedState(p.http_url, request);
			// URLs containing csgo_game_event get a 404 status line, although their body has
			// already been forwarded to the service above.
			if (p.http_url.Contains("csgo_game_event"))
			{
				p.writeSuccess("text/html", "404 Not Found");
			}
			else
			{
				p.writeSuccess("text/html", "200 OK");
			}
			p.outputStream.WriteLine("DONE");
		}
	}
}
