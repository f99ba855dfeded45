/*
 * Carries one payment request's status columns as read by QueryPaymentRequest; NULL columns stay
 * empty.
 */
namespace WellaTor
{
    public class OracleDataRetrieve
    {
        /// <summary>
        /// Holds PaymentRequestId, not the sequence-based id column.
        /// </summary>
        public string id { get; set; } = string.Empty;
        public string paymentReference { get; set; } = string.Empty;
        public string status { get; set; } = string.Empty;
        public string dateCreated { get; set; } = string.Empty;
        public string datePaid { get; set; } = string.Empty;
        public string errorCode { get; set; } = string.Empty;
        public string errorMessage { get; set; } = string.Empty;
        public string additionalInformation { get; set; } = string.Empty;
    }
}
