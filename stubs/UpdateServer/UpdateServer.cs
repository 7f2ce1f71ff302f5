// Stand-in for the vendor's update web server: serves a folder of update files over HTTP on 127.0.0.1 (HttpListener).
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UpdateServer
{
    /// <summary>
    /// Answers GET /path with the file root/path, 404 when there is none. Usage: UpdateServer.exe [folder] [port]
    /// (default: the site folder next to the exe, port 8731); the program's UpdateServer setting is then
    /// http://127.0.0.1:port/.
    /// </summary>
    public class FileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;

        public FileServer(string root, int port)
        {
            this.root = Path.GetFullPath(root);
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public string BaseAddress { get; private set; }

        private void Listen()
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
                string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
                using (HttpListenerResponse response = context.Response)
                {
                    if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
                    {
                        response.StatusCode = 404;
                        Console.WriteLine("404 " + context.Request.Url.AbsolutePath);
                        continue;
                    }
                    byte[] data = File.ReadAllBytes(file);
                    response.ContentLength64 = data.Length;
                    response.OutputStream.Write(data, 0, data.Length);
                    Console.WriteLine("200 " + context.Request.Url.AbsolutePath);
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
            int port = args.Length > 1 ? int.Parse(args[1]) : 8731;
            using (FileServer server = new FileServer(folder, port))
            {
                Console.WriteLine("Serving " + folder + " at " + server.BaseAddress);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
