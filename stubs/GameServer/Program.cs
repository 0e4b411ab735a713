// Stand-in for the game's online save server: answers the game's form posts (method=getvalue,
// data={"udid","appid","ver","key"}) from the files in its data folder.
// A value is read from DATA/<appid>/<udid>/<key>, else DATA/<appid>/<key>.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public static class GameServer
{
	public static HttpListener Start(int port, string dataDir)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() => {
			while (listener.IsListening) {
				HttpListenerContext context;
				try { context = listener.GetContext(); } catch { return; }
				try {
					string body = new StreamReader(context.Request.InputStream).ReadToEnd();
					byte[] answer = Encoding.UTF8.GetBytes(Answer(body, dataDir));
					context.Response.ContentType = "application/json";
					context.Response.OutputStream.Write(answer, 0, answer.Length);
					context.Response.Close();
				}
				catch (Exception e) when (e is HttpListenerException || e is IOException) {
					// The game quit before its answer was written.
				}
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	public static string Answer(string formBody, string dataDir)
	{
		if (formBody.Length == 0)
			return "{\"result\":\"success\"}";
		var form = HttpUtility.ParseQueryString(formBody);
		if (form["method"] != "getvalue" || form["data"] == null)
			return Reply("failure", "reason", "unknown method");
		JsonElement request;
		try { request = JsonDocument.Parse(form["data"]).RootElement; }
		catch (JsonException) { return Reply("failure", "reason", "bad data"); }
		string appid = Field(request, "appid"), udid = Field(request, "udid"), key = Field(request, "key");
		foreach (string path in new[] { Path.Combine(dataDir, appid, udid, key), Path.Combine(dataDir, appid, key) }) {
			if (Safe(dataDir, path) && File.Exists(path))
				return Reply("success", "data", File.ReadAllText(path));
		}
		return Reply("failure", "reason", "no value for " + key);
	}

	static string Field(JsonElement e, string name)
	{
		return e.TryGetProperty(name, out JsonElement v) ? v.GetString() ?? "" : "";
	}

	static bool Safe(string dataDir, string path)
	{
		return Path.GetFullPath(path).StartsWith(Path.GetFullPath(dataDir) + Path.DirectorySeparatorChar);
	}

	static string Reply(string result, string field, string value)
	{
		return JsonSerializer.Serialize(new System.Collections.Generic.Dictionary<string, string> { { "result", result }, { field, value } });
	}

	public static void Main(string[] args)
	{
		int port = 8080;
		string dataDir = "server-data";
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			else if (args[i] == "--data") dataDir = args[i + 1];
		}
		Start(port, dataDir);
		Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/ serving " + Path.GetFullPath(dataDir));
		Thread.Sleep(Timeout.Infinite);
	}
}
