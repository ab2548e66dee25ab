// Stand-in for System.Data.OleDb.OleDbDataReader on the Jet 4.0 provider (see JetEngine.cs): reads columns by
// position. Like OleDb, a typed getter on NULL or on a column of another type throws InvalidCastException.
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// Unlike OleDb's reader, this stub is not IDisposable, so only Close releases the reader and
    /// its command.
    /// </summary>
    internal sealed class OleDbDataReader
    {
        private readonly SqliteCommand m_command;
        private SqliteDataReader m_reader;

        internal OleDbDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            m_command = command;
            m_reader = reader;
        }

        public bool Read()
        {
            if (m_reader == null)
                throw new InvalidOperationException("Invalid attempt to call Read when reader is closed.");
            return m_reader.Read();
        }

        public void Close()
        {
            if (m_reader != null)
            {
                m_reader.Close();
                m_reader = null;
                m_command.Dispose();
            }
        }

        public int GetInt32(int ordinal)
        {
            object value = GetRaw(ordinal);
            if (value is long) return checked((int)(long)value);
            if (value is int) return (int)value;
            throw new InvalidCastException("Specified cast is not valid.");
        }

        public string GetString(int ordinal)
        {
            string value = GetRaw(ordinal) as string;
            if (value == null) throw new InvalidCastException("Specified cast is not valid.");
            return value;
        }

        public DateTime GetDateTime(int ordinal)
        {
            object value = GetRaw(ordinal);
            if (value is DateTime) return DateTime.SpecifyKind((DateTime)value, DateTimeKind.Unspecified);
            DateTime dt;
            string text = value as string;
            if (text != null && DateTime.TryParseExact(text, JetEngine.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;
            throw new InvalidCastException("Specified cast is not valid.");
        }

        private object GetRaw(int ordinal)
        {
            if (m_reader == null)
                throw new InvalidOperationException("Invalid attempt to read when reader is closed.");
            return m_reader.GetValue(ordinal);
        }
    }
}
