/*
 * Holds one row of the SWISH table for listing, every column as text, filled by the two list
 * queries in LibOracle.
 */
namespace WellaTor
{
    public class OracleDataKund
    {
        /// <summary>
        /// Each property defaults to an empty string, which is what remains when the column is
        /// NULL.
        /// </summary>
        public string RegNr { get; set; } = string.Empty;
        public string StartDatum { get; set; } = string.Empty;
        public string StartTid { get; set; } = string.Empty;
        public string SlutDatum { get; set; } = string.Empty;
        public string SlutTid { get; set; } = string.Empty;
        public string TaxaTyp { get; set; } = string.Empty;
        public string PayerAlias { get; set; } = string.Empty;
        /// <summary>
        /// Holds PrisParkering already formatted with sv-SE culture, not a number.
        /// </summary>
        public string Amount { get; set; } = string.Empty;
        public string PaymentStatus { get; set; } = string.Empty;
        public string DateCreated { get; set; } = string.Empty;
        public string DatePaid { get; set; } = string.Empty;
        public string ErrorCode { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;
        public string AdditionalInformation { get; set; } = string.Empty;
    }
}
