// Stand-in for the app's own HTTP server, which can't be had here. Answers the POSTs that
// ArUtils sends under the base URL with {"result":{"status":{"code":…},"data":{…}}}:
// status/appinfo (the app record from the settings file), auth/magiccardcode (always refused:
// the card code is a purchase check), msg/add and infotracker/apphandleerrorinfo (logged).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ApiServer
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JsonObject settings;
        private readonly string logPath;

        public Server(int port, string settingsPath, string logPath)
        {
            settings = JsonNode.Parse(File.ReadAllText(settingsPath)).AsObject();
            this.logPath = logPath;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static int Main(string[] args)
        {
            if (args.Length < 1) { Console.WriteLine("usage: ApiServer PORT [SETTINGS.json] [LOGFILE]"); return 2; }
            string dir = AppContext.BaseDirectory;
            var server = new Server(int.Parse(args[0]), args.Length > 1 ? args[1] : Path.Combine(dir, "appinfo.json"), args.Length > 2 ? args[2] : "server-log.txt");
            server.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch { return; }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        private void Answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var form = body.Split('&').Where(p => p.Contains('=')).Select(p => p.Split(new[] { '=' }, 2))
                .GroupBy(p => WebUtility.UrlDecode(p[0])).ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First()[1]));
            string path = context.Request.Url.AbsolutePath;
            JsonObject reply;
            if (path.EndsWith("/msg/add") || path.EndsWith("/infotracker/apphandleerrorinfo")) reply = Log(path, form);
            else if (!TokenValid(form)) reply = Reply(1001, new JsonObject { ["msg"] = "access_token 无效" });
            else if (path.EndsWith("/status/appinfo")) reply = Reply(0, settings["app"].DeepClone());
            else if (path.EndsWith("/auth/magiccardcode")) reply = Reply(2001, new JsonObject { ["msg"] = "魔卡验证码无效" });
            else { context.Response.StatusCode = 404; context.Response.Close(); return; }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString(new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // MD5 of "identifier#authcode#secret", upper-case hex
        private bool TokenValid(Dictionary<string, string> form)
        {
            string identifier, authcode, token;
            if (!form.TryGetValue("appidentifier", out identifier) || !form.TryGetValue("authcode", out authcode) || !form.TryGetValue("access_token", out token)) return false;
            string expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(identifier + "#" + authcode + "#" + (string)settings["secret"])));
            return token == expected;
        }

        private JsonObject Log(string path, Dictionary<string, string> form)
        {
            string line = DateTime.Now.ToString("s") + " " + path + " " + JsonSerializer.Serialize(form, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            lock (this) File.AppendAllText(logPath, line + Environment.NewLine);
            Console.WriteLine(line);
            return Reply(0, new JsonObject());
        }

        private static JsonObject Reply(int code, JsonNode data)
        {
            return new JsonObject { ["result"] = new JsonObject { ["status"] = new JsonObject { ["code"] = code.ToString() }, ["data"] = data } };
        }
    }
}
