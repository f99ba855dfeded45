using System.Data.SqlTypes;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Types;

namespace WellaTor
{
    public class OracleReturnStatusKund : OracleReturnStatus
    {
        /// <summary>
        /// Status och svar-klass för sökningar i Oracle ParketringDB
        /// </summary>
        public OracleReturnStatusKund()
        {

        }
        /// <summary>
        /// The constructor leaves this unset, so it stays null until assigned.
        /// </summary>
        public List<OracleDataKund> KundData { get; set; }

    }
}
