// Stand-in for System.Data.OleDb.OleDbParameter, OleDbParameterCollection and OleDbType (see JetEngine.cs): only the
// members the code calls. Jet binds parameters by position; the names only label them.
using System.Collections.Generic;

namespace System.Data.OleDb
{
    internal enum OleDbType
    {
        BigInt = 20,
        Char = 129,
        Date = 7,
        Integer = 3,
        VarChar = 200,
        VarWChar = 202
    }

    internal sealed class OleDbParameter
    {
        public OleDbParameter(string name, OleDbType dataType)
        {
            ParameterName = name;
            OleDbType = dataType;
        }

        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType)
        {
            Size = size;
        }

        public string ParameterName { get; set; }
        public OleDbType OleDbType { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Add accepts a null parameter in this stub, unlike OleDb, which throws.
    /// </summary>
    internal sealed class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> m_lstParameter = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter value)
        {
            m_lstParameter.Add(value);
            return value;
        }

        internal int Count
        {
            get { return m_lstParameter.Count; }
        }

        internal OleDbParameter this[int index]
        {
            get { return m_lstParameter[index]; }
        }
    }
}
