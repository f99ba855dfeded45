namespace WellaTor
{
    public class OracleReturnStatusKontrollera : OracleReturnStatus
    {
        /// <summary>
        /// Status and answer of DBKontrollera: the payment request that was read back
        /// </summary>
        public OracleReturnStatusKontrollera()
        {

        }
        public OracleReturnStatusKontrollera(OracleDataRetrieve dataRetrieve)
        {
            RetrieveData = dataRetrieve;
        }
        public OracleDataRetrieve RetrieveData { get; set; }

    }
}
