// Stand-in for the redsystem config console and the Reyun collector, run alone:
//   dotnet run --project stubs/Backend -- --port 8765
// then start the program with http_proxy=http://127.0.0.1:8765.
using System;
using System.Threading;

namespace Backend
{
	static class Program
	{
		static void Main (string[] args)
		{
			int i = Array.IndexOf (args, "--port");
			var server = new Server ();
			server.Start (i >= 0 && i + 1 < args.Length ? int.Parse (args[i + 1]) : 0);
			Console.WriteLine ("Backend listening on 127.0.0.1:" + server.Port + " (http_proxy=http://127.0.0.1:" + server.Port + ")");
			Thread.Sleep (Timeout.Infinite);
		}
	}
}
