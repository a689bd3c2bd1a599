/*
 * Wraps one MySqlConnection, built once from host, database, user, password and port, and runs
 * statements through it. Each public method opens the connection, runs one command and closes it
 * again in a finally block. A port of -1 switches the connection from TCP to a named pipe. When
 * the connection cannot be opened, methods return quietly with false, -1 or an empty result. An
 * error thrown by the command itself still closes the connection and then reaches the caller.
 * Backup runs mysqldump with the same settings and saves its output as a timestamped .sql file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using BRADEZO.Model;
using System.Diagnostics;
using System.Net.Sockets;

namespace BRADEZO.Utility
{
    class MySQLDBConnection
    {
        private MySqlConnection connection;
        private string server;
        private string database;
        private string uid;
        private string password;
        /// <summary>
        /// -1 selects a named-pipe connection in Initialize and drops the -P flag in Backup; any
        /// other value is used as the TCP port.
        /// </summary>
        private int port;

        /// <summary>
        /// Initialize runs only from the constructors, so the connection string is fixed for the
        /// life of the instance.
        /// </summary>
        public MySQLDBConnection(string host,string database,string user, string password,int mysqlport)
        {
            this.server = host;
            this.database = database;
            this.uid = user;
            this.password = password;
            this.port = mysqlport;
            Initialize();
        }

        public MySQLDBConnection()
        {
            this.server = "127.0.0.1";
            this.port = 3306;
            this.database = "mysql";
            this.uid = "root";
            this.password = "";
            Initialize();
        }

        private void Initialize()
        {
            string connectionString;
            if (this.port == -1)
            {
                connectionString = "Pipe=MySQL;Protocol=pipe;" + "Host=" + server + ";DATABASE=" + database + ";" + "UID=" + uid + ";" + "PASSWORD=" + password + ";";
            }
            else
            {
                connectionString = "SERVER=" + server + ";" + "PORT=" + port.ToString() + ";" + "DATABASE=" + database + ";" + "UID=" + uid + ";" + "PASSWORD=" + password + ";";
            }
            connection = new MySqlConnection(connectionString);
        }

        /// <summary>
        /// Returns whether Open succeeded; the result of closing is ignored, so a failed close
        /// still reports true.
        /// </summary>
        public bool TestConnection()
        {
            var retval = OpenConnection();
            CloseConnection();
            return retval;
        }

        //open connection to database
        private bool OpenConnection()
        {
            try
            {
                // Only MySqlException is caught below, so any other exception from Open reaches
                // the caller, such as the one for an already open connection.
                connection.Open();
                return true;
            }
            catch (MySqlException ex)
            {
                if(ex.InnerException != null)
                {

                }
                // Error numbers 0 and 1045 are written to debug output; any other number is
                // dropped without a message, and every MySqlException leads to false.
                switch (ex.Number)
                {
                    case 0:
                        Debug.WriteLine(ex.Message.ToString());
                        break;

                    case 1045:
                        Debug.WriteLine(ex.Message.ToString());
                        break;
                }
                return false;
            }
        }

        //Close connection
        private bool CloseConnection()
        {
            try
            {
                connection.Close();
                return true;
            }
            catch (MySqlException ex)
            {
                Debug.WriteLine(ex.Message.ToString());
                return false;
            }
        }

        //Insert statement
        public void Insert(string query)
        {
            //open connection
            if (this.OpenConnection() == true)
            {
                // If the connection cannot be opened, the statement is skipped without any signal;
                // an exception from ExecuteNonQuery propagates after the finally block closes the
                // connection.
                try
                {
                    //create command and assign the query and connection to the command
                    MySqlCommand cmd = new MySqlCommand(query, connection);

                    //Execute command
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    //close connection
                    this.CloseConnection();
                }
            }
        }


        //Update statement
        public void Update(string query)
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.CommandText = query;
                    cmd.Connection = connection;

                    //Execute command
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    //close connection
                    this.CloseConnection();
                }
            }
        }
        //Update statement
        public bool Update(string query,bool check)
        {
            // False only means the connection could not be opened; when the command throws, the
            // exception propagates instead, so true means the statement ran.
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.CommandText = query;
                    cmd.Connection = connection;

                    //Execute command
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    //close connection
                    this.CloseConnection();
                }
                return true;
            }else
            {
                return false;
            }
        }

        //Delete statement
        public void Delete(string query)
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand(query, connection);
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    this.CloseConnection();
                }
            }
        }
        //Execute statement
        public void Execute(string query)
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand(query, connection);
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    this.CloseConnection();
                }
            }
        }
        public bool Execute(string query, bool check)
        {
            // Returns true once the statement has run and false only when the connection failed to
            // open; command errors propagate.
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand(query, connection);
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    this.CloseConnection();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Always returns a DataTable: empty and without columns when the connection fails,
        /// otherwise filled with the reader's columns and rows.
        /// </summary>
        public DataTable SelectToDataTable(string query)
        {
            DataSet ds = new DataSet();
            DataTable dt1 = new DataTable();
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand(query, connection);
                    MySqlDataReader dataReader = cmd.ExecuteReader();
                    
                    ds.Tables.Add(dt1);
                    // The table is added to the DataSet first because EnforceConstraints covers
                    // only tables inside a set; with it off, Load does not throw when rows break
                    // keys taken from the reader's schema.
                    ds.EnforceConstraints = false;
                    dt1.Load(dataReader);
                    dataReader.Close();
                }
                finally
                {
                    this.CloseConnection();
                }
            }
            return dt1;
        }

        //Select statement
        public List<string>[] Select()
        {
            // Reads a fixed table and expects columns id, name and age; a missing column makes the
            // reader indexer throw, which propagates after the connection closes.
            string query = "SELECT * FROM tableinfo";

            //Create a list to store the result
            List<string>[] list = new List<string>[3];
            // Three parallel lists: position i in each holds the id, name and age of the same row.
            list[0] = new List<string>();
            list[1] = new List<string>();
            list[2] = new List<string>();

            //Open connection
            if (this.OpenConnection() == true)
            {
                try
                {
                    //Create Command
                    MySqlCommand cmd = new MySqlCommand(query, connection);
                    //Create a data reader and Execute the command
                    MySqlDataReader dataReader = cmd.ExecuteReader();

                    //Read the data and store them in the list
                    while (dataReader.Read())
                    {
                        // Appending an empty string turns each value into text, so a DBNull value
                        // becomes an empty string.
                        list[0].Add(dataReader["id"] + "");
                        list[1].Add(dataReader["name"] + "");
                        list[2].Add(dataReader["age"] + "");
                    }

                    //close Data Reader
                    dataReader.Close();
                }
                finally
                {
                    //close Connection
                    this.CloseConnection();
                }

                //return list to be displayed
                return list;
            }
            else
            {
                // On a failed open the same three empty lists are returned, never null.
                return list;
            }
        }


        //Count statement
        public int Count(string query)
        {
            int Count = -1;

            //Open Connection
            if (this.OpenConnection() == true)
            {
                // The scalar is turned into text and parsed: a query with no rows yields an empty
                // string, so int.Parse throws FormatException, and a value above int.MaxValue
                // throws OverflowException; either exception leaves after the connection closes.
                try
                {
                    //Create Mysql Command
                    MySqlCommand cmd = new MySqlCommand(query, connection);

                    //ExecuteScalar will return one value
                    Count = int.Parse(cmd.ExecuteScalar() + "");
                }
                finally
                {
                    //close Connection
                    this.CloseConnection();
                }

                return Count;
            }
            else
            {
                return Count;
            }
        }

        //Backup
        public void Backup(string filepath)
        {
            StreamWriter file = null;
            try
            {
                DateTime Time = DateTime.Now;
                int year = Time.Year;
                int month = Time.Month;
                int day = Time.Day;
                int hour = Time.Hour;
                int minute = Time.Minute;
                int second = Time.Second;
                int millisecond = Time.Millisecond;

                //Save file with the current date as a filename
                string path;
                // Parts are not zero-padded, so month 2, day 3 and 9:05:03.007 give
                // ...-2-3-9-5-3-7.sql after the year; filepath is prefixed as it stands, so it
                // needs a trailing separator to name a folder.
                path = filepath+ year + "-" + month + "-" + day + "-" + hour + "-" + minute + "-" + second + "-" + millisecond + ".sql";
                // The file is created before mysqldump starts, so a failed start leaves an empty
                // file at this path.
                file = new StreamWriter(path);


                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = "mysqldump";
                psi.RedirectStandardInput = false;
                psi.RedirectStandardOutput = true;
                // The password becomes part of the command line, visible to other processes while
                // the dump runs. The dump is written to the server and database held by this
                // instance, with its port when it connects over TCP. An empty password leaves the
                // password flag out, since a bare one makes the dump tool ask for it on the console.
                var portArgument = port == -1 ? "" : " -P" + port;
                var passwordArgument = string.IsNullOrEmpty(password) ? "" : " -p" + QuoteArgument(password);
                psi.Arguments = string.Format(@"-u{0}{1} -h{2}{4} {3}", QuoteArgument(uid), passwordArgument, QuoteArgument(server), QuoteArgument(database), portArgument);
                psi.UseShellExecute = false;

                Process process = Process.Start(psi);

                string output;
                // All output is read before WaitForExit, so a dump larger than the pipe buffer
                // cannot leave mysqldump blocked on a full pipe while this thread waits.
                output = process.StandardOutput.ReadToEnd();
                // The whole dump is held in memory as one string before being written, and one
                // extra line break is added at the end.
                file.WriteLine(output);
                process.WaitForExit();
                process.Close();
            }
            catch (Exception ex)
            {
                // A dump tool that is missing or fails to start is reported here like a file error.
                Debug.WriteLine(ex.Message.ToString());
            }
            finally
            {
                file?.Close();
            }
        }

        //quote a single command line argument
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                value = "";
            }
            // Follows the Windows command-line rule: backslashes just before a quote are doubled
            // and the quote is escaped, so a"b becomes a\"b, and p\"q (one backslash, then a
            // quote) becomes p\\\"q.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled because the closing quote added next would
            // otherwise be escaped; for example, x\ is returned as "x\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

        //Restore
        public void Restore()
        {
        }


    }
}
