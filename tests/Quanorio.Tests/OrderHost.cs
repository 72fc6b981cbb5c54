/*
 * Builds the host-side inputs that the tests send to the order provider and reads values back from
 * its answers. Data wraps a method id and a payload the way the host does, SubmitOrders runs one
 * call through a new QuanorioOrderService, Order builds a complete order from which named
 * customizations can be dropped, and Customization reads one value from the first order line of an
 * answer. The static counter lastOrder is shared by every test in the process and is advanced
 * atomically, so tests running in parallel still get distinct transaction ids.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using DTOLib;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using Obvifen.MMS.Entities.Core;
using Obvifen.MMS.Entities.Order;
using Obvifen.MMS.Entities.Participant;
using Obvifen.MMS.Entities.Performance;
using Obvifen.MMS.WS.Order;

namespace Quanorio.Tests
{
    /// <summary>
    /// Calls the provider as the MMS host does, and builds the orders that the tests send.
    /// </summary>
    internal static class OrderHost
    {
        /// <summary>
        /// Seed for ObvifenTransactionId. Interlocked.Increment returns the new value, so the first
        /// order built carries "88001-5-2", the next "88002-5-2", and so on.
        /// </summary>
        private static int lastOrder = 88000;

        public static ImplementationDataObject Data(string methodId, object methodData)
        {
            ImplementationDataObject data = new ImplementationDataObject { MethodData = methodData, appData = new ApplicationData() };
            // The method id goes in the application attributes under "MethodId", not in the
            // payload; the payload travels separately as MethodData.
            data.appData.Attributes["MethodId"] = methodId;
            // Fresh Guids on each call, so no two requests share an event or transaction id.
            data.iEvent = new MMSEvent { EventID = Guid.NewGuid(), TransactionID = Guid.NewGuid(), ClientName = "Quanorio.Tests", StartDateTime = DateTime.Now };
            return data;
        }

        public static SubmitOrdersSearchResult SubmitOrders(string methodId, SubmitOrdersSearchOptions order)
        {
            // Each call gets its own service instance, and the using block disposes it even when
            // SubmitOrders throws.
            using (IOrderImpl service = new QuanorioOrderService())
            {
                return service.SubmitOrders(Data(methodId, order));
            }
        }

        /// <summary>
        /// An order of one entry and one item for a new partner user, with every customization
        /// that the provider reads, less those named in without.
        /// </summary>
        public static SubmitOrdersSearchOptions Order(params string[] without)
        {
            NameValueParameterCollection customizations = new NameValueParameterCollection();
            // Name and value pairs, in the order the provider checks the required fields. The
            // counter is incremented here even when ObvifenTransactionId is later dropped, because
            // the array is built before filtering.
            string[][] values =
            {
                new[] { "PARTNERUSERID", "PU-" + Guid.NewGuid().ToString("N") }, new[] { "PROGRAMID", "PRG-100" },
                new[] { "PROMOID", "PROMO-7" }, new[] { "CARDTYPE", "RELOADABLE" }, new[] { "ACCESSLVL", "STANDARD" },
                new[] { "FaceValue", "25.50" }, new[] { "ObvifenTransactionId", Interlocked.Increment(ref lastOrder) + "-5-2" },
            };
            // Contains compares names case-sensitively, and a name in without that matches no pair
            // changes nothing. For example, Order("PROMOID") yields six customizations.
            foreach (string[] value in values.Where(v => !without.Contains(v[0])))
            {
                customizations.Add(new NameValueParameter { parameterName = value[0], parameterValue = value[1] });
            }

            // The postal code is in ZIP+4 form and the phone number uses dots. The logging test
            // expects the postal code to be sent as its first five digits.
            ParticipantDemographics participant = new ParticipantDemographics
            {
                contactName = new ContactName { firstName = "Ada", lastName = "Lovell" },
                emailAddress = "ada.lovell@example.com",
                addresses = new Collection<Address> { new Address { addressLine1 = "12 Harbour Lane", city = "Springfield", stateProvince = "IL", postalCode = "62704-1234", countryCode = "US" } },
                contactNumbers = new Collection<ContactNumber> { new ContactNumber { phoneType = PhoneType.MOBILE, phoneNumber = "(217) 555.0142" } },
            };
            OrderEntryRequest entry = new OrderEntryRequest
            {
                inventoryOrderItems = new Collection<InventoryOrderItem> { new InventoryOrderItem { itemCustomizations = customizations } },
                participantIdentification = new ParticipantIdentification { participantInformation = new ParticipantInformation { contactInformation = participant } },
            };
            return new SubmitOrdersSearchOptions { orderEntryRequests = new Collection<OrderEntryRequest> { entry } };
        }

        public static string Customization(SubmitOrdersSearchResult result, string code)
        {
            // Reads the first entry response, its first ship-to group and its first line. Single
            // throws when the code is absent or repeated, which fails the calling test.
            return result.orderEntryResponses[0].orderStatusInfo.orderStatusDetail.shipToGroupStatuses[0].orderLineStatuses[0]
                .orderItemCustomizations.Single(c => c.customCode == code).customValue;
        }
    }
}
