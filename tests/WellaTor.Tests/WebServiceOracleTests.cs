/*
 * Exercises WebServiceOracle against its database. Most tests store a request through Store, which
 * calls DBRegistrera and stops the test at once if that fails, then read the request back through
 * DBKontrollera, DBListaKund or DBListaKundVal and compare fields. The update tests call
 * DBUppdatera or DBSwishCallback between storing and reading back. The remaining tests check the
 * price calculation, phone number handling and the text of failure messages.
 */
using System;
using System.Linq;
using Xunit;

namespace WellaTor.Tests
{
    // Each test stores rows of its own, with new ids, plates and phone numbers, in the setup's database.
    public class WebServiceOracleTests
    {
        private readonly WebServiceOracle _service = new WebServiceOracle();

        private static string NewId() => Guid.NewGuid().ToString("N");

        // a phone number "07" and eight digits, whose payer alias is "467" and the same digits
        private static string NewPhone() => "07" + new Random(Guid.NewGuid().GetHashCode()).Next(10000000, 100000000);

        /// <summary>
        /// Drops the leading 0 and puts 46 in front: 0712345678 gives 46712345678.
        /// </summary>
        private static string Alias(string phone) => "46" + phone.Substring(1);

        /// <summary>
        /// Every stored request has the same times (2026-12-13 08:00 to 10:30), tariff A and amount
        /// 12.5, so only the plate, alias and new id differ between rows.
        /// </summary>
        private string Store(string regNr, string payerAlias)
        {
            string id = NewId();
            OracleReturnStatus rs = _service.DBRegistrera(regNr, "2026-12-13", "08:00", "2026-12-13", "10:30", "A", 12.5, id, "REF", payerAlias, "msg");
            Assert.False(rs.IsFailure, rs.Message);
            return id;
        }

        [Fact]
        public void DBBeraknaPris_GivesTheHourlyRateTimesTheHours()
        {
            OracleReturnStatusPris rs = _service.DBBeraknaPris("2026-12-13", "08:00", "2026-12-13", "10:30", "A");
            Assert.False(rs.IsFailure, rs.Message);
            // 08:00 to 10:30 is 2.5 hours, so the expected 50 matches an hourly rate of 20 for
            // tariff A in the database.
            Assert.Equal(50, rs.PrisParkering);
        }

        [Fact]
        public void DBBeraknaPris_TariffWithNoRate_IsAFailureWithNaN()
        {
            // Tariff NONE is expected to have no rate, so the call should fail, name the tariff
            // and give NaN as the price.
            OracleReturnStatusPris rs = _service.DBBeraknaPris("2026-12-13", "08:00", "2026-12-13", "10:30", "NONE");
            Assert.True(rs.IsFailure);
            Assert.Contains("NONE", rs.Message);
            Assert.True(double.IsNaN(rs.PrisParkering));
        }

        [Fact]
        public void DBRegistrera_StoresTheRequest()
        {
            // The first eight characters of a new id give a plate no other run uses, so the lookup
            // by plate finds exactly one row.
            string regNr = NewId().Substring(0, 8);
            string alias = Alias(NewPhone());
            Store(regNr, alias);
            OracleDataKund row = Assert.Single(_service.DBListaKundVal(false, regNr).KundData);
            // The amount is stored as the double 12.5 and is expected back as the string "12,5",
            // with a comma.
            Assert.Equal(new[] { regNr, "2026-12-13", "08:00", "A", "12,5", alias },
                new[] { row.RegNr, row.StartDatum, row.StartTid, row.TaxaTyp, row.Amount, row.PayerAlias });
        }

        [Fact]
        public void DBKontrollera_ReadsTheRequestBack()
        {
            string id = Store("KON1", Alias(NewPhone()));
            OracleReturnStatusKontrollera rs = _service.DBKontrollera(id);
            Assert.False(rs.IsFailure, rs.Message);
            Assert.Equal(id, rs.RetrieveData.id);
            // A request that has not been updated yet is expected to have an empty status, not
            // null.
            Assert.Equal(string.Empty, rs.RetrieveData.status);
        }

