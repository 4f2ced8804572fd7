// Stand-in for the War3Share server (issue 10): serves the URLs the client builds, from a data folder.
// Usage: mono War3ShareServer.exe PORT DATA_DIR   (listens on 127.0.0.1:PORT)
//   DATA_DIR/maps/                 maps; files put here are indexed at start, uploads are stored here
//   DATA_DIR/gamepatch/VV.zip      the patch of version 1.VV
//   DATA_DIR/client/versioninfo.txt  the update manifest ("{server}" becomes host:port), beside the files it lists
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Obmevia.War3Share;

namespace War3ShareServer
{
    internal static class Program
    {
        private class MapEntry
        {
            public string File;
            public long Tick;
        }

        // "version;hash" -> stored map
        private static readonly Dictionary<string, MapEntry> maps = new Dictionary<string, MapEntry>();
        private static string dataDir;

        private static void Main(string[] args)
        {
            dataDir = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(Path.Combine(dataDir, "maps"));
            foreach (string file in Directory.GetFiles(Path.Combine(dataDir, "maps")))
            {
                try
                {
                    AddMap(file, new Map(File.ReadAllBytes(file)), File.GetLastWriteTime(file).Ticks);
                }
                catch (Exception e)
                {
                    Console.WriteLine("skip {0}: {1}", file, e.Message);
                }
            }

            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", int.Parse(args[0])));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:{0}, data {1}, {2} map keys", args[0], dataDir, maps.Count);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    ctx.Response.StatusCode = 500;
                }
                Console.WriteLine("{0} {1} -> {2}", ctx.Request.HttpMethod, ctx.Request.RawUrl, ctx.Response.StatusCode);
                ctx.Response.Close();
            }
        }

        private static void AddMap(string file, Map map, long tick)
        {
            foreach (KeyValuePair<int, long> hash in map.GetHashes())
            {
                maps[hash.Key + ";" + hash.Value] = new MapEntry { File = file, Tick = tick };
            }
        }

        private static void Handle(HttpListenerContext ctx)
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
            Match m;
            if (Regex.IsMatch(path, @"^/map/list\.\w+$"))
            {
                long startTick;
                long.TryParse(ctx.Request.QueryString["startTick"], out startTick);
                var sb = new StringBuilder();
                foreach (KeyValuePair<string, MapEntry> entry in maps)
                {
                    if (entry.Value.Tick >= startTick)
                    {
                        sb.Append(entry.Key.Replace(';', ':')).Append("\r\n");
                    }
                }
                Reply(ctx, Encoding.UTF8.GetBytes(sb.ToString()));
            }
            else if ((m = Regex.Match(path, @"^/map/(\d+;-?\d+)/(exist|download|upload)\.\w+$")).Success)
            {
                MapEntry entry;
                bool stored = maps.TryGetValue(m.Groups[1].Value, out entry);
                if (m.Groups[2].Value == "exist")
                {
                    Reply(ctx, Encoding.UTF8.GetBytes(stored.ToString()));
                }
                else if (m.Groups[2].Value == "download")
                {
                    ReplyFile(ctx, stored ? entry.File : null);
                }
                else
                {
                    Reply(ctx, Encoding.UTF8.GetBytes(Upload(ctx.Request, m.Groups[1].Value).ToString()));
                }
            }
            else if ((m = Regex.Match(path, @"^/gamepatch/(\d+)/download\.\w+$")).Success)
            {
                ReplyFile(ctx, Path.Combine(dataDir, "gamepatch", m.Groups[1].Value + ".zip"));
            }
            else if (Regex.IsMatch(path, @"^/client/versioninfo\.\w+$"))
            {
                string info = File.ReadAllText(Path.Combine(dataDir, "client", "versioninfo.txt"));
                Reply(ctx, Encoding.UTF8.GetBytes(info.Replace("{server}", ctx.Request.Url.Authority)));
            }
            else if ((m = Regex.Match(path, @"^/client/([^/]+)$")).Success)
            {
                ReplyFile(ctx, Path.Combine(dataDir, "client", m.Groups[1].Value));
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
        }

        // Only a map whose checksum for version 18 is the hash in the URL is stored.
        private static bool Upload(HttpListenerRequest request, string key)
        {
            if (!key.StartsWith("18;", StringComparison.Ordinal))
            {
                return false;
            }
            var ms = new MemoryStream();
            request.InputStream.CopyTo(ms);
            Map map;
            try
            {
                map = new Map(ms.ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("upload is no map: {0}", e.Message);
                return false;
            }
            if (key != "18;" + map.GetHash(18))
            {
                return false;
            }
            string file = Path.Combine(dataDir, "maps", map.GetHash(18) + ".w3x");
            File.WriteAllBytes(file, map.Data);
            AddMap(file, map, DateTime.Now.Ticks);
            return true;
        }

        private static void ReplyFile(HttpListenerContext ctx, string file)
        {
            if (file != null && File.Exists(file))
            {
                Reply(ctx, File.ReadAllBytes(file));
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
        }

        private static void Reply(HttpListenerContext ctx, byte[] body)
        {
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
