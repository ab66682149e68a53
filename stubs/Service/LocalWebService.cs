// Stand-in for the game's web services: the player-data service (PlayerInfo.dbURL, DebugClearData.dbURL)
// and the spreadsheet web app (UnityDataConnector.webServiceUrl), served on 127.0.0.1 with HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Service
{
	/// <summary>
	/// A request whose query has "action" goes to the spreadsheet web app; any other path is a
	/// player-data record keyed by the path (dbURL + id).
	/// </summary>
	public class LocalWebService
	{
		/// <summary>Password the spreadsheet web app accepts (the "pass" query parameter).</summary>
		public string SheetPassword = string.Empty;
		/// <summary>When set, the player-data records are kept in this JSON file as well as in memory.</summary>
		public string RecordsFile;
		public int Port { get; private set; }
		public string ApiKey { get; private set; }
		public string DataFolder { get; private set; }
		/// <summary>Records by path, e.g. "players/g123" -> the body posted there.</summary>
		public readonly Dictionary<string, string> Records = new Dictionary<string, string>();
		/// <summary>Worksheets read from DataFolder/&lt;sheet&gt;.json, plus the rows SetData appended.</summary>
		public readonly Dictionary<string, JsonArray> Sheets = new Dictionary<string, JsonArray>();

		HttpListener listener;
		readonly object gate = new object();

		public static string DefaultDataFolder { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>Starts listening; port 0 takes a free port (see Port).</summary>
		public void Start(int port, string apiKey, string dataFolder)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			ApiKey = apiKey;
			DataFolder = dataFolder ?? DefaultDataFolder;
			if (!string.IsNullOrEmpty(RecordsFile) && File.Exists(RecordsFile))
			{
				foreach (KeyValuePair<string, JsonNode> kv in JsonNode.Parse(File.ReadAllText(RecordsFile)).AsObject())
				{
					Records[kv.Key] = kv.Value.GetValue<string>();
				}
			}
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			Task.Run(Loop);
		}

		public void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l != null)
			{
				l.Close();
			}
		}

		async Task Loop()
		{
			HttpListener l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await l.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			int status = 200;
			string reply;
			try
			{
				lock (gate)
				{
					if (request.QueryString["action"] != null)
					{
						reply = Sheet(request.QueryString, ref status);
					}
					else
					{
						reply = PlayerData(request.HttpMethod, request.Url.AbsolutePath.Trim('/'), request.Headers["x-api-key"], body, ref status);
					}
				}
			}
			catch (Exception e)
			{
				status = 500;
				reply = "{\"message\":\"" + e.GetType().Name + "\"}";
			}
			Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentType = reply.StartsWith("{") || reply.StartsWith("[") || reply.StartsWith("\"") ? "application/json" : "text/plain";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>GET answers the record or "{}", POST stores the body; the x-api-key header must match.</summary>
		string PlayerData(string method, string key, string apiKey, string body, ref int status)
		{
			if (apiKey != ApiKey)
			{
				status = 403;
				return "{\"message\":\"Forbidden\"}";
			}
			if (method == "GET")
			{
				string record;
				return Records.TryGetValue(key, out record) ? record : "{}";
			}
			if (method == "POST" || method == "PUT")
			{
				try
				{
					JsonNode.Parse(body).AsObject();
				}
				catch (Exception)
				{
					status = 400;
					return "{\"message\":\"Body is not a JSON object\"}";
				}
				Records[key] = body;
				if (!string.IsNullOrEmpty(RecordsFile))
				{
					JsonObject all = new JsonObject();
					foreach (KeyValuePair<string, string> kv in Records)
					{
						all[kv.Key] = kv.Value;
					}
					File.WriteAllText(RecordsFile, all.ToJsonString());
				}
				return "{}";
			}
			status = 405;
			return "{\"message\":\"Method not allowed\"}";
		}

		/// <summary>action=GetData answers the sheet's rows; action=SetData appends val1, val2... as a row.</summary>
		string Sheet(System.Collections.Specialized.NameValueCollection query, ref int status)
		{
			if (query["pass"] != SheetPassword)
			{
				return "\"Incorrect Password.\"";
			}
			string name = query["sheet"] ?? string.Empty;
			string action = query["action"];
			if (action == "GetData")
			{
				JsonArray rows = LoadSheet(name);
				if (rows == null)
				{
					status = 404;
					return "\"No sheet named " + name + ".\"";
				}
				return rows.ToJsonString();
			}
			if (action == "SetData")
			{
				if (!Regex.IsMatch(name, "^[A-Za-z0-9_]+$"))
				{
					status = 400;
					return "\"Bad sheet name.\"";
				}
				JsonArray rows = LoadSheet(name);
				if (rows == null)
				{
					rows = new JsonArray();
					Sheets[name] = rows;
				}
				JsonObject row = new JsonObject();
				for (int i = 1; query["val" + i] != null; i++)
				{
					row["val" + i] = query["val" + i];
				}
				rows.Add(row);
				return "RCVD OK";
			}
			status = 400;
			return "\"Unknown action.\"";
		}

		JsonArray LoadSheet(string name)
		{
			JsonArray rows;
			if (Sheets.TryGetValue(name, out rows))
			{
				return rows;
			}
			string file = Path.Combine(DataFolder, name + ".json");
			if (!Regex.IsMatch(name, "^[A-Za-z0-9_]+$") || !File.Exists(file))
			{
				return null;
			}
			rows = JsonNode.Parse(File.ReadAllText(file)).AsArray();
			Sheets[name] = rows;
			return rows;
		}
	}
}
