// Stand-in for SmartFoxServer 2X (the game's server): settings and the TCP listener on loopback.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SmartFoxServer
{
    public static class Program
    {
        public static void Main()
        {
            int port = int.Parse(Setting("SFS_PORT", "9933"));
            string db = Setting("NIMS_DB", "Server=127.0.0.1;Port=3306;Database=nimspro3;User ID=nims;Password=nims;AllowUserVariables=true;UseAffectedRows=false");
            string[] admins = Setting("SFS_ADMINS", "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            string template = Setting("SFS_TEMPLATE_SIM", "template");

            Zone zone = new Zone(admins, new ZoneExtension(new Db(db), template));
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SmartFoxServer stand-in: zone " + Zone.Name + " on 127.0.0.1:" + port + ", admins [" + string.Join(",", admins) + "], template sim '" + template + "'");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => zone.Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
