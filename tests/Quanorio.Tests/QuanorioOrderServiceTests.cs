/*
 * Checks the answers the provider gives without any Quanorio service running: operations that are
 * not implemented, orders that are empty or incomplete, unknown method ids, the FIXED card check
 * for ADDFUNDS, phone number formatting and a processing failure. Each test builds its request
 * through OrderHost and compares StatusMessage and DetailedMessage on the returned ServiceStatus.
 * The processing failure test shows that a CREATEACCOUNT without a participant fails before any
 * connection is tried, because with nothing listening it answers PROCESS_FAILURE rather than a
 * subsystem error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using Obvifen.MMS.Entities.Common;
using Obvifen.MMS.WS.Order;
using Xunit;

namespace Quanorio.Tests
{
    /// <summary>
    /// The provider's answers that come before any call to Quanorio.
    /// </summary>
    public class QuanorioOrderServiceTests
    {
        [Fact]
        public void OperationsOtherThanSubmitOrdersAnswerNotImplemented()
        {
            // Each operation is a delegate that takes the service and the data and returns its
            // status, so one loop covers all seven operations.
            var operations = new List<Func<IOrderImpl, ImplementationDataObject, ServiceStatus>>
            {
                (s, d) => s.GetOrderStatus(d).status,
                (s, d) => s.GetOrderStatusExtended(d).status,
                (s, d) => s.UpdateOrders(d).status,
                (s, d) => s.UpdatePendingFraudOrder(d).status,
                (s, d) => s.CancelOrders(d).status,
                (s, d) => s.NotifyOrderFulfillment(d).status,
                (s, d) => s.GetOrderLinePricing(d).status,
            };
            foreach (var operation in operations)
            {
                // A fresh service for each operation, so a call cannot affect the ones after it.
                using (IOrderImpl service = new QuanorioOrderService())
                {
                    // The answer is NOT_IMPLEMENTED even with a valid method id and a null
                    // payload.
                    Assert.Equal("NOT_IMPLEMENTED", operation(service, OrderHost.Data("CREATEACCOUNT", null)).StatusMessage);
                }
            }
        }

        [Theory]
        [InlineData("CREATEACCOUNT")]
        [InlineData("ADDFUNDS")]
        public void SubmitOrdersWithoutAnOrderItemIsRefused(string methodId)
        {
            // A null payload is refused as INVALID_REQUEST, before the order is examined at all.
            Assert.Equal("INVALID_REQUEST", OrderHost.SubmitOrders(methodId, null).status.StatusMessage);
            // Options with no entries are refused as ORDER_REQUIRED.
            Assert.Equal("ORDER_REQUIRED", OrderHost.SubmitOrders(methodId, new SubmitOrdersSearchOptions()).status.StatusMessage);
            SubmitOrdersSearchOptions order = OrderHost.Order();
            // An entry whose only item has no customizations also counts as having no order.
            order.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.Clear();
            Assert.Equal("ORDER_REQUIRED", OrderHost.SubmitOrders(methodId, order).status.StatusMessage);
        }

        [Theory]
        [InlineData("PARTNERUSERID")]
        [InlineData("PROGRAMID")]
        [InlineData("PROMOID")]
        [InlineData("CARDTYPE")]
        public void SubmitOrdersNamesTheFirstMissingCustomization(string field)
        {
            string[] required = { "PARTNERUSERID", "PROGRAMID", "PROMOID", "CARDTYPE" };
            // SkipWhile keeps the field and every name after it. For example, PROGRAMID gives
            // PROGRAMID, PROMOID and CARDTYPE, while PARTNERUSERID stays present. Single then
            // shows that only the first missing name is reported.
            string[] missing = required.SkipWhile(r => r != field).ToArray();
            foreach (string methodId in new[] { "CREATEACCOUNT", "ADDFUNDS" })
            {
                ServiceStatus status = OrderHost.SubmitOrders(methodId, OrderHost.Order(missing)).status;
                Assert.Equal("MISSING_REQUIRED_FIELD", status.StatusMessage);
                Assert.Equal(field + " is missing.", status.DetailedMessage.Single());
            }
        }

        [Fact]
        public void AddFundsRefusesAFixedCardType()
        {
            SubmitOrdersSearchOptions order = OrderHost.Order();
            // Only the card type changes, so every required field is still present when the card
            // type check runs.
            order.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.Single(c => c.parameterName == "CARDTYPE").parameterValue = "FIXED";

            ServiceStatus status = OrderHost.SubmitOrders("ADDFUNDS", order).status;

            Assert.Equal("INVALID_REQUEST", status.StatusMessage);
            // Last is used because the card type message is expected at the end of
            // DetailedMessage, which may hold other entries before it.
            Assert.Equal("Cannot add funds to a FIXED card type.", status.DetailedMessage.Last());
        }

        [Fact]
        public void SubmitOrdersWithAnUnknownMethodIdReportsMethodIdMissing()
        {
            // An unrecognised method id is reported as a missing MethodId, not as an invalid
            // request.
            ServiceStatus status = OrderHost.SubmitOrders("WITHDRAW", OrderHost.Order()).status;

            Assert.Equal("MISSING_REQUIRED_FIELD", status.StatusMessage);
            Assert.Equal("MethodId is missing.", status.DetailedMessage.Single());
        }

        [Fact]
        public void CreateAccountFormatsAPhoneNumberWithACountryCodeAsOneNumber()
        {
            // The method is private, so reflection is used. If it is renamed or stops being
            // static, GetMethod returns null and Invoke throws.
            MethodInfo formatPhoneNumber = typeof(QuanorioOrderService).GetMethod("FormatPhoneNumber", BindingFlags.NonPublic | BindingFlags.Static);

            // The country code is joined to the area code and the remaining groups are
            // dash-separated: "+1 (217) 555-0142" becomes "1217-555-0142".
            Assert.Equal("1217-555-0142", formatPhoneNumber.Invoke(null, new object[] { "+1 (217) 555-0142" }));
        }

        [Fact]
        public void CreateAccountWithoutParticipantAnswersProcessFailure()
        {
            SubmitOrdersSearchOptions order = OrderHost.Order();
            order.orderEntryRequests[0].participantIdentification = null;

            // The lower-case method id is still recognised, since the answer is a processing
            // failure rather than a missing MethodId.
            ServiceStatus status = OrderHost.SubmitOrders("createAccount", order).status;

            Assert.Equal("PROCESS_FAILURE", status.StatusMessage);
            // Error 5000 is the failure reported for an order with no participant.
            Assert.Equal("Quanorio processing failed with error 5000: ProcessingError.", status.DetailedMessage.Single());
        }
    }
}
