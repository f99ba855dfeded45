// Stand-in for Oracle's data provider: hands on to PostgreSQL through Npgsql 4.1.3.1.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Npgsql;
using Oracle.ManagedDataAccess.Types;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { Decimal, Varchar2 }

    public enum OracleXmlCommandType { None }

    public class OracleException : Exception
    {
        public OracleException(string message) : base(message) { }

        // runs a call on Npgsql and turns its errors into OracleException
        internal static T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (NpgsqlException ex)
            {
                // Only the message text is carried over here; the real OracleException also
                // carries an Oracle error number, which this stub never sets.
                throw new OracleException(ex.Message);
            }
        }
    }

    public class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection Connection;

        public OracleConnection(string connectionString)
        {
            Connection = new NpgsqlConnection(connectionString);
        }

        public ConnectionState State => Connection.State;

        public void Open() => OracleException.Run(() => { Connection.Open(); return 0; });

        public void Close() => Connection.Close();

        public void Dispose() => Connection.Dispose();
    }

    public class OracleParameter
    {
        public OracleParameter(string name, OracleDbType type, ParameterDirection direction)
            : this(name, type, null, direction) { }

        /// <summary>
        /// The type argument is ignored in this stub, unlike Oracle's class, which keeps it as the
        /// parameter's OracleDbType.
        /// </summary>
        public OracleParameter(string name, OracleDbType type, object value, ParameterDirection direction)
        {
            ParameterName = name;
            Direction = direction;
            Value = value;
        }

        public string ParameterName { get; }
        public ParameterDirection Direction { get; }
        public object Value { get; set; }
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
        public void Add(string name, object value) => Add(new OracleParameter(name, OracleDbType.Varchar2, value, ParameterDirection.Input));
    }

    public class OracleCommand : IDisposable
    {
        private readonly string _text;
        private readonly OracleConnection _connection;
        private NpgsqlCommand _command;

        public OracleCommand(string text, OracleConnection connection)
        {
            _text = text;
            _connection = connection;
        }

        /// <summary>
        /// BindByName is never read in this stub: text commands always bind by name and stored
        /// procedures by position, whereas Oracle binds by position unless this is set to true.
        /// </summary>
        public bool BindByName { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OracleXmlCommandType XmlCommandType { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        // A stored procedure becomes a SELECT of the function on its inputs, in their order; a text
        // command runs as written, with Oracle's NAME.NEXTVAL as PostgreSQL's nextval('NAME').
        private NpgsqlCommand Build()
        {
            List<OracleParameter> inputs = Parameters.Where(p => p.Direction == ParameterDirection.Input).ToList();
            string sql = CommandType == CommandType.StoredProcedure
                ? "SELECT " + _text + "(" + string.Join(",", inputs.Select((p, i) => "@p" + i)) + ")"
                : Regex.Replace(_text, @"(\w+)\.NEXTVAL", "nextval('$1')", RegexOptions.IgnoreCase);
            NpgsqlCommand cmd = _command = new NpgsqlCommand(sql, _connection.Connection);
            for (int i = 0; i < inputs.Count; i++)
            {
                cmd.Parameters.AddWithValue(CommandType == CommandType.StoredProcedure ? "p" + i : inputs[i].ParameterName, inputs[i].Value ?? DBNull.Value);
            }
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            if (CommandType != CommandType.StoredProcedure)
            {
                return OracleException.Run(() => Build().ExecuteNonQuery());
            }
            object result = OracleException.Run(() => Build().ExecuteScalar());
            OracleParameter returnValue = Parameters.FirstOrDefault(p => p.Direction == ParameterDirection.ReturnValue);
            if (returnValue != null)
            {
                returnValue.Value = new OracleDecimal(Convert.ToDecimal(result));
            }
            return -1;
        }

        public OracleDataReader ExecuteReader() => new OracleDataReader(OracleException.Run(() => Build().ExecuteReader()));

        public void Dispose() => _command?.Dispose();
    }

    public class OracleDataReader : IDisposable
    {
        private readonly NpgsqlDataReader _reader;

        internal OracleDataReader(NpgsqlDataReader reader)
        {
            _reader = reader;
        }

        public bool Read() => OracleException.Run(() => _reader.Read());
        public bool IsDBNull(int i) => _reader.IsDBNull(i);
        public string GetString(int i) => _reader.GetString(i);
        public double GetDouble(int i) => _reader.GetDouble(i);
        public void Close() => _reader.Close();
        public void Dispose() => _reader.Dispose();
    }
}
