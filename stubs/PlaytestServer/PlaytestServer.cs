// Stand-in for the playtest server (testUrl) and the telemetry server (Opacity's fixed address): one HTTP
// listener that also takes the absolute addresses a proxy receives, hands out increasing ids, keeps each
// request and prints a line per request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class PlaytestServer
{
    /// <summary>One request: its path (without a leading slash) and its form fields.</summary>
    public class Request
    {
        public string Path;
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> kv in Fields) parts.Add(kv.Key + "=" + kv.Value);
            return Path + " " + string.Join(" ", parts);
        }
    }

    readonly int m_Port;
    readonly List<Request> m_Requests = new List<Request>();
    HttpListener m_Listener;
    int m_NextId;

    public PlaytestServer(int port) { m_Port = port; }

    public int Port { get { return m_Port; } }

    public List<Request> Requests { get { lock (m_Requests) return new List<Request>(m_Requests); } }

    public void Start()
    {
        m_Listener = new HttpListener();
        m_Listener.Prefixes.Add("http://*:" + m_Port + "/");
        m_Listener.Start();
        HttpListener listener = m_Listener;
        new Thread(() => Serve(listener)) { IsBackground = true }.Start();
    }

    public void Stop() { m_Listener.Close(); }

    void Serve(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            Request request = Read(context.Request);
            string answer = Answer(request);
            if (answer == null) context.Response.StatusCode = 404;
            byte[] reply = Encoding.UTF8.GetBytes(answer ?? "not found");
            lock (m_Requests) m_Requests.Add(request);
            Console.WriteLine(answer == null ? "404 " + request : request.ToString());
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }
    }

    static Request Read(HttpListenerRequest http)
    {
        Request request = new Request { Path = http.Url.AbsolutePath.TrimStart('/') };
        string body = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd();
        string query = body.Length > 0 ? body : http.Url.Query.TrimStart('?');
        foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            request.Fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
        }
        return request;
    }

    /// <summary>New ids for starts, "USERID:SESSIONID" for a telemetry session (a new user for -1), "ok" for the other
    /// paths of the two servers, null for a path neither has.</summary>
    string Answer(Request request)
    {
        switch (request.Path)
        {
            case "sessions/start":
            case "plays/start":
            case "levels/start":
                return Interlocked.Increment(ref m_NextId).ToString();
            case "resonance/session/init/":
                string user;
                if (!request.Fields.TryGetValue("user_id", out user) || user == "-1")
                    user = Interlocked.Increment(ref m_NextId).ToString();
                return user + ":" + Interlocked.Increment(ref m_NextId);
            case "sessions/end":
            case "plays/end":
            case "levels/end":
            case "events/new":
            case "resonance/feedback/submit/":
            case "resonance/user/setemail/":
            case "resonance/user/setsysteminfo/":
            case "resonance/event/submit/":
                return "ok";
            default:
                return null;
        }
    }

    public static void Main(string[] args)
    {
        PlaytestServer server = new PlaytestServer(args.Length > 0 ? int.Parse(args[0]) : 8888);
        server.Start();
        Console.WriteLine("Playtest server on port " + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
