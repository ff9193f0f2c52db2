/*
 * Holds the app's single SQLite connection and a log table inside it. Open creates the instance
 * only once; later calls with any path keep the first database, so DatabasePath always names the
 * file actually in use. The constructor creates the LogMessage table if it is missing, so inserts
 * never need their own table check.
 */
using System;
using SQLite;

namespace SolvaLin.Utils
{
    /// <summary>
    /// The app's SQLite database; Instance is null until it is opened.
    /// </summary>
    public class KDBManager
    {
        public class LogMessage
        {
            /// <summary>
            /// SQLite fills Id on insert, so new LogMessage objects leave it at zero.
            /// </summary>
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }
            public DateTime Time { get; set; }
            public string Message { get; set; }
        }

        readonly SQLiteConnection _connection;

        KDBManager(string path)
        {
            _connection = new SQLiteConnection(path);
            _connection.CreateTable<LogMessage>();
            DatabasePath = path;
        }

        public static KDBManager Instance { get; private set; }

        public string DatabasePath { get; }

        public static void Open(string path)
        {
            Instance ??= new KDBManager(path);
        }

        public bool IsDBOpen() => _connection.Handle != null;

        public void InsertLogMessage(string message)
        {
            // Stamps each entry with local time, not UTC.
            _connection.Insert(new LogMessage { Time = DateTime.Now, Message = message });
        }
    }
}
