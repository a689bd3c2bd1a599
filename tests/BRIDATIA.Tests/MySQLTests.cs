/*
 * Runs the MySQL tooling against live servers. RunTool starts a command through ProcessStartHelper
 * with three callbacks (final result, error, each output line) and blocks until the result or
 * error callback sets a ManualResetEvent. The statement tests drive MySQLDBConnection through
 * create, insert, update, delete, select and count. Backup reads back the single .sql file that
 * connection.Backup writes. Every test uses the same database name, so Dispose drops it on both
 * ports and removes the bin and backup folders; xUnit builds a fresh instance per test, so this
 * runs after each one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BRADEZO.Model;
using BRADEZO.Utility;
using MySql.Data.MySqlClient;
using Xunit;

namespace BRIDATIA.Tests
{
    /// <summary>
    /// MySQL's tools and MySQLDBConnection against MariaDB on 127.0.0.1:3306 (and 3307), root with
    /// an empty password, as .ci/run starts them.
    /// </summary>
    public class MySQLTests : IDisposable
    {
        /// <summary>
        /// Shared by every test here; dropping it in Dispose lets the next test run CREATE DATABASE
        /// again without it already existing.
        /// </summary>
        private const string Database = "bridatia_test";

        /// <summary>
        /// Runs a tool as MySQLCheckCommandWindow does and waits for it to end.
        /// </summary>
        private static void RunTool(string command, string parameters, List<string> lines, out string result, out Exception error)
        {
            string text = null;
            Exception failure = null;
            // Only the result and error callbacks set this, so streamed output alone never ends
            // the wait.
            var done = new ManualResetEvent(false);
            // Lines are added under a lock on the list itself, because the callbacks may run on
            // threads other than the waiting test's.
            ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutput(Settings.GetBaseBridatiaPath(), command, parameters,
                s => { text = s; done.Set(); }, e => { failure = e; done.Set(); },
                (sender, args) => { lock (lines) lines.Add(args.message); });
            // Fails the test instead of hanging when neither callback fires within 120000 ms.
            Assert.True(done.WaitOne(120000));
            result = text;
            error = failure;
        }

        /// <summary>
        /// The system's mariadb-check is copied to where the program expects mysqlcheck.exe. It
        /// then runs once with the check arguments and once with the repair arguments from app
        /// settings. The result must equal the streamed lines joined, each followed by NewLine,
        /// e.g. lines a and b give a+NewLine+b+NewLine.
        /// </summary>
        [Fact]
        public void CheckAndRepairCommandsStreamALinePerTable()
        {
            Directory.CreateDirectory(StackFolder.PathOf("bin\\mysql\\bin"));
            File.Copy("/usr/bin/mariadb-check", StackFolder.PathOf("bin\\mysql\\bin\\mysqlcheck.exe"), true);
            foreach (var setting in new[] { "CheckMysqlCommand", "RepairMysqlCommand" })
            {
                var lines = new List<string>();
                string result;
                Exception error;
                // String.Format with no arguments returns the setting's text with doubled braces
                // collapsed; a missing setting (null) would throw here.
                RunTool("bin\\mysql\\bin\\mysqlcheck.exe", " " + String.Format(Settings.ReadAppSetting(setting)), lines, out result, out error);

                Assert.Null(error);
                Assert.Contains(lines, line => line.StartsWith("mysql.db "));
                Assert.Equal(string.Join(Environment.NewLine, lines) + Environment.NewLine, result);
            }
        }

        /// <summary>
        /// A path naming no file must reach only the error callback: no result and no streamed
        /// lines.
        /// </summary>
        [Fact]
        public void MissingToolGoesToError()
        {
            var lines = new List<string>();
            string result;
            Exception error;
            RunTool("bin\\mysql\\bin\\mysql_upgrade", " --force", lines, out result, out error);
            Assert.NotNull(error);
            Assert.Null(result);
            Assert.Empty(lines);
        }

        /// <summary>
        /// Three rows go in, id 2's age becomes 22, and id 3 is deleted, leaving two rows in id
        /// order. Select on the database-bound instance is expected to return columns: rows[0]
        /// holds ids, rows[1] names, rows[2] ages, all as strings.
        /// </summary>
        [Fact]
        public void StatementsSelectsAndBackupWorkOnTheServer()
        {
            var connection = new MySQLDBConnection();
            Assert.True(connection.TestConnection());
            connection.Execute("CREATE DATABASE " + Database);
            connection.Execute("CREATE TABLE " + Database + ".tableinfo (id INT, name VARCHAR(20), age INT)");
            connection.Insert("INSERT INTO " + Database + ".tableinfo VALUES (1, 'Ada', 36), (2, 'Linus', 21), (3, 'Grace', 85)");
            connection.Update("UPDATE " + Database + ".tableinfo SET age = 22 WHERE id = 2");
            connection.Delete("DELETE FROM " + Database + ".tableinfo WHERE id = 3");

            var table = connection.SelectToDataTable("SELECT name, age FROM " + Database + ".tableinfo ORDER BY id");
            Assert.Equal(2, connection.Count("SELECT COUNT(*) FROM " + Database + ".tableinfo"));
            Assert.Equal("Linus", table.Rows[1]["name"]);

            var onDatabase = new MySQLDBConnection("127.0.0.1", Database, "root", "", 3306);
            var rows = onDatabase.Select();
            Assert.Equal(new[] { "1", "2" }, rows[0]);
            Assert.Equal(new[] { "Ada", "Linus" }, rows[1]);
            Assert.Equal(new[] { "36", "22" }, rows[2]);

            // The dump is expected to write the updated row's values as 'Linus',22.
            Assert.Contains("'Linus',22", Backup(onDatabase));
        }

        /// <summary>
        /// The backup dumps the instance's own server: a database that only the server on 3307
        /// holds.
        /// </summary>
        [Fact]
        public void BackupDumpsTheServerOnTheInstancesPort()
        {
            // One Execute carries three statements, creating data only on the 3307 server, so 'on
            // 3307' can appear in the dump only if Backup uses the instance's own port.
            new MySQLDBConnection("127.0.0.1", "mysql", "root", "", 3307).Execute(
                "CREATE DATABASE " + Database + "; CREATE TABLE " + Database + ".only3307 (name VARCHAR(20)); INSERT INTO " + Database + ".only3307 VALUES ('on 3307')");
            Assert.Contains("'on 3307'", Backup(new MySQLDBConnection("127.0.0.1", Database, "root", "", 3307)));
        }

        [Fact]
        public void NoConnectionGivesFalseAndMinusOne()
        {
            // A wrong password yields false; with no server on port 1, Count returns -1 instead of
            // throwing.
            Assert.False(new MySQLDBConnection("127.0.0.1", "mysql", "root", "wrong", 3306).TestConnection());
            Assert.Equal(-1, new MySQLDBConnection("127.0.0.1", "mysql", "root", "", 1).Count("SELECT 1"));
        }

        /// <summary>
        /// A failing statement, or a count that is no number, leaves the instance's connection closed
        /// for the next call.
        /// </summary>
        [Fact]
        public void FailingStatementsLeaveTheInstanceUsable()
        {
            var connection = new MySQLDBConnection();
            Assert.Throws<MySqlException>(() => connection.Insert("INSERT INTO no_such_table VALUES (1)"));
            // A NULL scalar surfaces as FormatException rather than -1, unlike the unreachable
            // server above; the following count of 1 shows the same instance still works.
            Assert.Throws<FormatException>(() => connection.Count("SELECT NULL"));
            Assert.Equal(1, connection.Count("SELECT 1"));
        }

        /// <summary>
        /// Without the dump tool on the path the backup ends quietly, its file left empty.
        /// </summary>
        [Fact]
        public void BackupWithoutTheDumpToolEndsQuietly()
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            // With PATH set to the backup folder no dump tool can be found; finally restores PATH
            // so later tests see the real value.
            Environment.SetEnvironmentVariable("PATH", StackFolder.PathOf("backup"));
            try
            {
                // The empty string also shows that a .sql file was still created, since the Backup
                // helper's Single throws when there is none.
                Assert.Equal("", Backup(new MySQLDBConnection()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        /// <summary>
        /// Single throws on zero or several .sql files, so each test needs an empty backup folder,
        /// which Dispose's deletion provides.
        /// </summary>
        private static string Backup(MySQLDBConnection connection)
        {
            var folder = StackFolder.PathOf("backup\\");
            Directory.CreateDirectory(folder);
            connection.Backup(folder);
            return File.ReadAllText(Directory.GetFiles(folder, "*.sql").Single());
        }

        public void Dispose()
        {
            foreach (var port in new[] { 3306, 3307 })
            {
                // IF EXISTS keeps this from failing for tests that never created the database.
                new MySQLDBConnection("127.0.0.1", "mysql", "root", "", port).Execute("DROP DATABASE IF EXISTS " + Database);
            }
            StackFolder.Delete("bin");
            StackFolder.Delete("backup");
        }
    }
}
