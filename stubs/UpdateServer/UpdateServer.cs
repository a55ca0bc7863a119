// Stand-in for the update server, another program that can't be had here. It answers the API that
// ObbeRio's UpdateAPI posts to (UpdateApi.ashx) from a folder of update packages, and serves those files.
// Start: UpdateServer.exe <packages folder> <latest version> [prefix, default http://localhost:8007/]
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace UpdateServer
{
    public class UpdateServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string packageDir;
        private readonly string lastVer;

        public UpdateServer(string packageDir, string lastVer, string prefix)
        {
            this.packageDir = packageDir;
            this.lastVer = lastVer;
            listener.Prefixes.Add(prefix);
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 2 ? args[2] : "http://localhost:8007/";
            new UpdateServer(args[0], args[1], prefix).Start();
            Console.WriteLine("Update server on " + prefix + ", packages in " + Path.GetFullPath(args[0]) + ", latest version " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                using (HttpListenerResponse response = context.Response)
                {
                    Answer(context.Request, response);
                }
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (request.HttpMethod == "POST" && path.EndsWith("UpdateApi.ashx"))
            {
                string submitType;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    submitType = HttpUtility.ParseQueryString(reader.ReadToEnd())["SubmitType"];
                }
                if (submitType == "GetUpdateLastVer")
                {
                    Write(response, Encoding.UTF8.GetBytes(lastVer));
                }
                else if (submitType == "GetUpdateListJson")
                {
                    Write(response, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ListPackages())));
                }
                else
                {
                    response.StatusCode = 400;
                }
                return;
            }
            string file = Path.Combine(packageDir, path.TrimStart('/'));
            if (request.HttpMethod == "GET" && File.Exists(file))
            {
                Write(response, File.ReadAllBytes(file));
            }
            else
            {
                response.StatusCode = 404;
            }
        }

        /// <summary>
        /// The packages folder's files as the list of updates, made anew for each request.
        /// </summary>
        private object[] ListPackages()
        {
            string[] files = Directory.GetFiles(packageDir).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            return files.Select((file, i) => (object)new
            {
                ID = (i + 1).ToString(),
                FileName = Path.GetFileName(file),
                DataTime = File.GetLastWriteTime(file).ToString("yyyy-MM-dd HH:mm:ss"),
                FileSize = new FileInfo(file).Length.ToString(),
                MD5 = Convert.ToBase64String(MD5.Create().ComputeHash(File.ReadAllBytes(file)))
            }).ToArray();
        }

        private static void Write(HttpListenerResponse response, byte[] body)
        {
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
