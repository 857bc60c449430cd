// Stand-in for the game server: starts Server on the loopback address and runs until stdin closes.
// Usage: GameServer [--port N] [--http-port N] [--www DIR[:DIR...]]
// (or GAMESERVER_PORT, GAMESERVER_HTTP_PORT, GAMESERVER_WWW).
using System;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = int.Parse(Option(args, "--port", "GAMESERVER_PORT", "0"));
			int httpPort = int.Parse(Option(args, "--http-port", "GAMESERVER_HTTP_PORT", "0"));
			string www = Option(args, "--www", "GAMESERVER_WWW", null);
			using (var server = new Server(port, httpPort, www) { LogTo = Console.Out })
			{
				Console.WriteLine("game " + server.Port + " http " + server.HttpPort);
				while (Console.In.ReadLine() != null)
				{
				}
			}
			return 0;
		}

		private static string Option(string[] args, string name, string env, string fallback)
		{
			int i = Array.IndexOf(args, name);
			if (i >= 0 && i + 1 < args.Length)
			{
				return args[i + 1];
			}
			return Environment.GetEnvironmentVariable(env) ?? fallback;
		}
	}
}
