// Stand-in for the Microsoft Jet 4.0 engine behind System.Data.OleDb (Jet/Access does not exist on Linux and Mono has
// no OleDb provider for it). The .mdb file named by "data source" is an SQLite database here; saved queries (Jet's
// stored procedures) are kept inside it in the table MSysJetQueries, as Access keeps them in its system tables.
// The "Jet OLEDB:Database Password" is not checked: the callers' passwords are sanitised placeholders that differ
// from part to part. The classes are internal: each assembly that uses OleDb compiles its own copy (Jet.props), and
// the copies in different assemblies do not clash.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>An error raised by the Jet engine stand-in, with Jet's message.</summary>
    internal sealed class JetException : DbException
    {
        public JetException(string message) : base(message) { }
    }

    internal static class JetEngine
    {
        public const string QueryTable = "MSysJetQueries";

        /// <summary>Splits "key=value;key=value" into a case-insensitive dictionary.</summary>
        public static Dictionary<string, string> ParseConnectionString(string strConnection)
        {
            var keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in (strConnection ?? "").Split(';'))
            {
                int nEq = part.IndexOf('=');
                if (nEq <= 0) continue;
                keys[part.Substring(0, nEq).Trim()] = part.Substring(nEq + 1).Trim();
            }
            return keys;
        }

        /// <summary>The .mdb path of a Jet connection string, with Windows separators made native.</summary>
        public static string GetDataSource(string strConnection, bool bCheckProvider)
        {
            if (string.IsNullOrEmpty(strConnection))
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");

            var keys = ParseConnectionString(strConnection);
            string strProvider;
            if (bCheckProvider)
            {
                if (!keys.TryGetValue("Provider", out strProvider) || strProvider.Length == 0)
                    throw new ArgumentException("An OLE DB Provider was not specified in the ConnectionString.  An example would be, 'Provider=SQLOLEDB;'.");
                if (!strProvider.StartsWith("Microsoft.Jet.OLEDB.4.0", StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException(string.Format("The '{0}' provider is not registered on the local machine.", strProvider));
            }

            string strSource;
            if (!keys.TryGetValue("Data Source", out strSource) || strSource.Length == 0)
                throw new JetException("Could not find file ''.");

            return MapPath(strSource);
        }

        public static string MapPath(string strSource)
        {
            if (IO.Path.DirectorySeparatorChar == '/')
            {
                strSource = strSource.Replace('\\', '/');
                while (strSource.Contains("//")) strSource = strSource.Replace("//", "/");
            }
            return strSource;
        }

        public static SqliteConnection OpenFile(string strPath)
        {
            var sqlite = new SqliteConnection("Data Source=" + strPath + ";Version=3;");
            sqlite.Open();
            using (var cmd = sqlite.CreateCommand())
            {
                // Another process (the watchdog, the tools) may hold the file for a moment.
                cmd.CommandText = "PRAGMA busy_timeout = 10000";
                cmd.ExecuteNonQuery();
            }
            return sqlite;
        }

        /// <summary>
        /// Jet's "CREATE PROCEDURE name (param type, ...) AS statement": the saved query is stored by name with its
        /// parameter names in declaration order, which is the order callers bind them in.
        /// </summary>
        public static bool TryCreateProcedure(SqliteConnection sqlite, string strSql)
        {
            string strText = strSql.Trim();
            var match = Text.RegularExpressions.Regex.Match(strText, @"^CREATE\s+PROC(EDURE)?\s+\[?(\w+)\]?\s*", Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!match.Success) return false;

            string strName = match.Groups[2].Value;
            int nPos = match.Length;
            var lstParams = new List<string>();
            if (nPos < strText.Length && strText[nPos] == '(')
            {
                int nDepth = 0, nStart = nPos + 1, i = nPos;
                for (; i < strText.Length; i++)
                {
                    if (strText[i] == '(') nDepth++;
                    else if (strText[i] == ')' && --nDepth == 0) break;
                }
                foreach (string strDecl in SplitTopLevel(strText.Substring(nStart, i - nStart)))
                {
                    string strParam = strDecl.Trim();
                    if (strParam.Length == 0) continue;
                    lstParams.Add(strParam.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim('[', ']'));
                }
                nPos = i + 1;
            }
            var asMatch = Text.RegularExpressions.Regex.Match(strText.Substring(nPos), @"^\s*AS\s+", Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!asMatch.Success) throw new JetException("Syntax error in CREATE PROCEDURE statement.");
            string strBody = strText.Substring(nPos + asMatch.Length).TrimEnd(';', ' ', '\r', '\n', '\t');

            using (var cmd = sqlite.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS " + QueryTable + " ([Name] TEXT PRIMARY KEY COLLATE NOCASE, [Params] TEXT, [Body] TEXT)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "SELECT COUNT(*) FROM " + QueryTable + " WHERE [Name] = @name";
                cmd.Parameters.AddWithValue("@name", strName);
                if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                    throw new JetException(string.Format("Object '{0}' already exists.", strName));
                cmd.CommandText = "INSERT INTO " + QueryTable + " ([Name], [Params], [Body]) VALUES (@name, @params, @body)";
                cmd.Parameters.AddWithValue("@params", string.Join(",", lstParams.ToArray()));
                cmd.Parameters.AddWithValue("@body", strBody);
                cmd.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>Looks up a saved query; Jet's error when there is none.</summary>
        public static void GetProcedure(SqliteConnection sqlite, string strName, out string[] aParams, out string strBody)
        {
            using (var cmd = sqlite.CreateCommand())
            {
                cmd.CommandText = "SELECT [Params], [Body] FROM " + QueryTable + " WHERE [Name] = @name";
                cmd.Parameters.AddWithValue("@name", strName.Trim().Trim('[', ']'));
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            string strParams = reader.GetString(0);
                            aParams = strParams.Length == 0 ? new string[0] : strParams.Split(',');
                            strBody = reader.GetString(1);
                            return;
                        }
                    }
                }
                catch (SqliteException) { }
            }
            throw new JetException(string.Format("The Microsoft Jet database engine cannot find the input table or query '{0}'.  Make sure it exists and that its name is spelled correctly.", strName));
        }

        /// <summary>
        /// Replaces each "?" placeholder outside string literals and [names] with a numbered name, as Jet binds
        /// them by position. Returns the number of placeholders.
        /// </summary>
        public static string NumberPlaceholders(string strSql, out int nCount)
        {
            var sb = new StringBuilder();
            nCount = 0;
            char cQuote = '\0';
            foreach (char c in strSql)
            {
                if (cQuote != '\0')
                {
                    if (c == cQuote) cQuote = '\0';
                    sb.Append(c);
                }
                else if (c == '\'' || c == '"') { cQuote = c; sb.Append(c); }
                else if (c == '[') { cQuote = ']'; sb.Append(c); }
                else if (c == '?') sb.Append("@__p").Append(++nCount);
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static IEnumerable<string> SplitTopLevel(string strList)
        {
            int nDepth = 0, nStart = 0;
            for (int i = 0; i < strList.Length; i++)
            {
                if (strList[i] == '(') nDepth++;
                else if (strList[i] == ')') nDepth--;
                else if (strList[i] == ',' && nDepth == 0)
                {
                    yield return strList.Substring(nStart, i - nStart);
                    nStart = i + 1;
                }
            }
            yield return strList.Substring(nStart);
        }

        /// <summary>Jet keeps dates to the second; stored as sortable text so BETWEEN and &lt; compare in time order.</summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public static object ToDbValue(OleDbParameter parameter)
        {
            object value = parameter.Value;
            if (value == null)
                throw new JetException(string.Format("Parameter {0} has no default value.", parameter.ParameterName));
            if (value is DBNull) return value;

            try
            {
                switch (parameter.OleDbType)
                {
                    case OleDbType.Integer:
                        return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    case OleDbType.BigInt:
                        return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    case OleDbType.Date:
                        return Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString(DateFormat, CultureInfo.InvariantCulture);
                    case OleDbType.Char:
                    case OleDbType.VarChar:
                    case OleDbType.VarWChar:
                        string strValue = Convert.ToString(value, CultureInfo.InvariantCulture);
                        // A value longer than the declared size is cut to it when it is sent.
                        if (parameter.Size > 0 && strValue.Length > parameter.Size)
                            strValue = strValue.Substring(0, parameter.Size);
                        return strValue;
                }
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                throw new InvalidCastException(string.Format("Failed to convert parameter value from a {0} to a {1}.", value.GetType().Name, parameter.OleDbType), ex);
            }
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is Enum || value is bool) return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return value;
        }
    }
}
