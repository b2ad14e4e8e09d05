// Stand-in for the local storage service (server_recv.exe) that the EvreVo client drives; the real
// device-side service is not available here. Serves HTTPS on 127.0.0.1 and answers from its own state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Unix;

static class Program
{
    static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
    static readonly string StateFile = Path.Combine(Dir, "server_state.ini");
    static readonly Encoding Utf8 = new UTF8Encoding(false);
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
    static readonly object Gate = new object();
    static readonly Random Rng = new Random();
    static Dictionary<string, string> state;
    static HttpListener listener;
    static string mac;

    static int Main()
    {
        LoadState();
        mac = FindMac();
        WriteDevInfo();
        int port = ReadPort();
        if (!EnsureCertificate(port)) return 1;

        ThreadPool.SetMinThreads(16, 16);
        listener = new HttpListener();
        listener.Prefixes.Add("https://127.0.0.1:" + port + "/");
        try { listener.Start(); }
        catch (Exception e)
        {
            Console.WriteLine("server_recv: port {0} is taken, the service is already running ({1})", port, e.Message);
            return 0;
        }
        Console.WriteLine("server_recv: listening on https://127.0.0.1:{0}/ (folder {1})", port, Dir);
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { break; }
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
        return 0;
    }

    // ---- state ----

