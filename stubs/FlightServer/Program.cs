// STAND-IN FOR THE FLIGHT SERVER, which can't be had here: a small working replacement on
// HttpListener, bound to 127.0.0.1, written from what UpdateChecker and TelemetrySender send.
//   GET /v1/client/version   the version offered by --latest / --min-supported ({} without --latest)
//   WebSocket /ingest        TelemetrySender's protocol; accepts only the device key --token
// Prints every message it receives (<-) and sends (->), one line each. Flights are kept in
// <temp>/fstracker-flightserver-PORT/, so a flight left open survives a restart of the stand-in.
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

string Arg(string name) => Array.IndexOf(args, name) is int i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;

int port = int.Parse(Arg("--port") ?? "5080");
string token = Arg("--token");
string latest = Arg("--latest");
string minSupported = Arg("--min-supported");
var gate = new object();
// Flights are stored on disk, one file of messages each, so an open flight outlives a restart.
string store = Path.Combine(Path.GetTempPath(), $"fstracker-flightserver-{port}");
string openFile = Path.Combine(store, "open");
Directory.CreateDirectory(store);
string openFlight = File.Exists(openFile) ? File.ReadAllText(openFile) : null;

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"listening on http://127.0.0.1:{port}");

while (true)
{
    HttpListenerContext ctx = await listener.GetContextAsync();
    _ = Task.Run(() => Serve(ctx));
}

async Task Serve(HttpListenerContext ctx)
{
    try
    {
        string path = ctx.Request.Url.AbsolutePath;
        Console.WriteLine($"<- {ctx.Request.HttpMethod} {path}");
        if (path == "/ingest" && ctx.Request.IsWebSocketRequest)
        {
            await Ingest(ctx);
            return;
        }
        if (ctx.Request.HttpMethod == "GET" && path == "/v1/client/version")
        {
            var body = new JsonObject();
            if (latest != null)
                body["windows"] = new JsonObject
                {
                    ["version"] = latest,
                    ["minSupported"] = minSupported,
                    ["pageUrl"] = "https://skylog.example/download-windows-client/",
                    ["notes"] = "Sürüm " + latest,
                };
            await Reply(ctx, 200, body.ToJsonString());
            return;
        }
        await Reply(ctx, 404, "{\"error\":\"not_found\"}");
    }
    catch (Exception ex)
    {
        Console.WriteLine($"!! {ex.GetType().Name}: {ex.Message}");
    }
}

async Task Reply(HttpListenerContext ctx, int status, string json)
{
    Console.WriteLine($"-> {status} {json}");
    byte[] b = Encoding.UTF8.GetBytes(json);
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = "application/json";
    await ctx.Response.OutputStream.WriteAsync(b);
    ctx.Response.Close();
}

async Task Ingest(HttpListenerContext ctx)
{
    string auth = ctx.Request.Headers["Authorization"];
    WebSocket ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
    if (token == null || auth != "Bearer " + token)
    {
        await Send(ws, new JsonObject { ["t"] = "error", ["code"] = "unauthorized", ["msg"] = "Cihaz anahtarı geçersiz" });
        await ws.CloseAsync(WebSocketCloseStatus.PolicyViolation, "unauthorized", CancellationToken.None);
        return;
    }
    string active;
    lock (gate) active = openFlight;
    await Send(ws, new JsonObject { ["t"] = "ready", ["activeFlightId"] = active });

    var buf = new byte[65536];
    var text = new StringBuilder();
    while (ws.State == WebSocketState.Open)
    {
        WebSocketReceiveResult r;
        try { r = await ws.ReceiveAsync(buf, CancellationToken.None); }
        catch (WebSocketException) { break; }
        if (r.MessageType == WebSocketMessageType.Close) break;
        text.Append(Encoding.UTF8.GetString(buf, 0, r.Count));
        if (!r.EndOfMessage) continue;
        string msg = text.ToString();
        text.Clear();
        Console.WriteLine("<- " + msg);
        JsonNode reply = Handle(msg);
        if (reply != null) await Send(ws, reply);
    }
    Console.WriteLine("-- connection closed");
}

JsonNode Handle(string msg)
{
    JsonNode m;
    try { m = JsonNode.Parse(msg); }
    catch (JsonException) { return Error("bad_json", "Geçersiz ileti"); }
    string t = (string)m?["t"];
    JsonNode seq = m?["seq"]?.DeepClone();
    lock (gate)
    {
        if (t == "start")
        {
            openFlight = Guid.NewGuid().ToString("N");
            File.WriteAllText(openFile, openFlight);
            File.WriteAllText(Path.Combine(store, openFlight), msg + "\n");
            return new JsonObject { ["t"] = "started", ["flightId"] = openFlight };
        }
        if (t != "pos" && t != "batch" && t != "event" && t != "end")
            return Error("unknown_type", "Bilinmeyen ileti: " + t);
        if (openFlight == null)
            return Error("no_flight", "Açık uçuş yok");
        File.AppendAllText(Path.Combine(store, openFlight), msg + "\n");
        if (t != "end")
            return new JsonObject { ["t"] = "ack", ["seq"] = seq };
        string ended = openFlight;
        openFlight = null;
        File.Delete(openFile);
        return new JsonObject { ["t"] = "ended", ["flightId"] = ended, ["messages"] = File.ReadAllLines(Path.Combine(store, ended)).Length };
    }
}

JsonObject Error(string code, string text) => new JsonObject { ["t"] = "error", ["code"] = code, ["msg"] = text };

async Task Send(WebSocket ws, JsonNode m)
{
    string s = m.ToJsonString();
    Console.WriteLine("-> " + s);
    await ws.SendAsync(Encoding.UTF8.GetBytes(s), WebSocketMessageType.Text, true, CancellationToken.None);
}
