/*
 * Exposes each database operation of the parking payment flow as one method that opens its own
 * LibOracle connection, makes a single LibOracle call and closes the connection again. No
 * connection or other state is kept between calls, so the methods can be called in any order. Each
 * method turns exceptions into a failure flag and message on the returned status object instead of
 * throwing. It then logs the arguments and the message through LibLog when the status is a
 * failure. Callers must therefore check IsFailure on the result rather than catch exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace WellaTor
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls; each method builds and
    /// disposes its own connection.
    /// </summary>
    public class AppMethods
    {
        // constructor
        public AppMethods()
        {
        }

        // calculate price of parking
        public OracleReturnStatusPris DBBeraknaPris(string startDatum, string startTid, string slutDatum, string slutTid, string taxaTyp)
        {
            // Created before the try so the catch blocks always have an object to record the
            // failure on; on failure PrisParkering keeps its NaN default.
            OracleReturnStatusPris rs = new OracleReturnStatusPris();
            // Starts as null so the finally block can tell whether a connection object was ever
            // created before an exception.
            LibOracle ora = null;
            try
            {
                // open database connection
                ora = new LibOracle();
                // Open can throw an OracleException, for example when the connection cannot be
                // made, and that lands in the first catch below.
                ora.Open();

                // calculate price
                rs.PrisParkering = ora.BeraknaPrisParkering(startDatum, startTid, slutDatum, slutTid, taxaTyp);

                // close database connection
                ora.Close();

            }
            catch (Oracle.ManagedDataAccess.Client.OracleException exOracle)
            {
                // Database errors and all other errors end in the same shared failure routine, so
                // both catches produce the same kind of Message.
                rs.SetOracleException(exOracle);
            }
            catch (Exception ex)
            {
                rs.SetException(ex);
            }
            finally
            {
                // This also runs after the normal close in the try. LibOracle.Close sets its
                // connection to null, so this second call does nothing on success. It only
                // releases the connection when an exception skipped the first close.
                if (ora != null)
                {
                    ora.Close();
                }
            }

            // Logging happens after the finally block, so the connection is already closed when
            // the log entry is written.
            if (rs.IsFailure)
            {
                // All inputs are joined as semicolon-separated name=value pairs so the log shows
                // which call failed; a null argument formats as an empty value.
                string logging = string.Format("startDatum={0};startTid={1};slutDatum={2};slutTid={3};taxaTyp={4}",
                    startDatum, startTid, slutDatum, slutTid, taxaTyp);
                // LibLog joins these three strings with colons and writes nothing unless ISLOG is
                // enabled in configuration.
                LibLog.Log("FAILURE:DBBeraknaPris", logging, rs.Message);
            }

            // return result
            return rs;
        }

        // register payment request
        public OracleReturnStatus DBRegistrera(string regNr, string startDatum, string startTid, string slutDatum, string slutTid,
            string taxaTyp, double prisParkering, string paymentRequestId, string payeePaymentReference,
            string payerAlias, string paymentMessage)
        {
            // Starts as a non-failure with an empty Message, which is exactly what the caller
            // receives when the row is saved.
            OracleReturnStatus rs = new OracleReturnStatus();
            LibOracle ora = null;
            // Holds the row count from the insert; it stays 0 if SavePaymentRequest throws.
            int affected = 0;
            try
            {
                // save payment request

                // open database connection
                ora = new LibOracle();
                ora.Open();

                // save payment-request into database
                affected = ora.SavePaymentRequest(regNr, startDatum, startTid, slutDatum, slutTid,
                    taxaTyp, prisParkering, paymentRequestId, payeePaymentReference,
                    payerAlias, paymentMessage);
                // Exactly one inserted row counts as success; any other count, including 0,
                // becomes a ResponseException so it is recorded like any other failure.
                if (affected != 1)
                {
                    // The message carries paymentRequestId so the failed insert can be matched to
                    // its payment request in the log.
                    throw new ResponseException(string.Format("DBRegistrera; SWISH called; ORACLE SavePaymentRequest - statement not inserted - SWISH PaymentRequestId:{0}", paymentRequestId));
                }

                // close database connection
                ora.Close();

            }
            catch (Oracle.ManagedDataAccess.Client.OracleException exOracle)
            {
                rs.SetOracleException(exOracle);
            }
            catch (ResponseException exSwish)
            {
                // Catches the count check above; it sits before the general Exception handler, as
                // C# requires for a derived exception type.
                rs.SetResponseException(exSwish);
            }
            catch (Exception ex)
            {
                rs.SetException(ex);
            }
            finally
            {
                if (ora != null)
                {
                    ora.Close();
                }
            }

            // Only reached after the connection is closed, whether the insert succeeded or not.
            if (rs.IsFailure)
            {
                // Every argument is logged, with prisParkering formatted by the current culture.
                string logging = string.Format("regNr={0};startDatum={1};startTid={2};slutDatum={3};slutTid={4};taxaTyp={5};prisParkering={6};paymentRequestId={7};payeePaymentReference={8};payerAlias={9};paymentMessage={10}",
                    regNr, startDatum, startTid, slutDatum, slutTid, taxaTyp, prisParkering, paymentRequestId, payeePaymentReference, payerAlias, paymentMessage);
                LibLog.Log("FAILURE:DBRegistrera", logging, rs.Message);
            }

            // return result
            return rs;
        }

        // check status of payment request
        public OracleReturnStatusKontrollera DBKontrollera(string paymentRequestId)
        {
            // This instance is only returned on failure; a successful query replaces it below.
            OracleReturnStatusKontrollera rs = new OracleReturnStatusKontrollera();
            // Stays null when QueryPaymentRequest finds no row.
            OracleDataRetrieve dataRetrieve = null;
            LibOracle ora = null;
            try
            {
                // query database for status
                // open database connection
                ora = new LibOracle();
                ora.Open();

                // get statement date from database
                dataRetrieve = ora.QueryPaymentRequest(paymentRequestId);
                // QueryPaymentRequest returns null when no row matches the id; that is turned into
                // a failure instead of an empty success.
                if (dataRetrieve == null)
                {
                    // Raised while the connection is still open; the finally block closes it.
                    throw new ResponseException(string.Format("DBKontrollera; ORACLE QueryPaymentRequest - query not found any data - SWISH PaymentRequestId:{0}", paymentRequestId));
                }

                // close database connection
                ora.Close();

                // construct return data
                rs = new OracleReturnStatusKontrollera(dataRetrieve);
            }
            catch (Oracle.ManagedDataAccess.Client.OracleException exOracle)
            {
                // rs is still the parameterless instance here, because the replacement happens
                // only after the query succeeds.
                rs.SetOracleException(exOracle);
            }
            catch (ResponseException exSwish)
            {
                rs.SetResponseException(exSwish);
            }
            catch (Exception ex)
            {
                rs.SetException(ex);
            }
            finally
            {
                if (ora != null)
                {
                    ora.Close();
                }
            }

            // The replacement object built from the row is assumed to start as a non-failure, so
            // only the catch paths set this flag.
            if (rs.IsFailure)
            {
                // Only the id is logged, since it is the only input.
                string logging = string.Format("paymentRequestId={0}", paymentRequestId);
                LibLog.Log("FAILURE:DBKontrollera", logging, rs.Message);
            }

            // return result
            return rs;
        }

        // update payment request
        public OracleReturnStatus DBUppdatera(string id, string paymentReference, string status, string dateCreated, string datePaid, string errorCode, string errorMessage, string additionalInformation)
        {
            // Returned unchanged when exactly one row was updated.
            OracleReturnStatus rs = new OracleReturnStatus();
            LibOracle ora = null;
            int affected = 0;
            try
            {

                // open database connection
                ora = new LibOracle();
                // The connection opens before the null handling below, so a failed Open skips that
                // conversion.
                ora.Open();

                // handle arguments that are null converted to string.Empty
                if (id == null) id = string.Empty;
                // Null arguments become empty strings, so DbValue binds them as empty text instead
                // of DBNull.Value.
                if (paymentReference == null) paymentReference = string.Empty;
                if (status == null) status = string.Empty;
                if (dateCreated == null) dateCreated = string.Empty;
                if (datePaid == null) datePaid = string.Empty;
                if (errorCode == null) errorCode = string.Empty;
                if (errorMessage == null) errorMessage = string.Empty;
                if (additionalInformation == null) additionalInformation = string.Empty;

                // update payment request in database
                affected = ora.UpdatePaymentRequest(id, paymentReference, status, dateCreated, datePaid, errorCode, errorMessage, additionalInformation);
                // A count other than 1 means no row, or more than one row, had this
                // PaymentRequestId; both are reported as failures.
                if (affected != 1)
                {
                    // id carries the PaymentRequestId, which is what UpdatePaymentRequest matches
                    // on.
                    throw new ResponseException(string.Format("DBUppdatera; ORACLE UpdatePaymentRequest - statement not updated - SWISH PaymentRequestId:{0}", id));
                }

                // close database connection
                ora.Close();

            }
            catch (Oracle.ManagedDataAccess.Client.OracleException exOracle)
            {
                rs.SetOracleException(exOracle);
            }
            catch (ResponseException exSwish)
            {
                rs.SetResponseException(exSwish);
            }
            catch (Exception ex)
            {
                rs.SetException(ex);
            }
            finally
            {
                if (ora != null)
                {
                    ora.Close();
                }
            }

            if (rs.IsFailure)
            {
                // Only the id is logged here, whereas DBSwishCallback logs every field for the
                // same update.
                string logging = string.Format("paymentRequestId={0}", id);
                LibLog.Log("FAILURE:DBUppdatera", logging, rs.Message);
            }

            // return result
            return rs;
        }

        // list payment requests for phone and regnr
        public OracleReturnStatusKund DBListaKund(string queryMobilNr, string queryRegNr)
        {
            // Returned with KundData set from the query on success.
            OracleReturnStatusKund rs = new OracleReturnStatusKund();
            LibOracle ora = null;
            try
            {
                // open database connection
                ora = new LibOracle();
                // The query builds its result list only while this connection is open.
                ora.Open();

                // list all 
                rs.KundData = ora.QueryListaKund(queryMobilNr, queryRegNr);

                // close database connection
                ora.Close();

            }
            catch (Oracle.ManagedDataAccess.Client.OracleException exOracle)
            {
                // Database errors from the list query land here.
                rs.SetOracleException(exOracle);
            }
            catch (Exception ex)
            {
                // GetPayerAlias, called inside QueryListaKund, throws ResponseException for a
                // phone number under 7 or over 14 characters. With no ResponseException handler in
                // this method it lands here and is recorded the same way.
                rs.SetException(ex);
            }
            finally
            {
                if (ora != null)
                {
                    ora.Close();
                }
            }

            // Logs both search values so a failed lookup can be repeated.
            if (rs.IsFailure)
            {
                string logging = string.Format("queryMobilNr={0};queryRegNr={1}", queryMobilNr, queryRegNr);
                LibLog.Log("FAILURE:DBListaKund", logging, rs.Message);
            }

            // return result
            return rs;
        }

        // list payment requests for phone or regnr
        public OracleReturnStatusKund DBListaKundVal(bool queryMobilNr, string queryValue)
        {
            // Returned with KundData set from the query on success.
            OracleReturnStatusKund rs = new OracleReturnStatusKund();
            LibOracle ora = null;
            try
            {

                // open database connection
                ora = new LibOracle();
                // The same open, query and close pattern as DBListaKund, with one search value
                // instead of two.
                ora.Open();

                // list all 
                rs.KundData = ora.QueryListaKundVal(queryMobilNr, queryValue);

                // close database connection
                ora.Close();

            }
            catch (Oracle.ManagedDataAccess.Client.OracleException exOracle)
            {
                rs.SetOracleException(exOracle);
            }
            catch (Exception ex)
            {
                // Also receives the ResponseException from GetPayerAlias when queryMobilNr is true
                // and the number has a bad length.
                rs.SetException(ex);
            }
            finally
            {
                if (ora != null)
                {
                    ora.Close();
                }
            }

            if (rs.IsFailure)
            {
                // The bool is logged as True or False, showing which column the value was matched
                // against.
                string logging = string.Format("queryMobilNr={0};queryValue={1}", queryMobilNr, queryValue);
                LibLog.Log("FAILURE:DBListaKundVal", logging, rs.Message);
            }

            // return result
            return rs;
        }

        // SWISH callback
        public OracleReturnStatus DBSwishCallback(string id, string paymentReference, string status, string dateCreated, string datePaid, string errorCode, string errorMessage, string additionalInformation)
        {
            // Returned unchanged when exactly one row was updated.
            OracleReturnStatus rs = new OracleReturnStatus();
            LibOracle ora = null;
            int affected = 0;

            // Unlike DBUppdatera, nulls are replaced before the connection opens, so the failure
            // log below shows empty values for null fields even when Open fails.
            try
            {
                // handle arguments that are null converted to string.Empty
                if (id == null) id = string.Empty;
                if (paymentReference == null) paymentReference = string.Empty;
                if (status == null) status = string.Empty;
                if (dateCreated == null) dateCreated = string.Empty;
                if (datePaid == null) datePaid = string.Empty;
                if (errorCode == null) errorCode = string.Empty;
                if (errorMessage == null) errorMessage = string.Empty;
                if (additionalInformation == null) additionalInformation = string.Empty;

                // open database connection
                ora = new LibOracle();
                // Opened only after the arguments are prepared.
                ora.Open();

                // update payment request in database
                affected = ora.UpdatePaymentRequest(id, paymentReference, status, dateCreated, datePaid, errorCode, errorMessage, additionalInformation);
                // Same rule as DBUppdatera: exactly one updated row is success; zero or several
                // rows is a failure.
                if (affected != 1)
                {
                    // Names this method so its failures can be told apart from DBUppdatera in the
                    // log.
                    throw new ResponseException(string.Format("DBSwishCallback; ORACLE UpdatePaymentRequest - statement not updated - SWISH PaymentRequestId:{0}", id));
                }

                // close database connection
                ora.Close();

            }
            catch (Oracle.ManagedDataAccess.Client.OracleException exOracle)
            {
                rs.SetOracleException(exOracle);
            }
            catch (ResponseException exSwish)
            {
                rs.SetResponseException(exSwish);
            }
            catch (Exception ex)
            {
                rs.SetException(ex);
            }
            finally
            {
                if (ora != null)
                {
                    ora.Close();
                }
            }

            if (rs.IsFailure)
            {
                // All eight fields are logged, giving a record of the data that could not be
                // stored.
                string logging = string.Format("id={0};paymentReference={1};status={2};dateCreated={3};datePaid={4};errorCode={5};errorMessage={6};additionalInformation={7}",
                    id, paymentReference, status, dateCreated, datePaid, errorCode, errorMessage, additionalInformation);
                LibLog.Log("FAILURE:DBSwishCallback", logging, rs.Message);
            }

            // return result
            return rs;
        }

    }
}
