// Stands in for the Parse REST server (and the push service): keeps objects per class in memory, and in a file if one is
// named, on loopback only; prints each push.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ParseServer : IDisposable
{
	/// <summary>Stored objects by class name; users are in "_User".</summary>
	public readonly Dictionary<string, List<JObject>> classes = new Dictionary<string, List<JObject>>();
	/// <summary>The body of each push received.</summary>
	public readonly List<string> pushes = new List<string>();
	public readonly int port;
	public string url { get { return "http://127.0.0.1:" + port; } }

	readonly HttpListener listener = new HttpListener();
	readonly string path;
	DateTime lastStamp;

	/// <summary>Starts listening on 127.0.0.1:port (0: any free port); with a path, the objects are read from that file and written to it as they change.</summary>
	public ParseServer(int port = 0, string path = null)
	{
		this.path = path;
		if (path != null && File.Exists(path))
			foreach (KeyValuePair<string, List<JObject>> c in JsonConvert.DeserializeObject<Dictionary<string, List<JObject>>>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }))
				classes[c.Key] = c.Value;
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		this.port = port;
		listener.Prefixes.Add(url + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public void Dispose()
	{
		listener.Close();
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			int status = 200;
			JObject reply;
			lock (classes)
				reply = Handle(context.Request, ref status);
			byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static JObject Parse(string json)
	{
		return JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
	}

	static JObject Error(ref int status, int httpStatus, int code, string error)
	{
		status = httpStatus;
		return new JObject { ["code"] = code, ["error"] = error };
	}

	JObject Handle(HttpListenerRequest request, ref int status)
	{
		string body = new System.IO.StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
		// Pushes are only recorded and printed, never delivered. Unlike Parse, they need no
		// application id.
		if (request.HttpMethod == "POST" && path[0] == "push")
		{
			pushes.Add(body);
			Console.Out.WriteLine("ParseServer: push " + body);
			return new JObject { ["result"] = true };
		}
		// Only the header's presence is checked here. Parse also rejects a wrong application id or
		// a missing REST key.
		if (string.IsNullOrEmpty(request.Headers["X-Parse-Application-Id"]))
			return Error(ref status, 401, 0, "unauthorized");
		JObject data = string.IsNullOrEmpty(body) ? new JObject() : Parse(body);
		string method = (string)data["_method"] ?? request.HttpMethod;
		data.Remove("_method");
		if (path.Length == 2 && path[1] == "login")
			return Login(request.QueryString["username"], request.QueryString["password"], ref status);
		string className = path.Length >= 3 && path[1] == "classes" ? path[2] : path.Length >= 2 && path[1] == "users" ? "_User" : null;
		if (className == null)
			return Error(ref status, 404, 0, "unknown path");
		string id = path.Length > (className == "_User" ? 2 : 3) ? path[path.Length - 1] : null;
		if (!classes.ContainsKey(className))
			classes[className] = new List<JObject>();
		List<JObject> objects = classes[className];
		JObject found = id == null ? null : objects.Find(o => (string)o["objectId"] == id);
		if (id != null && found == null)
			return Error(ref status, 404, 101, "object not found for " + method.ToLower());
		if (method == "POST" && id == null)
			return Create(className, objects, data, ref status);
		if (method == "PUT" && found != null)
		{
			// JObject.Merge appends arrays by default, so a PUT of {"tags":["b"]} onto ["a"] gives
			// ["a","b"] where Parse would replace the field. __op operations such as Increment are
			// stored as given, not applied.
			found.Merge(data);
			found["updatedAt"] = Stamp();
			Save();
			return new JObject { ["updatedAt"] = found["updatedAt"] };
		}
		if (method == "GET" && found != null)
			return Public(found);
		if (method == "GET")
			return Query(objects, request.QueryString);
		// DELETE and any other unlisted request get this error here, while Parse deletes objects.
		return Error(ref status, 400, 107, "unsupported request");
	}

	string Stamp()
	{
		DateTime now = DateTime.UtcNow;
		if (now <= lastStamp)
			now = lastStamp.AddMilliseconds(1);
		lastStamp = now;
		return now.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
	}

	JObject Create(string className, List<JObject> objects, JObject data, ref int status)
	{
		if (className == "_User")
		{
			if (string.IsNullOrEmpty((string)data["username"]) || string.IsNullOrEmpty((string)data["password"]))
				return Error(ref status, 400, 200, "username and password required");
			if (objects.Exists(o => (string)o["username"] == (string)data["username"]))
				return Error(ref status, 400, 202, "username " + data["username"] + " already taken");
			data["sessionToken"] = Guid.NewGuid().ToString("N");
		}
		data["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10);
		data["createdAt"] = data["updatedAt"] = Stamp();
		objects.Add(data);
		Save();
		status = 201;
		JObject reply = new JObject { ["objectId"] = data["objectId"], ["createdAt"] = data["createdAt"] };
		if (data["sessionToken"] != null)
			reply["sessionToken"] = data["sessionToken"];
		return reply;
	}

	void Save()
	{
		if (path != null)
			File.WriteAllText(path, JsonConvert.SerializeObject(classes, Formatting.Indented));
	}

	JObject Login(string username, string password, ref int status)
	{
		List<JObject> users;
		JObject user = classes.TryGetValue("_User", out users) ? users.Find(o => (string)o["username"] == username && (string)o["password"] == password) : null;
		if (user == null)
			return Error(ref status, 404, 101, "invalid login parameters");
		JObject reply = Public(user);
		reply["sessionToken"] = user["sessionToken"];
		return reply;
	}

	static JObject Public(JObject stored)
	{
		JObject copy = (JObject)stored.DeepClone();
		copy.Remove("password");
		copy.Remove("sessionToken");
		return copy;
	}

	static JObject Query(List<JObject> objects, System.Collections.Specialized.NameValueCollection args)
	{
		JObject where = args["where"] == null ? new JObject() : Parse(args["where"]);
		IEnumerable<JObject> matches = objects.Where(o => where.Properties().All(c => Matches(o[c.Name], c.Value)));
		if (args["order"] != null)
		{
			IOrderedEnumerable<JObject> ordered = null;
			foreach (string key in args["order"].Split(','))
			{
				string name = key.TrimStart('-');
				bool descending = key.StartsWith("-");
				Func<JObject, JToken> field = o => o[name];
				ordered = ordered == null
					? (descending ? matches.OrderByDescending(field, Comparer) : matches.OrderBy(field, Comparer))
					: (descending ? ordered.ThenByDescending(field, Comparer) : ordered.ThenBy(field, Comparer));
			}
			matches = ordered;
		}
		List<JObject> all = matches.ToList();
		// Unlike Parse, this ignores skip and keys.
		JObject reply = new JObject { ["results"] = new JArray(all.Take(args["limit"] == null ? 100 : int.Parse(args["limit"])).Select(Public)) };
		if (args["count"] == "1")
			reply["count"] = all.Count;
		return reply;
	}

	static Comparer<JToken> Comparer = Comparer<JToken>.Create(Compare);

	static int Compare(JToken a, JToken b)
	{
		if (a == null || b == null)
			return (a == null ? 0 : 1) - (b == null ? 0 : 1);
		if ((a.Type == JTokenType.Integer || a.Type == JTokenType.Float) && (b.Type == JTokenType.Integer || b.Type == JTokenType.Float))
			return ((double)a).CompareTo((double)b);
		return string.CompareOrdinal(a.ToString(), b.ToString());
	}

	static bool Matches(JToken value, JToken condition)
	{
		JObject ops = condition as JObject;
		if (ops == null || !ops.Properties().Any(p => p.Name.StartsWith("$")))
			return JToken.DeepEquals(value, condition);
		foreach (JProperty op in ops.Properties())
		{
			bool ok;
			switch (op.Name)
			{
				case "$ne": ok = !JToken.DeepEquals(value, op.Value); break;
				case "$lt": ok = value != null && Compare(value, op.Value) < 0; break;
				case "$lte": ok = value != null && Compare(value, op.Value) <= 0; break;
				case "$gt": ok = value != null && Compare(value, op.Value) > 0; break;
				case "$gte": ok = value != null && Compare(value, op.Value) >= 0; break;
				case "$in": ok = op.Value.Any(v => JToken.DeepEquals(value, v)); break;
				case "$nin": ok = !op.Value.Any(v => JToken.DeepEquals(value, v)); break;
				case "$exists": ok = (value != null) == (bool)op.Value; break;
				// An operator not listed, such as $regex or $all, matches nothing here instead of
				// being applied as in Parse.
				default: ok = false; break;
			}
			if (!ok)
				return false;
		}
		return true;
	}
}
