// Plain stand-in for the game's servers: the HTTP side, on the ports of the client's LOCAL settings
// (login 8000, friend 8001, guild 7000, report 9000, mission 3000, billing 8500, promotion 5500,
// misc 8800, middleware and siege 9300). A request is a form POST, a query or a JSON body (the
// middleware's, read by the client's RawTextToPacket from the JSON answered); the
// handler an area registered for the path's last segment answers JSON. An unknown path is logged
// and answered 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class WebRequest
{
	public int Port;
	public string Path;
	public string Body;
	public Dictionary<string, string> Form = new Dictionary<string, string>();
	/// <summary>
	/// The JSON body of a middleware request (SendPostMiddleWare), null for a form.
	/// </summary>
	public JObject Json;

	public long Long(string name) => long.TryParse(Form.GetValueOrDefault(name), out long value) ? value : 0;
}

public static class Web
{
	public static readonly int[] Ports = { 8000, 8001, 7000, 9000, 3000, 8500, 5500, 8800, 9300 };
	static readonly Dictionary<string, Func<WebRequest, string>> Handlers = new Dictionary<string, Func<WebRequest, string>>(StringComparer.OrdinalIgnoreCase);
	static HttpListener listener;

	public static void On(string name, Func<WebRequest, string> handler) => Handlers[name] = handler;

	/// <summary>
	/// Answers a request with result 0 and nothing held: the client's reply class (read by its
	/// JsonToPacket) with every list empty, every number 0 and every text empty.
	/// </summary>
	public static void OnEmpty(string name, Type replyType) => On(name, request => Empty(replyType).ToString());

	public static JObject Empty(Type replyType)
	{
		var json = new JObject();
		foreach (FieldInfo field in replyType.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.Name.StartsWith("_")))
			json[field.Name] = EmptyValue(field.FieldType);
		json["result"] = 0;
		return json;
	}

	static JToken EmptyValue(Type type)
	{
		if (type == typeof(string))
			return "";
		if (type == typeof(bool))
			return false;
		if (type.IsPrimitive || type.IsEnum)
			return 0;
		if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
			return new JArray();
		return new JObject();
	}

	internal static void Start()
	{
		listener = new HttpListener();
		foreach (int port in Ports)
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Accept) { IsBackground = true, Name = "web accept" }.Start();
	}

	internal static void Stop()
	{
		listener?.Close();
	}

	static void Accept()
	{
		Closed(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(_ => Closed(() => Answer(context)));
			}
		});
	}

	/// <summary>
	/// Runs the action; a listener that Stop closed meanwhile (its context disposed) ends it quietly.
	/// </summary>
	static void Closed(Action action)
	{
		try
		{
			action();
		}
		catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
		{
		}
	}

	static void Answer(HttpListenerContext context)
	{
		var request = new WebRequest { Port = context.Request.Url.Port, Path = context.Request.Url.AbsolutePath };
		using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			request.Body = reader.ReadToEnd();
		Parse(context.Request.Url.Query.TrimStart('?'), request.Form);
		if (request.Body.TrimStart().StartsWith("{"))
			request.Json = JObject.Parse(request.Body);
		else
			Parse(request.Body, request.Form);
		string name = request.Path.TrimEnd('/').Split('/').Last();
		string reply = null;
		if (Handlers.TryGetValue(name, out var handler))
		{
			lock (Server.State)
			{
				try
				{
					reply = handler(request);
				}
				catch (Exception e)
				{
					Server.Log("web: " + request.Path + " failed: " + e);
				}
			}
		}
		else
			Server.Log("web: no answer to " + request.Port + request.Path);
		context.Response.StatusCode = reply == null ? 404 : 200;
		byte[] body = Encoding.UTF8.GetBytes(reply ?? "");
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	static void Parse(string text, Dictionary<string, string> form)
	{
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int equals = pair.IndexOf('=');
			string key = Uri.UnescapeDataString((equals < 0 ? pair : pair.Substring(0, equals)).Replace('+', ' '));
			form[key] = equals < 0 ? "" : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
		}
	}
}
