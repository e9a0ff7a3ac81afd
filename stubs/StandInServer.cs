// Stand-in for two outside servers, on one loopback port:
// - the licence server (POST /api/activate, /api/trial, /api/token), which here refuses every
//   activation, trial and sign-in token with a message and never gives a licence;
// - Akuru Online (GET /dictionary.json, /updates.json), which serves the files of data/.
// Start: dotnet run --project stubs -- [port]   (18600 when no port is given)
using System.Net;
using System.Text;

var port = args.Length > 0 ? int.Parse(args[0]) : 18600;
using var server = StandIns.StandInServer.Start(port, Path.Combine(AppContext.BaseDirectory, "data"));
Console.WriteLine($"Licence server and Akuru Online stand-ins on http://127.0.0.1:{port}/ (Ctrl+C ends)");
await Task.Delay(Timeout.Infinite);

namespace StandIns
{
    public static class StandInServer
    {
        public const string Refusal = "This licence server stand-in gives no licence: activation, trial and sign-in are refused.";

        public static HttpListener Start(int port, string dataFolder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    try { Answer(await listener.GetContextAsync(), dataFolder); }
                    catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException) { break; }
                }
            });
            return listener;
        }

        private static void Answer(HttpListenerContext context, string dataFolder)
        {
            var path = context.Request.Url!.AbsolutePath;
            var file = Path.Combine(dataFolder, Path.GetFileName(path));
            var (status, body) =
                context.Request.HttpMethod == "POST" && path.StartsWith("/api/")
                    ? (403, $"{{\"success\":false,\"message\":\"{Refusal}\"}}")
                    : context.Request.HttpMethod == "GET" && File.Exists(file)
                        ? (200, File.ReadAllText(file))
                        : (404, "{\"message\":\"Not found.\"}");
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }
}