    static void LoadState()
    {
        lock (Gate)
        {
            var s = new Dictionary<string, string>();
            if (File.Exists(StateFile))
                foreach (var line in File.ReadAllLines(StateFile))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) s[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            var defaults = new Dictionary<string, Func<string>>
            {
                { "storpath", () => "" },
                { "version", () => "V1.2.3_Build_230415" },
                { "latest", () => "V1.2.4_Build_230601" },
                { "remote", () => "0" },
                { "registered", () => "1" },
                { "serial", () => RandomText("0123456789", 9) },
                { "rcode", () => RandomText("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 6) },
                { "pkgsize", () => "2097152" },
            };
            bool missing = false;
            foreach (var d in defaults)
                if (!s.ContainsKey(d.Key)) { s[d.Key] = d.Value(); missing = true; }
            state = s;
            if (missing) SaveState();
        }
    }

    static void SaveState()
    {
        File.WriteAllLines(StateFile, state.Select(kv => kv.Key + "=" + kv.Value), Utf8);
    }

    static string Get(string key)
    {
        lock (Gate) return state[key];
    }

    static void Set(string key, string value)
    {
        lock (Gate) { state[key] = value; SaveState(); }
    }

    static string RandomText(string alphabet, int length)
    {
        lock (Rng) return new string(Enumerable.Range(0, length).Select(_ => alphabet[Rng.Next(alphabet.Length)]).ToArray());
    }

    // ---- start-up ----

    static int ReadPort()
    {
        string cfg = Path.Combine(Dir, "portCfg.txt");
        if (File.Exists(cfg))
        {
            var m = Regex.Match(File.ReadAllText(cfg), "\"ListenSecure\"\\s*:\\s*(\\d+)");
            if (m.Success) return int.Parse(m.Groups[1].Value);
        }
        return 20443;
    }

    static bool EnsureCertificate(int port)
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
        if (File.Exists(Path.Combine(folder, port + ".cer")) && File.Exists(Path.Combine(folder, port + ".pvk"))) return true;
        Directory.CreateDirectory(folder);
        var psi = new ProcessStartInfo("makecert", string.Format("-r -n \"CN=127.0.0.1\" -sv {0}.pvk {0}.cer", port))
        {
            WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true,
        };
        string pvk = Path.Combine(folder, port + ".pvk");
        while (true)
        {
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    Console.WriteLine("server_recv: makecert failed ({0}): {1}", p.ExitCode, output);
                    return false;
                }
            }
            if (KeyPartsFull(File.ReadAllBytes(pvk))) return true;
            // makecert takes up a key file that exists, so the next round needs it gone.
            Console.WriteLine("server_recv: makecert gave a key that TLS can't use; making another");
            File.Delete(pvk);
        }
    }

    /// <summary>
    /// Whether every part of the key fills its field (its top byte not zero). Mono's TLS resets
    /// every handshake with a short D, DP or DQ, which about one makecert key in a hundred has; a
    /// short InverseQ was seen to work, but any short part is made anew. The key file holds, after
    /// its 44-byte headers (the bit length at 36), the modulus, P, Q, DP, DQ, InverseQ and D, each
    /// little-endian and of fixed length.
    /// </summary>
    static bool KeyPartsFull(byte[] pvk)
    {
        int bytes = BitConverter.ToInt32(pvk, 36) / 8, pos = 44;
        foreach (int size in new[] { bytes, bytes / 2, bytes / 2, bytes / 2, bytes / 2, bytes / 2, bytes })
        {
            pos += size;
            if (pvk[pos - 1] == 0) return false;
        }
        return true;
    }

    static string FindMac()
    {
        foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
            string a = nic.GetPhysicalAddress().ToString();
            if (a.Length > 0) return a;
        }
        return "000000000000";
    }

    static void WriteDevInfo()
    {
        string json = string.Format("{{\"serial\": \"{0}\", \"mac\": \"{1}\", \"registered\": {2}}}",
            Get("serial"), mac, Get("registered") == "1" ? 1 : 0);
        using (var aes = new RijndaelManaged { Mode = CipherMode.ECB, Padding = PaddingMode.Zeros, Key = Utf8.GetBytes("YOUR_AES_KEY_16B") })
        using (var enc = aes.CreateEncryptor())
        {
            byte[] plain = Utf8.GetBytes(json);
            File.WriteAllBytes(Path.Combine(Dir, "DEV_INFO.ini"), enc.TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    // ---- requests ----

    static void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        string path = req.Url.AbsolutePath;
        try
        {
            if (req.HttpMethod == "GET" && path == "/rest/1.1/native") Native(ctx);
            else if (req.HttpMethod == "POST" && path == "/log/upload") Upload(ctx);
            else
            {
                Console.WriteLine("{0} {1} -> 404", req.HttpMethod, path);
                Reply(ctx.Response, "{\"code\": -1, \"msg\": \"not found\"}", 404);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("{0} {1} failed: {2}", req.HttpMethod, path, e.Message);
            try { ctx.Response.Abort(); } catch (Exception) { }
        }
    }

    static void Reply(HttpListenerResponse res, string json, int status = 200)
    {
        byte[] body = Utf8.GetBytes(json);
        res.StatusCode = status;
        res.ContentType = "application/json; charset=utf-8";
        res.ContentLength64 = body.Length;
        res.OutputStream.Write(body, 0, body.Length);
        res.Close();
    }

    static void Native(HttpListenerContext ctx)
    {
        NameValueCollection q = ctx.Request.QueryString;
        string action = q["action"] ?? "";
        Console.WriteLine("GET /rest/1.1/native {0}", action);
        if (string.IsNullOrEmpty(q["access_token"]))
        {
            Reply(ctx.Response, "{\"code\": -1, \"msg\": \"Access_token invalid!\"}");
            return;
        }
        switch (action)
        {
            case "dl_new_firmver":
                Download(ctx.Response);
                return;
            case "restart_server":
                Reply(ctx.Response, "{\"code\": 0}");
                Restart();
                return;
            case "exit_server":
                Reply(ctx.Response, "{\"code\": 0}");
                // _exit: Mono's Environment.Exit now and then hangs here, and the client would then
                // not start the service again while this process remains.
                new Thread(() => { Thread.Sleep(200); Mono.Unix.Native.Syscall._exit(0); }).Start();
                return;
            default:
                Reply(ctx.Response, Answer(action, q));
                return;
        }
    }

    static string Answer(string action, NameValueCollection q)
    {
        switch (action)
        {
            case "get_sys_status":
                return "{\"code\": 0, \"sys_status\": " + (Get("registered") == "1" ? 1 : 0) + "}";
            case "get_sys_info":
                string v = Get("version"), sn = Get("serial");
                return string.Format("{{\"code\": 0, \"model\": \"EV-S1\", \"sn\": \"{0}\", \"rcode\": \"{1}\", \"mac\": \"{2}\", " +
                    "\"version\": \"{3}\", \"versionID\": \"{3}\", \"version_code\": \"{3}\", \"rct\": \"N\", \"vn\": \"{3}\", " +
                    "\"v\": 1, \"number\": \"{0}\"}}", sn, Get("rcode"), mac, v);
            case "get_inet_state":
                return "{\"code\": 0, \"online\": " + (NetworkInterface.GetIsNetworkAvailable() ? 1 : 0) + "}";
            case "get_native_storpath":
                string sp = Get("storpath");
                return sp == "" ? "{\"code\": 0, \"list\": []}" : "{\"code\": 0, \"list\": [{\"disk_path\": \"" + Windows(sp) + "\"}]}";
            case "set_native_storpath":
                return SetStorpath(q["path"]);
            case "change_native_storpath":
                return ChangeStorpath(q["psrc"], q["pdest"]);
            case "get_remote_state":
                return "{\"code\": 0, \"remote_state\": " + Get("remote") + "}";
            case "set_remote_state":
                string mode = q["mode"];
                if (mode != "0" && mode != "1") return "{\"code\": -1}";
                Set("remote", mode);
                return "{\"code\": 0}";
            case "get_update_version_desc":
                string latest = Get("latest");
                if (latest == Get("version")) return "{\"code\": -1, \"msg\": \"no new version\"}";
                return string.Format("{{\"code\": 0, \"version\": \"{0}\", \"version_code\": \"{0}\", \"desc_cn\": \"修复已知问题\", \"local_exist\": {1}}}",
                    latest, PackageExists(latest) ? 1 : 0);
            default:
                return "{\"code\": -1, \"msg\": \"unknown action\"}";
        }
    }

    static string Windows(string path) => path.Replace('/', '\\');

    static string Posix(string path) => path.Replace('\\', '/');

    static string OnDisk(string path) => Path.GetFullPath(Path.Combine(Dir, path));

    static string PackagePath(string version) => Path.Combine(OnDisk(Get("storpath")), "update", version + ".pkg");

    static bool PackageExists(string version) => Get("storpath") != "" && File.Exists(PackagePath(version));

    static string SetStorpath(string path)
    {
        if (string.IsNullOrEmpty(path)) return "{\"code\": -2005}";
        try
        {
            Directory.CreateDirectory(OnDisk(Posix(path)));
            Set("storpath", Posix(path));
            return "{\"code\": 3000}";
        }
        catch (Exception) { return "{\"code\": -2025}"; }
    }

    static string ChangeStorpath(string psrc, string pdest)
    {
        if (string.IsNullOrEmpty(psrc) || string.IsNullOrEmpty(pdest)) return "{\"code\": -2005}";
        string src = OnDisk(Posix(psrc)).TrimEnd('/'), dest = OnDisk(Posix(pdest)).TrimEnd('/');
        if (!Directory.Exists(src)) return "{\"code\": -2005}";
        try
        {
            if (src != dest)
            {
                string[] files = Directory.GetFiles(src), dirs = Directory.GetDirectories(src);
                Directory.CreateDirectory(dest);
                foreach (string f in files) File.Move(f, Path.Combine(dest, Path.GetFileName(f)));
                foreach (string d in dirs.Where(d => d != dest)) Directory.Move(d, Path.Combine(dest, Path.GetFileName(d)));
            }
            Set("storpath", Posix(pdest));
            return "{\"code\": 3002}";
        }
        catch (Exception) { return "{\"code\": -2025}"; }
    }

    static void Download(HttpListenerResponse res)
    {
        res.SendChunked = true;
        res.ContentType = "application/json; charset=utf-8";
        Stream output = res.OutputStream;
        Action<string> send = line =>
        {
            byte[] b = Utf8.GetBytes(line + "\n");
            output.Write(b, 0, b.Length);
            output.Flush();
        };
        try
        {
            string latest = Get("latest"), storpath = Get("storpath");
            long size = long.Parse(Get("pkgsize"));
            if (latest == Get("version") || storpath == "") { send("{\"code\": -2103}"); return; }
            string root = OnDisk(storpath);
            Directory.CreateDirectory(root);
            if (IsReadOnly(root)) { send("{\"code\": -2098}"); return; }
            if (FreeSpace(root) < size) { send("{\"code\": -2104}"); return; }
            string target = PackagePath(latest), part = target + ".part";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (var file = new FileStream(part, FileMode.Create, FileAccess.Write))
                {
                    long written = 0;
                    for (int i = 0; i < 20; i++)
                    {
                        byte[] chunk = new byte[i < 19 ? size / 20 : size - written];
                        for (int k = 0; k < chunk.Length; k++) chunk[k] = (byte)(written + k);
                        file.Write(chunk, 0, chunk.Length);
                        file.Flush();
                        written += chunk.Length;
                        Thread.Sleep(100);
                        send("{\"totaldl\": " + size + ", \"nowdl\": " + written + "}");
                    }
                }
                if (File.Exists(target)) File.Delete(target);
                File.Move(part, target);
                send("{\"code\": 0}");
            }
            catch (IOException e)
            {
                Console.WriteLine("dl_new_firmver: {0}", e.Message);
                send("{\"code\": -2103}");
            }
        }
        catch (UnauthorizedAccessException) { send("{\"code\": -2098}"); }
        finally { res.Close(); }
    }

    static bool IsReadOnly(string folder)
    {
        const FileAccessPermissions anyWrite = FileAccessPermissions.UserWrite | FileAccessPermissions.GroupWrite | FileAccessPermissions.OtherWrite;
        return (new UnixFileInfo(folder).FileAccessPermissions & anyWrite) == 0;
    }

    static long FreeSpace(string folder)
    {
        var drive = DriveInfo.GetDrives()
            .Where(d => d.IsReady && folder.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
            .OrderByDescending(d => d.RootDirectory.FullName.Length).FirstOrDefault();
        return drive == null ? long.MaxValue : drive.AvailableFreeSpace;
    }

    static void Restart()
    {
        LoadState();
        string latest = Get("latest");
        if (latest != Get("version") && PackageExists(latest))
        {
            Set("version", latest);
            Console.WriteLine("restart_server: now running {0}", latest);
        }
    }

    // ---- log upload ----

    static void Upload(HttpListenerContext ctx)
    {
        Console.WriteLine("POST /log/upload");
        var fields = new List<KeyValuePair<string, string>>();
        string fileName = null;
        byte[] fileBytes = null;

        var m = Regex.Match(ctx.Request.ContentType ?? "", "boundary=(?:\"([^\"]+)\"|([^;\\s]+))", RegexOptions.IgnoreCase);
        if (m.Success)
        {
            byte[] body;
            using (var ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string text = Latin1.GetString(body);
            string delim = "--" + (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            int pos = text.IndexOf(delim, StringComparison.Ordinal);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (string.CompareOrdinal(text, start, "--", 0, 2) == 0) break;
                int headEnd = text.IndexOf("\r\n\r\n", start, StringComparison.Ordinal);
                int next = text.IndexOf("\r\n" + delim, start, StringComparison.Ordinal);
                if (headEnd < 0 || next < 0 || headEnd > next) break;
                string head = Utf8.GetString(body, start, headEnd - start);
                int dataStart = headEnd + 4;
                string name = Regex.Match(head, "\\bname=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value;
                var fn = Regex.Match(head, "\\bfilename=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                if (fn.Success)
                {
                    fileName = Path.GetFileName(Posix(fn.Groups[1].Value));
                    fileBytes = new byte[next - dataStart];
                    Array.Copy(body, dataStart, fileBytes, 0, fileBytes.Length);
                }
                else fields.Add(new KeyValuePair<string, string>(name, Utf8.GetString(body, dataStart, next - dataStart)));
                pos = next + 2;
            }
        }

        Func<string, string> field = key => fields.Where(f => f.Key == key).Select(f => f.Value).FirstOrDefault();
        string msgId = field("msgId");
        if (string.IsNullOrEmpty(msgId) || string.IsNullOrEmpty(field("accessToken")) || string.IsNullOrEmpty(field("sourceId")))
        {
            Reply(ctx.Response, "{\"code\": 400, \"msg\": \"param error\"}");
            return;
        }
        string folder = Path.Combine(Dir, "log_upload");
        string baseName = Regex.Replace(msgId, "[^A-Za-z0-9._-]", "_");
        Directory.CreateDirectory(folder);
        File.WriteAllLines(Path.Combine(folder, baseName + ".txt"), fields.Select(f => f.Key + "=" + f.Value), Utf8);
        if (fileBytes != null)
        {
            string safe = Regex.Replace(fileName, "[\\x00-\\x1f/\\\\]", "_");
            File.WriteAllBytes(Path.Combine(folder, baseName + "_" + (safe == "" ? "file" : safe)), fileBytes);
        }
        Reply(ctx.Response, "{\"code\": 200, \"msg\": \"ok\"}");
    }
}
