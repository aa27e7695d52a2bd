/*
 * Starts one TdsServer for all test classes in the Database collection and stops it after they
 * finish. The port comes from the data source of the SQL_Inventory_ConnString connection string.
 * The script db/NorriTo.sql is found by walking up from the test output directory.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using SqlServerStandIn;
using Xunit;

namespace NorriTo.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in on the port that the settings name, over db/NorriTo.sql.
    /// </summary>
    public sealed class DatabaseFixture : IDisposable
    {
        private readonly TdsServer server;

        public DatabaseFixture()
        {
            string dataSource = new SqlConnectionStringBuilder(
                ConfigurationManager.ConnectionStrings["SQL_Inventory_ConnString"].ConnectionString).DataSource;
            // The data source must read host,port. The text after the first comma is parsed, so
            // "host,1433" gives 1433.
            int port = int.Parse(dataSource.Substring(dataSource.IndexOf(',') + 1));
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Climbs parent directories until one holds db/NorriTo.sql.
            while (!File.Exists(Path.Combine(dir.FullName, "db", "NorriTo.sql")))
                dir = dir.Parent;
            server = new TdsServer(port, Path.Combine(dir.FullName, "db", "NorriTo.sql"));
            server.Start();
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>
    /// xUnit creates DatabaseFixture once for every class marked [Collection("Database")] and runs
    /// those classes one after another.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
