// Stands in for the game's support-code redeem server and the address its internet check asks: an HTTP server on localhost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace RedeemStandIn
{
	// A POST with the form field supportid redeems that code of the codes file, once for as long as the server runs;
	// any other request (the internet check's GET) answers "ok".
	public class RedeemServer
	{
		readonly Dictionary<string, string> grants = new Dictionary<string, string>();
		readonly HashSet<string> claimed = new HashSet<string>();
		readonly HttpListener listener = new HttpListener();

		// codes file: one code a line, then the pilot it unlocks (- for none), its coins and tickets; # starts a comment.
		public RedeemServer(int port, string codesFile)
		{
			foreach (string line in File.ReadAllLines(codesFile))
			{
				string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (p.Length < 4 || p[0].StartsWith("#")) continue;
				string pilots = p[1] == "-" ? "" : "\"" + p[1] + "\"";
				grants[p[0]] = "{\"characters\":[" + pilots + "],\"coins\":" + int.Parse(p[2]) + ",\"tickets\":" + int.Parse(p[3]) + "}";
			}
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			new Thread(serve) { IsBackground = true }.Start();
		}

		public void Stop() => listener.Close();

		void serve()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch (Exception) { return; }
				byte[] body = Encoding.UTF8.GetBytes(answer(c.Request));
				c.Response.ContentType = c.Request.HttpMethod == "POST" ? "application/json" : "text/plain";
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		}

		string answer(HttpListenerRequest request)
		{
			if (request.HttpMethod != "POST") return "ok";
			string code = field(new StreamReader(request.InputStream).ReadToEnd(), "supportid");
			Console.WriteLine("[REDEEM SERVER] code " + code);
			if (code == null || !grants.TryGetValue(code, out string grant)) return "{\"message\":\"unknown code\"}";
			if (!claimed.Add(code)) return "{\"message\":\"claimed\"}";
			return "{\"message\":\"success\",\"data\":[" + grant + "]}";
		}

		static string field(string form, string name)
		{
			foreach (string pair in form.Split('&'))
			{
				string[] kv = pair.Split('=', 2);
				if (kv.Length == 2 && Uri.UnescapeDataString(kv[0]) == name) return Uri.UnescapeDataString(kv[1].Replace('+', ' '));
			}
			return null;
		}

		// RedeemServer [PORT] [CODES FILE]: port 8642 and the codes.txt beside the program unless given.
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
			string codes = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "codes.txt");
			new RedeemServer(port, codes);
			Console.WriteLine("[REDEEM SERVER] http://localhost:" + port + "/ codes from " + codes);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
