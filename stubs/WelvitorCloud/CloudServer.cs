// Stand-in for the Welvitor cloud servers: sign-in, QR sign-in, product registration, whiteboards, live sessions, the flow relay and image search over plain HTTP.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace WelvitorCloud
{
    public class CloudServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly JArray _accounts;
        private readonly Dictionary<string, JObject> _tokens = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> _qrCodes = new Dictionary<string, JObject>();
        private readonly Dictionary<string, string> _products = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _boards = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, List<JObject>> _flows = new Dictionary<string, List<JObject>>();

        public CloudServer(int port, string accountsFile)
        {
            Address = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Address);
            _accounts = JArray.Parse(File.ReadAllText(accountsFile));
        }

        public string Address { get; }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            string body = new StreamReader(request.InputStream).ReadToEnd();
            JObject json = body.Length > 0 ? JObject.Parse(body) : new JObject();
            string auth = request.Headers["Authorization"];
            JObject user;
            lock (this)
            {
                user = auth != null && auth.StartsWith("Bearer ") && _tokens.TryGetValue(auth.Substring(7), out var account) ? account : null;
            }
            try
            {
                string route = request.HttpMethod + " " + path[0] + (path[0] == "auth" || path[0] == "product" ? "/" + path[1] : "");
                switch (route)
                {
                    case "POST auth/login":
                        JObject signedIn = FindAccount(json);
                        Reply(context, signedIn == null ? 401 : 200, signedIn == null ? Message("Invalid email or password") : new JObject { ["publics"] = SignIn(signedIn) });
                        return;
                    case "POST auth/qr":
                        if (path.Length == 4 && path[3] == "approve")
                        {
                            ApproveQrCode(context, path[2], json);
                            return;
                        }
                        string code = Guid.NewGuid().ToString("N");
                        lock (this)
                        {
                            _qrCodes[code] = null;
                        }
                        Reply(context, 200, new JObject { ["code"] = code });
                        return;
                    case "GET auth/qr":
                        lock (this)
                        {
                            if (path.Length < 3 || !_qrCodes.TryGetValue(path[2], out var approved))
                            {
                                Reply(context, 404, Message("Unknown code"));
                                return;
                            }
                            Reply(context, approved == null ? 202 : 200, approved == null ? new JObject() : new JObject { ["publics"] = approved });
                        }
                        return;
                    case "POST product/is-registered":
                        lock (this)
                        {
                            bool exists = _products.TryGetValue((string)json["productSerial"] ?? "", out var hardware) && hardware == (string)json["hardwareId"];
                            Reply(context, 200, new JObject { ["exists"] = exists });
                        }
                        return;
                    case "POST product/register":
                        RegisterProduct(context, json);
                        return;
                    case "POST whiteboard":
                    case "DELETE whiteboard":
                    case "POST live":
                        if (user == null)
                        {
                            Reply(context, 401, Message("Sign in first"));
                            return;
                        }
                        if (route == "POST whiteboard")
                        {
                            AddBoard(context, json);
                        }
                        else if (route == "DELETE whiteboard")
                        {
                            DeleteBoard(context, request.QueryString["flowId"] ?? "");
                        }
                        else
                        {
                            StartLive(context, json);
                        }
                        return;
                    case "GET live":
                        lock (this)
                        {
                            if (path.Length == 2 && _sessions.TryGetValue(path[1], out var page))
                            {
                                Reply(context, 200, page, "text/html");
                                return;
                            }
                        }
                        Reply(context, 404, Message("Unknown session"));
                        return;
                    case "GET board":
                        lock (this)
                        {
                            if (path.Length == 2 && _boards.TryGetValue(path[1], out var board))
                            {
                                Reply(context, 200, "<html><body><h1>" + WebUtility.HtmlEncode(board) + "</h1></body></html>", "text/html");
                                return;
                            }
                        }
                        Reply(context, 404, Message("Unknown whiteboard"));
                        return;
                    case "POST flow":
                        PostToFlow(context, path.Length > 1 ? path[1] : "", json);
                        return;
                    case "GET flow":
                        ReadFlow(context, path.Length > 1 ? path[1] : "", request.QueryString["userId"] ?? "", int.Parse(request.QueryString["since"] ?? "0"));
                        return;
                    case "GET customsearch":
                        SearchImages(context, request.QueryString["q"] ?? "");
                        return;
                    case "GET images":
                        Reply(context, 200, MakeImage(request.QueryString["q"] ?? "", int.Parse(path.Length > 1 ? path[1] : "0")), "image/bmp");
                        return;
                    default:
                        Reply(context, 404, Message("Unknown call"));
                        return;
                }
            }
            catch (Exception error)
            {
                Reply(context, 500, Message(error.Message));
            }
        }

        private JObject FindAccount(JObject credentials)
        {
            return _accounts.OfType<JObject>().FirstOrDefault(account => (string)account["email"] == (string)credentials["email"] && (string)account["password"] == (string)credentials["password"]);
        }

        private JObject SignIn(JObject account)
        {
            string token = Guid.NewGuid().ToString("N");
            lock (this)
            {
                _tokens[token] = account;
            }
            return new JObject
            {
                ["accessToken"] = token,
                ["notificationToken"] = Guid.NewGuid().ToString("N"),
                ["instituteWelvitorId"] = account["instituteWelvitorId"],
                ["welvitor_id"] = account["welvitor_id"],
                ["first_name"] = account["first_name"]
            };
        }

        private void ApproveQrCode(HttpListenerContext context, string code, JObject credentials)
        {
            JObject account = FindAccount(credentials);
            lock (this)
            {
                if (!_qrCodes.ContainsKey(code) || account == null)
                {
                    Reply(context, account == null ? 401 : 404, Message("Cannot approve"));
                    return;
                }
                _qrCodes[code] = SignIn(account);
            }
            Reply(context, 200, Message("Approved"));
        }

        private void RegisterProduct(HttpListenerContext context, JObject json)
        {
            string serial = (string)json["productSerial"] ?? "";
            string hardware = (string)json["hardwareId"];
            lock (this)
            {
                if (serial.Length == 0 || _products.TryGetValue(serial, out var owner) && owner != hardware)
                {
                    Reply(context, 409, Message("This serial is registered to another machine"));
                    return;
                }
                _products[serial] = hardware;
            }
            Reply(context, 200, Message("Registered"));
        }

        private void AddBoard(HttpListenerContext context, JObject json)
        {
            string flowId = Guid.NewGuid().ToString("N");
            lock (this)
            {
                _boards[flowId] = (string)json["name"];
            }
            Reply(context, 200, new JObject { ["data"] = new JObject { ["flow_id"] = flowId, ["name"] = json["name"] } });
        }

        private void DeleteBoard(HttpListenerContext context, string flowId)
        {
            bool removed;
            lock (this)
            {
                removed = _boards.Remove(flowId);
            }
            Reply(context, 200, new JObject { ["data"] = removed ? new JObject { ["messsage"] = "Whiteboard deleted" } : new JObject() });
        }

        private void StartLive(HttpListenerContext context, JObject json)
        {
            string flowId = (string)json["flow_id"] ?? "";
            string sessionId = Guid.NewGuid().ToString("N");
            lock (this)
            {
                if (!_boards.TryGetValue(flowId, out var name))
                {
                    Reply(context, 404, Message("Unknown whiteboard"));
                    return;
                }
                _sessions[sessionId] = "<html><body><h1>" + WebUtility.HtmlEncode((string)json["type"] + ": " + name) + "</h1></body></html>";
            }
            Reply(context, 200, new JObject { ["joinUrl"] = Address + "live/" + sessionId });
        }

        private void PostToFlow(HttpListenerContext context, string flowId, JObject json)
        {
            lock (this)
            {
                if (!_flows.TryGetValue(flowId, out var events))
                {
                    _flows[flowId] = events = new List<JObject>();
                }
                json["seq"] = events.Count + 1;
                events.Add(json);
                Reply(context, 200, new JObject { ["seq"] = events.Count });
            }
        }

        private void ReadFlow(HttpListenerContext context, string flowId, string userId, int since)
        {
            lock (this)
            {
                var events = _flows.TryGetValue(flowId, out var all) ? all : new List<JObject>();
                var others = events.Where(e => (int)e["seq"] > since && (string)e["userId"] != userId);
                Reply(context, 200, new JObject { ["seq"] = events.Count, ["events"] = new JArray(others) });
            }
        }

        private void SearchImages(HttpListenerContext context, string query)
        {
            var items = new JArray(Enumerable.Range(1, 4).Select(i => new JObject
            {
                ["title"] = query + " " + i,
                ["link"] = Address + "images/" + i + "?q=" + Uri.EscapeDataString(query),
                ["mime"] = "image/bmp",
                ["image"] = new JObject { ["width"] = 160, ["height"] = 120 }
            }));
            Reply(context, 200, new JObject { ["items"] = items });
        }

        private static byte[] MakeImage(string query, int index)
        {
            const int width = 160, height = 120, rowSize = width * 3, size = 54 + rowSize * height;
            int hash = query.Aggregate(index * 7919, (h, c) => h * 31 + c);
            var bmp = new byte[size];
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            BitConverter.GetBytes(size).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int stripe = (x / (8 + index * 4) + y / 16) % 2;
                    for (int c = 0; c < 3; c++)
                    {
                        bmp[54 + y * rowSize + x * 3 + c] = (byte)((hash >> (c * 8)) ^ (stripe * 0x80));
                    }
                }
            }
            return bmp;
        }

        private static JObject Message(string text)
        {
            return new JObject { ["message"] = text };
        }

        private static void Reply(HttpListenerContext context, int status, object content, string type = "application/json")
        {
            byte[] data = content as byte[] ?? Encoding.UTF8.GetBytes(content.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
