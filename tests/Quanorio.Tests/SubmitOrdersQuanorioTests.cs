/*
 * Runs SubmitOrders against a Quanorio service that each test starts in process with
 * QuanorioService.Program.Start and stops by disposing it. The tests cover opening an account and
 * replaying it, adding funds, mapping Quanorio's error sub-codes onto host statuses, the answer
 * when nothing is listening, and how the logged XML is masked. Orders come from OrderHost, so each
 * one carries a new partner user id and transaction id unless a test sends the same order object
 * twice. Logged reads the Trace output that the provider writes around each Quanorio call.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Obvifen.MMS.Entities.Common;
using Obvifen.MMS.WS.Order;
using Xunit;

namespace Quanorio.Tests
{
    /// <summary>
    /// SubmitOrders against the Quanorio stand-in, which each test opens at the address that
    /// App.config gives the provider's client.
    /// </summary>
    public class SubmitOrdersQuanorioTests
    {
        [Fact]
        public void CreateAccountOpensAnAccountAndAReplayAnswersFailoverSuccess()
        {
            // The service listens only inside this using block, so both calls must run here.
            using (QuanorioService.Program.Start())
            {
                SubmitOrdersSearchOptions order = OrderHost.Order();
                // Index 0 is PARTNERUSERID, because Order lists it first and drops nothing here.
                string partnerUserId = order.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations[0].parameterValue;

                SubmitOrdersSearchResult created = OrderHost.SubmitOrders("CREATEACCOUNT", order);
                // The same order object means the same partner user and transaction id. Quanorio
                // treats the second call as a replay, which the provider answers as
                // FAILOVER_SUCCESS with the original account number.
                SubmitOrdersSearchResult replayed = OrderHost.SubmitOrders("CREATEACCOUNT", order);

                Assert.Equal("SUCCESS", created.status.StatusMessage);
                Assert.Equal("False", OrderHost.Customization(created, "ExistingTransaction"));
                Assert.Equal(partnerUserId, OrderHost.Customization(created, "PartnerUserId"));
                Assert.NotEmpty(OrderHost.Customization(created, "AccountNumber"));
                Assert.Equal("FAILOVER_SUCCESS", replayed.status.StatusMessage);
                Assert.Equal("True", OrderHost.Customization(replayed, "ExistingTransaction"));
                Assert.Equal(OrderHost.Customization(created, "AccountNumber"), OrderHost.Customization(replayed, "AccountNumber"));
            }
        }

        [Fact]
        public void AddFundsCreditsThePartnerUsersAccount()
        {
            using (QuanorioService.Program.Start())
            {
                SubmitOrdersSearchOptions order = OrderHost.Order();
                // The account must exist before funds can be added to it.
                Assert.Equal("SUCCESS", OrderHost.SubmitOrders("CREATEACCOUNT", order).status.StatusMessage);

                // The same order, and so the same transaction id, is sent again, yet the answer
                // expects ExistingTransaction False. A CREATEACCOUNT and an ADDFUNDS sharing an id
                // are therefore not treated as replays of each other.
                SubmitOrdersSearchResult result = OrderHost.SubmitOrders("ADDFUNDS", order);

                Assert.Equal("SUCCESS", result.status.StatusMessage);
                Assert.Equal("False", OrderHost.Customization(result, "ExistingTransaction"));
            }
        }

        [Fact]
        public void QuanorioErrorsAreMappedBySubCode()
        {
            using (QuanorioService.Program.Start())
            {
                // ObvifenTransactionId is not among the fields the provider requires, so the order
                // reaches Quanorio, which rejects it. The answer carries two details: the
                // provider's mapped field message and Quanorio's own text.
                ServiceStatus missing = OrderHost.SubmitOrders("CREATEACCOUNT", OrderHost.Order("ObvifenTransactionId")).status;
                // A new partner user that never had CREATEACCOUNT, so Quanorio rejects the user
                // id.
                ServiceStatus unknownUser = OrderHost.SubmitOrders("ADDFUNDS", OrderHost.Order()).status;

                Assert.Equal("MISSING_REQUIRED_FIELD", missing.StatusMessage);
                Assert.Equal(new[] { "transaction_id is missing.", "Request rejected: missing transaction id." }, missing.DetailedMessage);
                Assert.Equal("INVALID_REQUEST", unknownUser.StatusMessage);
                Assert.Equal(new[] { "Request rejected: invalid partner user id." }, unknownUser.DetailedMessage);
            }
        }

        [Fact]
        public void NoQuanorioListeningAnswersSubsystemException()
        {
            // No service is started here, so the call to Quanorio fails to connect, and that is
            // the status expected.
            Assert.Equal("SUBSYTEM_EXCEPTION", OrderHost.SubmitOrders("CREATEACCOUNT", OrderHost.Order()).status.StatusMessage);
        }

        [Fact]
        public void LoggedRequestAndAnswerAreMaskedXml()
        {
            StringWriter log = new StringWriter();
            TraceListener listener = new TextWriterTraceListener(log);
            // Trace.Listeners is process-wide. The finally block removes the listener even when an
            // assertion fails, so later tests do not write into this log.
            Trace.Listeners.Add(listener);
            try
            {
                using (QuanorioService.Program.Start())
                {
                    Assert.Equal("SUCCESS", OrderHost.SubmitOrders("CREATEACCOUNT", OrderHost.Order()).status.StatusMessage);
                }
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            XElement request = Logged(log.ToString(), "Sending SubmitOrdersRequest to Quanorio", "CreateAccountRequest");
            XElement registration = request.Element("registation");
            // Personal fields are logged as empty elements, even though the order fills them.
            Assert.All(new[] { "firstName", "lastName", "homeEmail", "address1", "homePhone", "mobilePhone" }, name => Assert.Equal(string.Empty, registration.Element(name).Value));
            Assert.Equal("PRG-100", request.Element("program_id").Value);
            // The logged id is digits followed by "-05"; for example, "88001-05" for the
            // customization "88001-5-2".
            Assert.Matches(@"^\d+-05$", request.Element("transaction_id").Value);
            // The ZIP+4 "62704-1234" is sent as its first five digits.
            Assert.Equal("62704", registration.Element("postal").Value);
            // A FaceValue of "25.50" is sent as 2550, the amount in hundredths.
            Assert.Equal("2550", request.Element("load").Element("amount").Value);

            XElement answer = Logged(log.ToString(), "Received SubmitOrdersResponse from Quanorio", "CreateAccountResponse");
            // The account number is blanked in the log, although the real answer carries one, as
            // the first test asserts.
            Assert.Equal(string.Empty, answer.Element("accountNumber").Value);
        }

        /// <summary>
        /// The data of the log entry with this message, which must be an XML element of this name.
        /// </summary>
        private static XElement Logged(string log, string message, string element)
        {
            // Matches the message, a space, a parenthesised note, a line break, and then the named
            // XML element up to its first closing tag. Singleline lets the element span several
            // lines.
            Match entry = Regex.Match(log, Regex.Escape(message) + @" \(.*\)\r?\n(<" + element + ">.*?</" + element + ">)", RegexOptions.Singleline);
            // On failure, the whole captured log is shown as the assertion message.
            Assert.True(entry.Success, log);
            return XElement.Parse(entry.Groups[1].Value);
        }
    }
}
