/*
 * Runs the SQL for the SELRAVEX.SWISH table and the price function over one OracleConnection held
 * per instance. A caller creates a LibOracle, calls Open, then any number of query or update
 * methods, then Close. The data methods use the connection field directly and never open it
 * themselves. All text commands bind parameters by name, and null strings go to the database as
 * DBNull.Value. Read methods map columns by position into OracleDataRetrieve or OracleDataKund
 * objects, leaving a property at its empty-string default when the column is NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using Oracle.ManagedDataAccess.Client;

namespace WellaTor
{
    public class LibOracle
    {
        // fields
        private OracleConnection _connection = null;

        // constructor
        public LibOracle()
        {
        }

        // methods
        public bool IsOpen
        {
            get {
                // True only when Open has created the connection and it is still open; after Close
                // it is false because the field is null.
                if (_connection != null && _connection.State == ConnectionState.Open)
                    return true;
                else
                    return false;
            }
        }
        public void Open()
        {
            // A second Open while a connection object exists does nothing and keeps that
            // connection, even if it has since closed.
            if (_connection == null)
            {
                _connection = new OracleConnection(LibConfig.WEBASCON);
                _connection.Open();
            }
            return;
        }
        /// <summary>
        /// Repeated calls do nothing after the first, because the field is reset to null; callers
        /// rely on this to close both in normal flow and in a finally block.
        /// </summary>
        public void Close()
        {
            if (_connection != null)
            {
                if (_connection.State == ConnectionState.Open)
                {
                    _connection.Close();
                }
                // Dispose runs even when the connection never reached the open state, for example
                // after Open threw.
                _connection.Dispose();
                _connection = null;
            }
            return;
        }

        // null strings are bound as database null
        private static object DbValue(string value)
        {
            // The cast to object makes ?? test for null: a null value becomes DBNull.Value, while
            // an empty string passes through unchanged.
            return (object)value ?? DBNull.Value;
        }

        public int SavePaymentRequest(string regNr, string startDatum, string startTid, string slutDatum, string slutTid,
            string taxaTyp, double prisParkering, string paymentRequestId, string payeePaymentReference,
            string payerAlias, string paymentMessage)
        {

            // inserts a new payment request

            // Return value
            int affected = 0;

            // The id column takes the next value of SWISH_SEQ, so callers never supply it; the
            // method returns the number of inserted rows.
            string statement = "INSERT INTO SELRAVEX.SWISH (id,RegNr,StartDatum,StartTid,SlutDatum,SlutTid,TaxaTyp,PrisParkering,PaymentRequestId,PayeePaymentReference,PayerAlias,PaymentMessage) " +
                "VALUES (SWISH_SEQ.NEXTVAL,:ColumnRegNr,:ColumnStartDatum,:ColumnStartTid,:ColumnSlutDatum,:ColumnSlutTid,:ColumnTaxaTyp,:ColumnPrisParkering,:ColumnPaymentRequestId,:ColumnPayeePaymentReference,:ColumnPayerAlias,:ColumnPaymentMessage)";
            OracleCommand cmd = new OracleCommand(statement, _connection);
            // Without BindByName the provider binds parameters by their order in the collection,
            // not by the :names in the SQL.
            cmd.BindByName = true;
            cmd.Parameters.Add("ColumnRegNr", DbValue(regNr));
            cmd.Parameters.Add("ColumnStartDatum", DbValue(startDatum));
            cmd.Parameters.Add("ColumnStartTid", DbValue(startTid));
            cmd.Parameters.Add("ColumnSlutDatum", DbValue(slutDatum));
            cmd.Parameters.Add("ColumnSlutTid", DbValue(slutTid));
            cmd.Parameters.Add("ColumnTaxaTyp", DbValue(taxaTyp));
            // The price is a double and is bound as is, without DbValue.
            cmd.Parameters.Add("ColumnPrisParkering", prisParkering);
            cmd.Parameters.Add("ColumnPaymentRequestId", DbValue(paymentRequestId));
            cmd.Parameters.Add("ColumnPayeePaymentReference", DbValue(payeePaymentReference));
            cmd.Parameters.Add("ColumnPayerAlias", DbValue(payerAlias));
            cmd.Parameters.Add("ColumnPaymentMessage", DbValue(paymentMessage));

            // text command
            cmd.XmlCommandType = OracleXmlCommandType.None;
            using (cmd)
            {
                // using disposes the command after execution, whether or not it throws.
                affected = cmd.ExecuteNonQuery();
            }

            // return instance
            return affected;
        }

        public int UpdatePaymentRequest(string paymentRequestId, string paymentReference, string paymentStatus, string dateCreated, string datePaid, string errorCode, string errorMessage, string additionalInformation)
        {
            // updates a payment request

            // Return value
            int affected = 0;

            // Matches on PaymentRequestId only, so the returned count is the number of rows with
            // that id, which callers require to be 1.
            string statement = "UPDATE SELRAVEX.SWISH SET PaymentReference=:ColumnPaymentReference,PaymentStatus=:ColumnPaymentStatus,DateCreated=:ColumnDateCreated,DatePaid=:ColumnDatePaid,ErrorCode=:ColumnErrorCode,ErrorMessage=:ColumnErrorMessage,AdditionalInformation=:ColumnAdditionalInformation WHERE PaymentRequestId=:ColumnPaymentRequestId";
            OracleCommand cmd = new OracleCommand(statement, _connection);
            cmd.BindByName = true;
            cmd.Parameters.Add("ColumnPaymentReference", DbValue(paymentReference));
            cmd.Parameters.Add("ColumnPaymentStatus", DbValue(paymentStatus));
            cmd.Parameters.Add("ColumnDateCreated", DbValue(dateCreated));
            cmd.Parameters.Add("ColumnDatePaid", DbValue(datePaid));
            cmd.Parameters.Add("ColumnErrorCode", DbValue(errorCode));
            cmd.Parameters.Add("ColumnErrorMessage", DbValue(errorMessage));
            cmd.Parameters.Add("ColumnAdditionalInformation", DbValue(additionalInformation));
            cmd.Parameters.Add("ColumnPaymentRequestId", DbValue(paymentRequestId));

            // text command
            cmd.XmlCommandType = OracleXmlCommandType.None;
            using (cmd)
            {
                affected = cmd.ExecuteNonQuery();
            }

            // return instance
            return affected;
        }

        /// <summary>
        /// Convenience overload; the id property of OracleDataRetrieve holds the PaymentRequestId,
        /// as QueryPaymentRequest fills it.
        /// </summary>
        public int UpdatePaymentRequest(OracleDataRetrieve data)
        {
            // updates a payment request
            return UpdatePaymentRequest(data.id, data.paymentReference, data.status, data.dateCreated, data.datePaid, data.errorCode, data.errorMessage, data.additionalInformation);
        }

        /// <summary>
        /// Returns null when no row matches, otherwise the first row only.
        /// </summary>
        public OracleDataRetrieve QueryPaymentRequest(string paymentRequestId)
        {
            // Query a single payment request

            // Return value
            OracleDataRetrieve dataRetrieve = null;

            string statement = "SELECT PaymentRequestId,PaymentReference,PaymentStatus,DateCreated,DatePaid,ErrorCode,ErrorMessage,AdditionalInformation FROM SELRAVEX.SWISH WHERE PaymentRequestId=:ColumnPaymentRequestId";
            OracleCommand cmd = new OracleCommand(statement, _connection);
            cmd.BindByName = true;
            cmd.Parameters.Add("ColumnPaymentRequestId", DbValue(paymentRequestId));

            // text command
            using (cmd)
            using (OracleDataReader reader = cmd.ExecuteReader())
            {
                // Always call Read before accessing data.
                while (reader.Read())
                {
                    // Created only once a row exists, so the null initial value tells the caller
                    // that nothing matched.
                    dataRetrieve = new OracleDataRetrieve();
                    // string fields
                    if (!reader.IsDBNull(0)) { dataRetrieve.id = reader.GetString(0); }
                    if (!reader.IsDBNull(1)) { dataRetrieve.paymentReference = reader.GetString(1); }
                    if (!reader.IsDBNull(2)) { dataRetrieve.status = reader.GetString(2); }
                    if (!reader.IsDBNull(3)) { dataRetrieve.dateCreated = reader.GetString(3); }
                    if (!reader.IsDBNull(4)) { dataRetrieve.datePaid = reader.GetString(4); }
                    if (!reader.IsDBNull(5)) { dataRetrieve.errorCode = reader.GetString(5); }
                    if (!reader.IsDBNull(6)) { dataRetrieve.errorMessage = reader.GetString(6); }
                    if (!reader.IsDBNull(7)) { dataRetrieve.additionalInformation = reader.GetString(7); }
                    // Stops after the first row even if several rows share the id.
                    break;
                }
                // Always call Close when done reading.
                reader.Close();
            }

            // return instance
            return dataRetrieve;
        }

        public double BeraknaPrisParkering(string startDatum, string startTid, string slutDatum, string slutTid, string taxaTyp)
        {
            // execute procedure
            string queryOracle = "SELRAVEX.f_swish_berakna_pris_parkering";
            OracleCommand cmd = new OracleCommand(queryOracle, _connection);
            // The function result comes back through the ReturnValue parameter rather than a
            // result set.
            cmd.CommandType = CommandType.StoredProcedure;
            // Added first because this command binds by position (BindByName is left false). The
            // return value takes the first position, followed by the inputs in the function's
            // parameter order.
            OracleParameter parmPris = new OracleParameter("Pris", OracleDbType.Decimal, ParameterDirection.ReturnValue);
            OracleParameter parmStartDatum = new OracleParameter("StartDatum", OracleDbType.Varchar2, startDatum, ParameterDirection.Input);
            OracleParameter parmStartTid = new OracleParameter("StartTid", OracleDbType.Varchar2, startTid, ParameterDirection.Input);
            OracleParameter parmSlutDatum = new OracleParameter("SlutDatum", OracleDbType.Varchar2, slutDatum, ParameterDirection.Input);
            OracleParameter parmSlutTid = new OracleParameter("SlutTid", OracleDbType.Varchar2, slutTid, ParameterDirection.Input);
            OracleParameter parmTaxaTyp = new OracleParameter("TaxaTyp", OracleDbType.Varchar2, taxaTyp, ParameterDirection.Input);
            cmd.Parameters.Add(parmPris);
            cmd.Parameters.Add(parmStartDatum);
            cmd.Parameters.Add(parmStartTid);
            cmd.Parameters.Add(parmSlutDatum);
            cmd.Parameters.Add(parmSlutTid);
            cmd.Parameters.Add(parmTaxaTyp);
            using (cmd)
            {
                cmd.ExecuteNonQuery();
            }

            // get return value
            Oracle.ManagedDataAccess.Types.OracleDecimal odSum = (Oracle.ManagedDataAccess.Types.OracleDecimal)parmPris.Value;
            // OracleDecimal.Value yields a decimal, converted here to double; a NULL result throws
            // on reading Value, and the caller records that as a failure.
            double rtrnSum = (double)odSum.Value;
            return rtrnSum;
        }

        /// <summary>
        /// Returns an empty list, not null, when no row matches both the phone number and the
        /// registration number.
        /// </summary>
        public List<OracleDataKund> QueryListaKund(string queryMobilNr, string queryRegNr)
        {
            // Query a list of payment request

            // Return list
            List<OracleDataKund> list = new List<OracleDataKund>();

            // compose phone, payer alias
            string payerAlias = LibUtility.GetPayerAlias(queryMobilNr);

            // Query list for phone, payer alias and regnr - register plate
            string statement = "SELECT RegNr,StartDatum,StartTid,SlutDatum,SlutTid,TaxaTyp,PrisParkering," +
                "PayerAlias,PaymentStatus,DateCreated,DatePaid,ErrorCode,ErrorMessage,AdditionalInformation FROM SELRAVEX.SWISH WHERE PayerAlias=:ColumnPayerAlias AND RegNr=:ColumnRegNr";
            // The phone number was normalized by GetPayerAlias just above, so it compares against
            // the stored PayerAlias form; a number shorter than 7 or longer than 14 characters
            // throws before any query runs.
            OracleCommand cmd = new OracleCommand(statement, _connection);
            cmd.BindByName = true;
            cmd.Parameters.Add("ColumnPayerAlias", DbValue(payerAlias));
            cmd.Parameters.Add("ColumnRegNr", DbValue(queryRegNr));

            // text command
            using (cmd)
            using (OracleDataReader reader = cmd.ExecuteReader())
            {
                // Always call Read before accessing data.
                while (reader.Read())
                {
                    OracleDataKund dataKund = new OracleDataKund();
                    // string fields
                    if (!reader.IsDBNull(0)) { dataKund.RegNr = reader.GetString(0); }
                    if (!reader.IsDBNull(1)) { dataKund.StartDatum = reader.GetString(1); }
                    if (!reader.IsDBNull(2)) { dataKund.StartTid = reader.GetString(2); }
                    if (!reader.IsDBNull(3)) { dataKund.SlutDatum = reader.GetString(3); }
                    if (!reader.IsDBNull(4)) { dataKund.SlutTid = reader.GetString(4); }
                    if (!reader.IsDBNull(5)) { dataKund.TaxaTyp = reader.GetString(5); }
                    // The amount is read as a double and turned into text with Swedish formatting,
                    // so 12.5 becomes "12,5".
                    if (!reader.IsDBNull(6)) { dataKund.Amount = reader.GetDouble(6).ToString(CultureInfo.CreateSpecificCulture("sv-SE")); }
                    if (!reader.IsDBNull(7)) { dataKund.PayerAlias = reader.GetString(7); }
                    if (!reader.IsDBNull(8)) { dataKund.PaymentStatus = reader.GetString(8); }
                    if (!reader.IsDBNull(9)) { dataKund.DateCreated = reader.GetString(9); }
                    if (!reader.IsDBNull(10)) { dataKund.DatePaid = reader.GetString(10); }
                    if (!reader.IsDBNull(11)) { dataKund.ErrorCode = reader.GetString(11); }
                    if (!reader.IsDBNull(12)) { dataKund.ErrorMessage = reader.GetString(12); }
                    if (!reader.IsDBNull(13)) { dataKund.AdditionalInformation = reader.GetString(13); }
                    // Every row is added, in whatever order the database returns, since the SQL
                    // has no ORDER BY.
                    list.Add(dataKund);
                }
                // Always call Close when done reading.
                reader.Close();
            }

            // return list
            return list;
        }

        public List<OracleDataKund> QueryListaKundVal(bool queryMobilNr, string queryValue)
        {
            // Query a list of payment request

            // Return list
            List<OracleDataKund> list = new List<OracleDataKund>();

            string statement;
            OracleCommand cmd;

            // true filters on the normalized phone number, false on the registration number; each
            // branch binds only its one parameter.
            if (queryMobilNr)
            {
                // compose phone, payer alias
                string payerAlias = LibUtility.GetPayerAlias(queryValue);

                // Query list for phone, payer alias
                statement = "SELECT RegNr,StartDatum,StartTid,SlutDatum,SlutTid,TaxaTyp,PrisParkering," +
                    "PayerAlias,PaymentStatus,DateCreated,DatePaid,ErrorCode,ErrorMessage,AdditionalInformation FROM SELRAVEX.SWISH WHERE PayerAlias=:ColumnPayerAlias";
                cmd = new OracleCommand(statement, _connection);
                cmd.BindByName = true;
                cmd.Parameters.Add("ColumnPayerAlias", DbValue(payerAlias));
            }
            else
            {
                // Query list for regnr
                statement = "SELECT RegNr,StartDatum,StartTid,SlutDatum,SlutTid,TaxaTyp,PrisParkering," +
                    "PayerAlias,PaymentStatus,DateCreated,DatePaid,ErrorCode,ErrorMessage,AdditionalInformation FROM SELRAVEX.SWISH WHERE RegNr=:ColumnRegNr";
                // The registration number is bound as given, with no normalization.
                cmd = new OracleCommand(statement, _connection);
                cmd.BindByName = true;
                cmd.Parameters.Add("ColumnRegNr", DbValue(queryValue));
            }

            // text command
            using (cmd)
            using (OracleDataReader reader = cmd.ExecuteReader())
            {
                // Always call Read before accessing data.
                while (reader.Read())
                {
                    OracleDataKund dataKund = new OracleDataKund();
                    // string fields
                    if (!reader.IsDBNull(0)) { dataKund.RegNr = reader.GetString(0); }
                    if (!reader.IsDBNull(1)) { dataKund.StartDatum = reader.GetString(1); }
                    if (!reader.IsDBNull(2)) { dataKund.StartTid = reader.GetString(2); }
                    if (!reader.IsDBNull(3)) { dataKund.SlutDatum = reader.GetString(3); }
                    if (!reader.IsDBNull(4)) { dataKund.SlutTid = reader.GetString(4); }
                    if (!reader.IsDBNull(5)) { dataKund.TaxaTyp = reader.GetString(5); }
                    // Uses the same sv-SE formatting as QueryListaKund.
                    if (!reader.IsDBNull(6)) { dataKund.Amount = reader.GetDouble(6).ToString(CultureInfo.CreateSpecificCulture("sv-SE")); }
                    if (!reader.IsDBNull(7)) { dataKund.PayerAlias = reader.GetString(7); }
                    if (!reader.IsDBNull(8)) { dataKund.PaymentStatus = reader.GetString(8); }
                    if (!reader.IsDBNull(9)) { dataKund.DateCreated = reader.GetString(9); }
                    if (!reader.IsDBNull(10)) { dataKund.DatePaid = reader.GetString(10); }
                    if (!reader.IsDBNull(11)) { dataKund.ErrorCode = reader.GetString(11); }
                    if (!reader.IsDBNull(12)) { dataKund.ErrorMessage = reader.GetString(12); }
                    if (!reader.IsDBNull(13)) { dataKund.AdditionalInformation = reader.GetString(13); }
                    list.Add(dataKund);
                }
                // Always call Close when done reading.
                reader.Close();
            }

            // return instance
            return list;
        }

    }
}
