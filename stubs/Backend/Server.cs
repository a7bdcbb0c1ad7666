// Stand-in for the two services the game calls at start, reached as an HTTP proxy
// (http_proxy=http://127.0.0.1:PORT, so the client sends absolute-form requests here):
// - the redsystem config console: GET /redsystem/api/check (any host, any query) answers the
//   config file (config.json beside the program), 404 when that file is missing;
// - the Reyun collector: POST /receive/rest/<api> prints and keeps the api and its JSON, answers OK.
// Anything else is 404. One request per connection (Connection: close), Content-Length bodies only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Backend
{
	public class Server
	{
		TcpListener listener;
		readonly List<(string Api, string Json)> received = new List<(string, string)> ();

		public int Port { get; private set; }

		/// <summary>The file the check answers with.</summary>
		public string ConfigPath = Path.Combine (AppContext.BaseDirectory, "config.json");

		/// <summary>A copy of the Reyun records received so far.</summary>
		public List<(string Api, string Json)> Received {
			get { lock (received) return new List<(string, string)> (received); }
		}

		/// <summary>Listens on 127.0.0.1 at the port, a free one when 0.</summary>
		public void Start (int port = 0)
		{
			listener = new TcpListener (IPAddress.Loopback, port);
			listener.Start ();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread (Accept) { IsBackground = true, Name = "Backend" }.Start ();
		}

		public void Stop () { listener.Stop (); }

		void Accept ()
		{
			while (true) {
				TcpClient client;
				try {
					client = listener.AcceptTcpClient ();
				} catch (SocketException) {
					return;
				} catch (ObjectDisposedException) {
					return;
				}
				new Thread (() => Serve (client)) { IsBackground = true }.Start ();
			}
		}

		void Serve (TcpClient client)
		{
			using (client) {
				try {
					var stream = new BufferedStream (client.GetStream ());
					var line = ReadLine (stream).Split (' ');
					int length = 0;
					for (string h; (h = ReadLine (stream)) != "";)
						if (h.StartsWith ("Content-Length:", StringComparison.OrdinalIgnoreCase))
							length = int.Parse (h.Substring (15).Trim ());
					var body = new byte[length];
					for (int n = 0, r; n < length; n += r)
						if ((r = stream.Read (body, n, length - n)) == 0)
							throw new EndOfStreamException ();
					var (status, type, answer) = Answer (line[0], PathOf (line[1]), Encoding.UTF8.GetString (body));
					stream.Write (Encoding.ASCII.GetBytes ("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: "
						+ answer.Length + "\r\nConnection: close\r\n\r\n"));
					stream.Write (answer);
					stream.Flush ();
				} catch (EndOfStreamException) {
					// Closed before a whole request came: nothing to answer.
				} catch (Exception e) {
					Console.WriteLine ("Backend: bad request: " + e.Message);
				}
			}
		}

		(string, string, byte[]) Answer (string method, string path, string body)
		{
			var notFound = ("404 Not Found", "text/plain", Encoding.ASCII.GetBytes ("Not Found"));
			if (method == "GET" && path == "/redsystem/api/check") {
				try {
					return ("200 OK", "application/json", File.ReadAllBytes (ConfigPath));
				} catch (IOException) {
					Console.WriteLine ("Backend: check: no config at " + ConfigPath);
					return notFound;
				}
			}
			const string rest = "/receive/rest/";
			if (method == "POST" && path.StartsWith (rest) && path.Length > rest.Length) {
				var api = path.Substring (rest.Length);
				lock (received)
					received.Add ((api, body));
				Console.WriteLine ("Backend: reyun " + api + " " + body);
				return ("200 OK", "text/plain", Encoding.ASCII.GetBytes ("OK"));
			}
			return notFound;
		}

		/// <summary>The path of an absolute-form (http://host/path?q) or origin-form (/path?q) target.</summary>
		static string PathOf (string target)
		{
			if (!target.StartsWith ("/"))
				target = new Uri (target).PathAndQuery;
			int q = target.IndexOf ('?');
			return q < 0 ? target : target.Substring (0, q);
		}

		static string ReadLine (Stream stream)
		{
			var line = new StringBuilder ();
			for (int b; (b = stream.ReadByte ()) != '\n'; line.Append ((char)b))
				if (b < 0)
					throw new EndOfStreamException ();
			return line.ToString ().TrimEnd ('\r');
		}
	}
}
