// Stand-in for the game's server: `dotnet run --project stubs/GameServer -- PORT MODELFILE` serves, on
// 127.0.0.1:PORT, GET <game>/model (the model file's key=value lines) and GET <game>/stats?event=NAME (prints the
// event); anything else is 404. The game reaches it as an HTTP proxy (http_proxy=http://127.0.0.1:PORT).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
			listener.Start();
			Console.WriteLine("Game server on 127.0.0.1:" + args[0] + ", model " + args[1]);
			Serve(listener, args[1]);
		}

		/// <summary>Answers requests one at a time until the listener is stopped.</summary>
		public static void Serve(TcpListener listener, string modelFile)
		{
			while (true)
			{
				TcpClient client;

				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}

				using (client)
				{
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					string[] request = (reader.ReadLine() ?? "").Split(' ');

					while (!string.IsNullOrEmpty(reader.ReadLine()))
					{
					}

					string status = "404 Not Found";
					string body = "";

					if (request.Length == 3 && request[0] == "GET")
					{
						// Proxy form (http://host/game/model).
						string target = new Uri(request[1]).PathAndQuery;
						string[] pathAndQuery = target.Split('?', 2);
						string[] path = pathAndQuery[0].Trim('/').Split('/');
						string query = pathAndQuery.Length == 2 ? pathAndQuery[1] : "";

						if (path.Length == 2 && path[1] == "model")
						{
							status = "200 OK";
							body = File.ReadAllText(modelFile);
						}
						else if (path.Length == 2 && path[1] == "stats" && query.StartsWith("event="))
						{
							status = "200 OK";
							Console.WriteLine("stats: " + path[0] + " " + Uri.UnescapeDataString(query.Substring(6)));
						}
					}

					byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bodyBytes.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(bodyBytes, 0, bodyBytes.Length);
				}
			}
		}
	}
}
