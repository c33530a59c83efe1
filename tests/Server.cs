// The quiz server for a test: the stand-in started on a free loopback port (or a one-answer server), the game's
// AppConfig pointed at it, and the opponent's side played over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using GameServer;

public static class Server
{
    static readonly HttpClient client = new HttpClient();

    /// <summary>The stand-in's data file, as it ships.</summary>
    public static string DataFile => Path.Combine(AppContext.BaseDirectory, "data.json");

    /// <summary>
    /// Kept in AppDomain data because statics are fresh on each start, while this data lasts across
    /// starts.
    /// </summary>
    public static int Port => (int)AppDomain.CurrentDomain.GetData("quiz-server-port");

    /// <summary>Starts the quiz server stand-in (kept across the test's starts) and points the game at it.</summary>
    public static void Start(string dataFile = null)
    {
        var server = new QuizServer(dataFile ?? DataFile);
        // Port 0 lets the server take a free port, which is read back from Port.
        server.Start(0);
        // Stored where later starts can find it; Fresh.Run stops it.
        AppDomain.CurrentDomain.SetData("quiz-server", server);
        PointAt(server.Port);
    }

    /// <summary>A server that answers every call with the same JSON.</summary>
    public static HttpListener Answering(string json)
    {
        // HttpListener cannot bind port 0, so a TcpListener finds a free port and releases it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is stopped, which ends the loop.
                try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
                byte[] body = Encoding.UTF8.GetBytes(json);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        PointAt(port);
        return listener;
    }

    // The AppConfig asset in the test's copy of the game's files, and the one loaded.
    static void PointAt(int port)
    {
        AppDomain.CurrentDomain.SetData("quiz-server-port", port);
        // The asset copy serves later fresh starts; the loaded instance serves the current one.
        string config = Path.Combine(Fresh.Assets, "Resources", "Settings", "ApplicationCfg.json");
        JsonNode cfg = JsonNode.Parse(File.ReadAllText(config));
        cfg["serverPort"] = port.ToString();
        File.WriteAllText(config, cfg.ToJsonString());
        QuizMaker.AppConfig.Instance.SetServerPort(port.ToString());
    }

    public static void Stop()
    {
        (AppDomain.CurrentDomain.GetData("quiz-server") as QuizServer)?.Stop();
        AppDomain.CurrentDomain.SetData("quiz-server", null);
    }

    /// <summary>A call as the other player's game makes it; returns the answer.</summary>
    public static JsonElement Post(string action, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        // Fields come in name and value pairs.
        for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
        HttpResponseMessage answer = client.PostAsync("http://127.0.0.1:" + Port + "/" + action, new FormUrlEncodedContent(form)).Result;
        return JsonDocument.Parse(answer.Content.ReadAsStringAsync().Result).RootElement;
    }

    /// <summary>Signs up a player; returns the token.</summary>
    public static string SignUp(string name)
    {
        // The password hash is that of "pw".
        return Post("signup", "username", name, "password_hash", QuizMaker.Util.Sha256("pw")).GetProperty("token").GetString();
    }
}
