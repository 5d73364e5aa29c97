/*
 * Each request builds a path under /1/classes, /1/users or /1/login, starts the Send coroutine and
 * returns its response object at once for the caller to poll. Send adds the application id and
 * REST key headers, plus the session token once one is set. It posts the JSON body, or issues a
 * GET when there is no body, and converts the reply into Hashtables and ArrayLists. On success the
 * request's callback fills the response fields; otherwise an error message is stored. ACL and
 * parseAccessToken are static and apply to every later request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// REST client for the Parse backend at ParseData.serverURL. Each call returns its response at once;
/// a coroutine fills it and sets ready last.
/// </summary>
public class ParseInterface : MonoBehaviour
{
	public static Hashtable ACL = new Hashtable();
	public static string parseAccessToken = string.Empty;

	static ParseInterface _instance;

	public static ParseInterface instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ParseInterface");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ParseInterface>();
			}
			return _instance;
		}
	}

	public CreateResponse Create(object obj, ParseOperationType operation = ParseOperationType.Normal)
	{
		// A User operation targets /1/users; otherwise the object's type name becomes the class
		// name.
		return CreateOrModify(operation == ParseOperationType.User ? null : obj.GetType().Name, JObject.FromObject(obj), string.Empty);
	}

	public CreateResponse CreateOrModify(string className, Hashtable data, string objectId)
	{
		return CreateOrModify(className, JObject.FromObject(data), objectId);
	}

	CreateResponse CreateOrModify(string className, JObject body, string objectId)
	{
		CreateResponse response = new CreateResponse();
		// Server-managed fields are stripped so they are never sent back in the body.
		body.Remove("objectId");
		body.Remove("createdAt");
		body.Remove("updatedAt");
		if (ACL.Count > 0)
			body["ACL"] = JObject.FromObject(ACL);
		string path = ClassPath(className);
		if (!string.IsNullOrEmpty(objectId))
		{
			path += "/" + objectId;
			// With an objectId, the update goes as a POST that carries "_method": "PUT" in its
			// body.
			body["_method"] = "PUT";
		}
		StartCoroutine(Send(path, body, response, delegate(Hashtable result)
		{
			// An update keeps the id it was given; a create takes the id from the reply. updatedAt
			// is preferred over createdAt for the timestamp.
			response.id = string.IsNullOrEmpty(objectId) ? (string)result["objectId"] : objectId;
			response.timeStamp = (string)(result["updatedAt"] ?? result["createdAt"]);
		}));
		return response;
	}

	public QueryResponse Query(string className, ParseQuery query, ParseOperationType operation = ParseOperationType.Normal)
	{
		QueryResponse response = new QueryResponse();
		string args = string.Empty;
		foreach (DictionaryEntry e in query.GenerateHash())
			args += (args.Length == 0 ? "?" : "&") + e.Key + "=" + Uri.EscapeDataString(e.Value as string ?? JsonConvert.SerializeObject(e.Value));
		StartCoroutine(Send(ClassPath(operation == ParseOperationType.User ? null : className) + args, null, response, delegate(Hashtable result)
		{
			response.results = (ArrayList)result["results"];
			// count is present only when the query asked for it.
			if (result.ContainsKey("count"))
				response.count = Convert.ToInt64(result["count"]);
		}));
		return response;
	}

	public RetreiveResponse Retrieve(string className, string objectId, ParseOperationType operation = ParseOperationType.Normal, ParseUser user = null)
	{
		RetreiveResponse response = new RetreiveResponse();
		// Login puts the credentials in the query string, so user must be non-null for that
		// operation.
		string path = operation == ParseOperationType.Login
			? "/1/login?username=" + Uri.EscapeDataString(user.username) + "&password=" + Uri.EscapeDataString(user.password)
			: ClassPath(operation == ParseOperationType.User ? null : className) + "/" + objectId;
		StartCoroutine(Send(path, null, response, delegate(Hashtable result)
		{
			response.obj = result;
			response.timeStamp = (string)(result["updatedAt"] ?? result["createdAt"]);
		}));
		return response;
	}

	public static List<T> ConvertArrayListToObjectList<T>(ArrayList list) where T : new()
	{
		List<T> objects = new List<T>();
		foreach (Hashtable h in list)
		{
			T o = new T();
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				// Fields missing from the row keep their defaults; mismatched types go through
				// Convert.ChangeType, so an int 5 fills a float field as 5f.
				object value = h[f.Name];
				if (h.ContainsKey(f.Name))
					f.SetValue(o, value == null || f.FieldType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, f.FieldType));
			}
			objects.Add(o);
		}
		return objects;
	}

	static string ClassPath(string className)
	{
		return className == null ? "/1/users" : "/1/classes/" + className;
	}

	IEnumerator Send(string path, JObject body, ParseResponse response, Action<Hashtable> fill)
	{
		ParseData data = (ParseData)JsonManager.GetJsonData(typeof(ParseData));
		Hashtable headers = new Hashtable();
		headers["X-Parse-Application-Id"] = data.applicationId;
		headers["X-Parse-REST-API-Key"] = data.restApiKey;
		headers["Content-Type"] = "application/json";
		if (!string.IsNullOrEmpty(parseAccessToken))
			headers["X-Parse-Session-Token"] = parseAccessToken;

		// WWW sends a GET when postData is null and a POST otherwise.
		WWW www = new WWW(data.serverURL + path, body == null ? null : Encoding.UTF8.GetBytes(body.ToString(Formatting.None)), headers);
		yield return www;

		Hashtable result = null;
		try
		{
			// Dates stay plain strings, so the timestamp casts in the callbacks work. A reply that
			// does not parse, or is not an object, leaves result null and takes the error path.
			result = FromJson(JsonConvert.DeserializeObject<JToken>(www.text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })) as Hashtable;
		}
		catch (Exception)
		{
		}
		if (www.error == null && result != null && !result.ContainsKey("error"))
		{
			fill(result);
			response.success = true;
		}
		else
		{
			// The reply's own "error" value is preferred; otherwise the transport error from WWW
			// is used.
			response.errorMessage = result != null && result.ContainsKey("error") ? result["error"].ToString() : www.error;
		}
		www.Dispose();
		// ready is set last, so a caller polling it sees success, fields and error already in
		// place.
		response.ready = true;
	}

	// JSON as the game reads it: objects as Hashtable, arrays as ArrayList, whole numbers as int where they fit.
	static object FromJson(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Hashtable h = new Hashtable();
				foreach (JProperty p in ((JObject)token).Properties())
					h[p.Name] = FromJson(p.Value);
				return h;
			case JTokenType.Array:
				ArrayList list = new ArrayList();
				foreach (JToken t in token)
					list.Add(FromJson(t));
				return list;
			case JTokenType.Integer:
				long l = (long)token;
				// An integer that fits in an int becomes int, while one like 3000000000 stays
				// long.
				return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
			default:
				// Strings, floats, booleans and nulls come back as their plain JValue values.
				return ((JValue)token).Value;
		}
	}
}
