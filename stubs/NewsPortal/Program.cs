// Stand-in of the news portal's server (see README): `dotnet run --project stubs/NewsPortal [-- PORT]`.
using System;
using System.Threading;

namespace NewsPortal
{
    /// <summary>Runs the Server on 127.0.0.1, port 8080 or the one given, until Ctrl+C.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8080))
            {
                server.Start();
                Console.WriteLine("News portal stand-in listening on http://127.0.0.1:{0}/ (use it as http_proxy)", server.Port);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
        }
    }
}
