/*
 * Exposes SOAP web methods that pass their string, double and bool arguments unchanged to an
 * AppMethods helper and return its status object. The service holds no logic of its own, so
 * validation, database access and error reporting all sit behind AppMethods. The constructor
 * creates one helper per service instance, and every web method on that instance shares it.
 */
using System;
using System.Web;
using System.Web.Services;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

namespace WellaTor
{
    /// <summary>
    /// The Namespace value becomes the XML namespace of the SOAP messages and WSDL, so changing it
    /// breaks clients bound to it.
    /// </summary>
    [WebService(Namespace = "http://www.lanmelia.se", Name = "WebServiceOracle", Description = "SELRAVEX Swish Oracle WebService")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class WebServiceOracle : WebService
    {
        private AppMethods _methods;

        /// <summary>
        /// Creates the helper up front so no web method has to check for a null field.
        /// </summary>
        public WebServiceOracle()
        {
            _methods = new AppMethods();
        }

        #region WEB Service methods
        [WebMethod]
        public OracleReturnStatusPris DBBeraknaPris(
String startDatum,
String startTid,
String slutDatum,
String slutTid,
String taxaTyp)
        {
            return _methods.DBBeraknaPris(startDatum, startTid, slutDatum, slutTid, taxaTyp);
        }

        /// <summary>
        /// The argument order must match AppMethods.DBRegistrera exactly, because every parameter
        /// except the price is a string and a swap would still compile.
        /// </summary>
        [WebMethod]
        public OracleReturnStatus DBRegistrera(
            String regNr,
            String startDatum,
            String startTid,
            String slutDatum,
            String slutTid,
            String taxaTyp,
            double prisParkering,
            String paymentRequestId,
            String payeePaymentReference,
            String payerAlias,
            String paymentMessage)
        {
            return _methods.DBRegistrera(regNr, startDatum, startTid, slutDatum, slutTid, taxaTyp, prisParkering, paymentRequestId,
                payeePaymentReference, payerAlias, paymentMessage);
        }

        [WebMethod]
        public OracleReturnStatusKontrollera DBKontrollera(String paymentRequestId)
        {
            return _methods.DBKontrollera(paymentRequestId);
        }

        [WebMethod]
        public OracleReturnStatus DBUppdatera(String id, String paymentReference, String status, String dateCreated, String datePaid,
                String errorCode, String errorMessage, String additionalInformation)
        {
            return _methods.DBUppdatera(id, paymentReference, status, dateCreated, datePaid, errorCode,
                errorMessage, additionalInformation);
        }

        [WebMethod]
        public OracleReturnStatusKund DBListaKund(String queryMobilNr, String queryRegNr)
        {
            return _methods.DBListaKund(queryMobilNr, queryRegNr);
        }

        /// <summary>
        /// The flag is forwarded as is, and this method does not itself interpret queryValue.
        /// </summary>
        [WebMethod]
        public OracleReturnStatusKund DBListaKundVal(bool queryMobilNr, String queryValue)
        {
            return _methods.DBListaKundVal(queryMobilNr, queryValue);
        }

        /// <summary>
        /// Takes the same eight arguments as DBUppdatera but forwards them to a different
        /// AppMethods method.
        /// </summary>
        [WebMethod]
        public OracleReturnStatus DBSwishCallback(String id, String paymentReference, String status, String dateCreated, String datePaid,
            String errorCode, String errorMessage, String additionalInformation)
        {
            return _methods.DBSwishCallback(id, paymentReference, status, dateCreated, datePaid, errorCode,
    errorMessage, additionalInformation);
        }
        #endregion
    }
}
