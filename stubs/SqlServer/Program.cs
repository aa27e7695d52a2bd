// Stand-in for SQL Server: starts the TDS server on 127.0.0.1 over a fresh SQLite database.
using System;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
            string schema = args.Length > 1 ? args[1] : "db/NorriTo.sql";
            using (TdsServer server = new TdsServer(port, schema))
            {
                server.Start();
                Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + port + " (schema " + schema + "); Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