        [Fact]
        public void DBUppdatera_FillsInThePaymentFields()
        {
            string id = Store("UPP1", Alias(NewPhone()));
            // The null error code and error message are expected back as empty strings.
            Assert.False(_service.DBUppdatera(id, "PREF", "PAID", "2026-12-13T08:01", "2026-12-13T08:02", null, null, "info").IsFailure);
            OracleDataRetrieve data = _service.DBKontrollera(id).RetrieveData;
            Assert.Equal(new[] { "PREF", "PAID", "2026-12-13T08:01", "2026-12-13T08:02", "", "", "info" },
                new[] { data.paymentReference, data.status, data.dateCreated, data.datePaid, data.errorCode, data.errorMessage, data.additionalInformation });
        }

        [Fact]
        public void DBSwishCallback_FillsInThePaymentFields()
        {
            string id = Store("CB1", Alias(NewPhone()));
            // Only the status and the two error fields are checked after the callback.
            Assert.False(_service.DBSwishCallback(id, null, "DECLINED", "2026-12-13T08:01", null, "RF07", "Declined", null).IsFailure);
            OracleDataRetrieve data = _service.DBKontrollera(id).RetrieveData;
            Assert.Equal(new[] { "DECLINED", "RF07", "Declined" }, new[] { data.status, data.errorCode, data.errorMessage });
        }

        [Fact]
        public void DBListaKund_ListsByPhoneAndPlate()
        {
            string phone = NewPhone();
            Store("LK1", Alias(phone));
            Store("LK2", Alias(phone));
            // Both plates share one phone number, so the plate is what narrows the list down to
            // the LK2 row.
            OracleReturnStatusKund rs = _service.DBListaKund(phone, "LK2");
            Assert.False(rs.IsFailure, rs.Message);
            Assert.Equal("LK2", Assert.Single(rs.KundData).RegNr);
        }

        [Fact]
        public void DBListaKundVal_ListsByPhoneOrByPlate()
        {
            string phone = NewPhone();
            string regNr = NewId().Substring(0, 8);
            Store(regNr, Alias(phone));
            Store("LKV2", Alias(phone));
            // Both sides are sorted, so the order of the returned rows does not matter. A true
            // flag looks rows up by phone, and false looks them up by plate.
            Assert.Equal(new[] { "LKV2", regNr }.OrderBy(r => r), _service.DBListaKundVal(true, phone).KundData.Select(k => k.RegNr).OrderBy(r => r));
            Assert.Equal(regNr, Assert.Single(_service.DBListaKundVal(false, regNr).KundData).RegNr);
        }

        [Fact]
        public void PayerAlias_TakesCountryCodeOrOneLeadingZero_AndRejectsBadLengths()
        {
            string phone = NewPhone();
            Store("PA1", Alias(phone));
            // The alias with its country code and the phone without its leading 0 both find the
            // row. With one extra leading 0, the lookup gives an empty list rather than a failure.
            Assert.Single(_service.DBListaKundVal(true, Alias(phone)).KundData);
            Assert.Single(_service.DBListaKundVal(true, phone.Substring(1)).KundData);
            Assert.Empty(_service.DBListaKundVal(true, "0" + phone).KundData);
            // Six and fifteen characters are both lengths that are rejected, and the failure
            // message must quote the number given.
            foreach (string bad in new[] { "070123", "070123456789012" })
            {
                OracleReturnStatusKund rs = _service.DBListaKund(bad, "PA1");
                Assert.True(rs.IsFailure);
                Assert.Contains("mobilNr=" + bad + " is invalid", rs.Message);
            }
        }

        [Fact]
        public void UnknownPaymentRequestId_IsAFailureThatNamesTheId()
        {
            // This id is never stored, so each of the three calls should fail with a message that
            // names it.
            string id = NewId();
            Assert.Contains("PaymentRequestId:" + id, _service.DBKontrollera(id).Message);
            Assert.Contains("PaymentRequestId:" + id, _service.DBUppdatera(id, "P", "PAID", null, null, null, null, null).Message);
            Assert.Contains("PaymentRequestId:" + id, _service.DBSwishCallback(id, "P", "PAID", null, null, null, null, null).Message);
        }

        [Fact]
        public void Failure_JoinsTheInnerExceptionText()
        {
            // SetException joins the outer and inner exception messages with a single space.
            OracleReturnStatus rs = new OracleReturnStatus();
            rs.SetException(new Exception("outer", new Exception("inner")));
            Assert.True(rs.IsFailure);
            Assert.Equal("outer inner", rs.Message);
        }
    }
}
