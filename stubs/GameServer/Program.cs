// Stand-in for the game's server: HTTP on 127.0.0.1 (port from the first argument, 18080 by default) answering
// the paths that HttpCmd builds (zone, login and game server in one) with JSON in the shapes that the client
// reads, computed from the request and the players kept in memory. A session is the JSESSIONID cookie set at login.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

// a JSON object: a reply, or a part of one
public class J : Dictionary<string, object>
{
}

public class Req
{
	public string Path;
	public Dictionary<string, string> Form = new Dictionary<string, string>();
	public Session S;
	public Account A => S?.Account;
	public Player P => S?.Player;

	public bool Has(string key) => Form.ContainsKey(key);
	public string Str(string key) => Form.TryGetValue(key, out string v) ? v : "";
	public int Int(string key) => int.TryParse(Str(key), out int n) ? n : 0;
	// a form field holding a JSON array of numbers ("[1,2,0]")
	public int[] Ints(string key)
	{
		List<int> list = new List<int>();
		try
		{
			using (JsonDocument d = JsonDocument.Parse(Str(key)))
				if (d.RootElement.ValueKind == JsonValueKind.Array)
					foreach (JsonElement e in d.RootElement.EnumerateArray())
						list.Add(e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0);
		}
		catch (JsonException) { }
		return list.ToArray();
	}
	// a form field holding a JSON array of objects ("[{"id":1,"count":2}]")
	public List<JsonObject> Objs(string key)
	{
		List<JsonObject> list = new List<JsonObject>();
		try
		{
			if (JsonNode.Parse(Str(key)) is JsonArray a)
				foreach (JsonNode n in a)
					if (n is JsonObject o)
						list.Add(o);
		}
		catch (JsonException) { }
		return list;
	}
}

public class Session
{
	public string Id;
	public Account Account;
	public Player Player;
	public int ChatSeen;
}

public static class Program
{
	public static int Port = 18080;
	public static readonly Dictionary<string, Func<Req, J>> Routes = new Dictionary<string, Func<Req, J>>();
	// paths answered without a player chosen (the rest answer -1, "log in again", without one)
	public static readonly HashSet<string> NoPlayer = new HashSet<string>();
	static readonly Dictionary<string, Session> s_Sessions = new Dictionary<string, Session>();
	static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
	{
		IncludeFields = true,
		DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
	};

	public static string Url => "http://127.0.0.1:" + Port;
	public static string ToJson(object o) => JsonSerializer.Serialize(o, s_Json);

	public static void Main(string[] args)
	{
		if (args.Length > 0)
			Port = int.Parse(args[0]);
		Start.Register();
		Game.Register();
		Pvp.Register();
		Heroes.Register();
		Items.Register();
		Shops.Register();
		Social.Register();
		Guilds.Register();
		Rewards.Register();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		Console.WriteLine("GameServer on " + Url);
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			try
			{
				Answer(ctx);
				ctx.Response.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				ctx.Response.Abort();
			}
		}
	}

	static void Answer(HttpListenerContext ctx)
	{
		Req req = new Req { Path = ctx.Request.Url.AbsolutePath.Trim().TrimEnd('/') };
		ReadForm(ctx.Request.Url.Query.TrimStart('?'), req.Form);
		if (ctx.Request.HasEntityBody)
			using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				ReadForm(r.ReadToEnd(), req.Form);
		string sid = Cookie(ctx.Request.Headers["Cookie"], "JSESSIONID");
		if (sid != null)
			s_Sessions.TryGetValue(sid, out req.S);

		J reply;
		if (!Routes.TryGetValue(req.Path, out Func<Req, J> handler))
		{
			ctx.Response.StatusCode = 404;
			Console.Error.WriteLine("404 " + req.Path);
			return;
		}
		if (req.Path.StartsWith("/game/") && (req.A == null || (req.P == null && !NoPlayer.Contains(req.Path))))
			reply = Err(-1, "not logged in");
		else
		{
			// a new day begins at the player's first request of it
			if (req.P != null)
				Rewards.NewDay(req.P);
			reply = handler(req);
		}
		if (req.P != null)
			req.P.Flush(reply);
		if (req.S != null && req.S.Id != sid)
			ctx.Response.AppendHeader("Set-Cookie", "JSESSIONID=" + req.S.Id + "; Path=/");
		string text = ToJson(reply);
		Console.Error.WriteLine(req.Path + " " + text.Length + " rt " + reply["rt"]);
		byte[] body = Encoding.UTF8.GetBytes(text);
		ctx.Response.ContentType = "application/json; charset=utf-8";
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
	}

	public static Session NewSession(Account a)
	{
		Session s = new Session { Id = Guid.NewGuid().ToString("N"), Account = a };
		s_Sessions[s.Id] = s;
		return s;
	}

	public static IEnumerable<Session> Sessions => s_Sessions.Values;

	static void ReadForm(string text, Dictionary<string, string> form)
	{
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
	}

	static string Cookie(string header, string name)
	{
		foreach (string part in (header ?? "").Split(';'))
		{
			string[] kv = part.Trim().Split('=', 2);
			if (kv.Length == 2 && kv[0] == name)
				return kv[1];
		}
		return null;
	}

	public static J Ok(J more = null)
	{
		J r = new J { ["rt"] = 0, ["err"] = "" };
		if (more != null)
			foreach (KeyValuePair<string, object> kv in more)
				r[kv.Key] = kv.Value;
		return r;
	}

	public static J Err(int rt, string err) => new J { ["rt"] = rt, ["err"] = err };

	public static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
}
