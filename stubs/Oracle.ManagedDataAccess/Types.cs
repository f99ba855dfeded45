// Stand-in for Oracle's data provider: hands on to PostgreSQL through Npgsql 4.1.3.1.
namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleDecimal
    {
        public OracleDecimal(decimal value)
        {
            Value = value;
        }

        public decimal Value { get; }
    }
}
