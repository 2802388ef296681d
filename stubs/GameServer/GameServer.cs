// Stand-in for the game's server: a small HTTP server answering from the data/ folder and the requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Serves GET /auth, /deploy_version, /custom_settings, /ticket (query: user_id, login, password,
/// app_key, version; JSON answers with "status": 0 ok, 1 bad credentials, 2 unknown user, 3 update
/// required), /static/&lt;path&gt; from data/&lt;path&gt; and /images/&lt;path&gt; from data/images/&lt;path&gt;.
/// Prefix http://+:port/ so it also answers as an HTTP proxy for any host name.
/// </summary>
public static class GameServer
{
    private static HttpListener _listener;
    private static string _dataDir;
    private static readonly HashSet<int> _users = new HashSet<int>();
    private static int _lastUserId;
    private static readonly string[] ApiPaths = { "auth", "deploy_version", "custom_settings", "ticket" };

    public static void Start(int port, string dataDir)
    {
        Stop();
        _dataDir = Path.GetFullPath(dataDir);
        _listener = new HttpListener();
        _listener.Prefixes.Add("http://+:" + port + "/");
        _listener.Start();
        HttpListener listener = _listener;
        new Thread(() => Serve(listener)) { IsBackground = true, Name = "GameServer" }.Start();
    }

    public static void Stop()
    {
        if (_listener != null)
        {
            _listener.Close();
            _listener = null;
        }
    }

    private static void Serve(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e.Message);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        // A proxied request carries an absolute URL, so the path is taken from Url, not RawUrl.
        string path = context.Request.Url.AbsolutePath.TrimStart('/');
        if (path.StartsWith("static/"))
        {
            SendFile(context.Response, path.Substring("static/".Length));
        }
        else if (path.StartsWith("images/"))
        {
            SendFile(context.Response, path);
        }
        else if (Array.IndexOf(ApiPaths, path) >= 0)
        {
            JsonObject answer;
            lock (_users)
            {
                answer = Api(path, context.Request.QueryString);
            }
            Send(context.Response, "application/json", Encoding.UTF8.GetBytes(answer.ToJsonString()));
        }
        else
        {
            context.Response.StatusCode = 404;
        }
    }

    private static JsonObject Api(string path, System.Collections.Specialized.NameValueCollection query)
    {
        JsonObject server = ReadJson("server.json").AsObject();
        if (query["login"] != (string)server["login"] || query["password"] != (string)server["password"]
            || query["app_key"] != (string)server["appKey"])
        {
            return Status(1);
        }
        if (CompareVersions(query["version"], (string)server["minAppVersion"]) < 0)
        {
            return Status(3);
        }
        int.TryParse(query["user_id"], out int userId);
        if (path == "auth")
        {
            // User 0 is new and gets the next id; any other id is taken as it is.
            if (userId <= 0)
            {
                userId = ++_lastUserId;
            }
            _users.Add(userId);
            _lastUserId = Math.Max(_lastUserId, userId);
            JsonObject auth = Status(0);
            auth["user_id"] = userId;
            return auth;
        }
        if (!_users.Contains(userId))
        {
            return Status(2);
        }
        if (path == "custom_settings")
        {
            JsonObject settings = ReadJson("custom_settings.json").AsObject();
            settings["status"] = 0;
            return settings;
        }
        JsonObject answer = Status(0);
        if (path == "deploy_version")
        {
            answer["deploy_version"] = File.ReadAllText(Path.Combine(_dataDir, "deploy", "version.txt")).Trim();
        }
        else
        {
            answer["tickets"] = ReadJson("tickets.json");
        }
        return answer;
    }

    private static JsonObject Status(int status)
    {
        return new JsonObject { ["status"] = status };
    }

    private static JsonNode ReadJson(string name)
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDir, name)));
    }

    /// <summary>Compares dotted versions number by number; a missing version is the lowest.</summary>
    private static int CompareVersions(string a, string b)
    {
        string[] pa = (a ?? "").Split('.');
        string[] pb = (b ?? "").Split('.');
        for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
        {
            int.TryParse(i < pa.Length ? pa[i] : "0", out int x);
            int.TryParse(i < pb.Length ? pb[i] : "0", out int y);
            if (x != y)
            {
                return x.CompareTo(y);
            }
        }
        return 0;
    }

    private static void SendFile(HttpListenerResponse response, string relativePath)
    {
        string file = Path.GetFullPath(Path.Combine(_dataDir, Uri.UnescapeDataString(relativePath)));
        if (!file.StartsWith(_dataDir + Path.DirectorySeparatorChar) || !File.Exists(file))
        {
            response.StatusCode = 404;
            return;
        }
        string ext = Path.GetExtension(file).ToLowerInvariant();
        string type = ext == ".json" ? "application/json" : ext == ".png" ? "image/png"
            : ext == ".jpg" ? "image/jpeg" : ext == ".txt" ? "text/plain" : "application/octet-stream";
        Send(response, type, File.ReadAllBytes(file));
    }

    private static void Send(HttpListenerResponse response, string contentType, byte[] body)
    {
        response.ContentType = contentType;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
    }
}
