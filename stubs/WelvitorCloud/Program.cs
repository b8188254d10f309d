// Stand-in for the Welvitor cloud servers: starts CloudServer on the loopback port given as the first argument.
using System;
using System.IO;

namespace WelvitorCloud
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            string accounts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json");
            using (var server = new CloudServer(port, accounts))
            {
                server.Start();
                Console.WriteLine("Welvitor cloud stand-in on " + server.Address + ", Enter stops it");
                Console.ReadLine();
            }
        }
    }
}
