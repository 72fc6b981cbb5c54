// Stand-in for the MMS entity libraries that come with the host framework; the real ones are
// not to be had. It holds only the types and members that the Quanorio provider and its host
// use: the application data, the status, the events, the order and participant trees, and the
// search options and results of the eight order operations.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DTOLib;
using Obvifen.MMS.Entities.Common;
using Obvifen.MMS.Entities.Order;
using Obvifen.MMS.Entities.Participant;
using Obvifen.MMS.Entities.Performance;

namespace DTOLib
{
    public class NameValueParameter
    {
        public string parameterName { get; set; }
        public string parameterValue { get; set; }
    }

    public class NameValueParameterCollection : Collection<NameValueParameter>
    {
    }
}

namespace Obvifen.MMS.Entities.Core
{
    /// <summary>
    /// The host's attributes for the call, by code.
    /// </summary>
    public class ApplicationData
    {
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Returns the attribute's value, or an empty string when the call has no such attribute.
        /// </summary>
        public string GetAttributeValueByCd(string cd)
        {
            string value;
            return Attributes.TryGetValue(cd, out value) ? value : string.Empty;
        }
    }
}

namespace Obvifen.MMS.Entities.Common
{
    public class ServiceStatus
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public Collection<string> DetailedMessage { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Performance.Interfaces
{
    public interface IEvent
    {
        MMSEvent ParentEvent { get; set; }
        Guid EventID { get; set; }
        Guid TransactionID { get; set; }
        int ServiceID { get; set; }
        string ClientName { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime EndDateTime { get; set; }
        Mode Mode { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Performance
{
    public enum Mode { Normal, Complete, Error }

    public enum Severity { Informational, Fatal }

    public class MMSEvent : Interfaces.IEvent
    {
        public MMSEvent ParentEvent { get; set; }
        public Guid EventID { get; set; }
        public Guid TransactionID { get; set; }
        public int ServiceID { get; set; }
        public string ClientName { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public Mode Mode { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Participant
{
    public enum PhoneType { HOME, MOBILE, BUSINESS }

    public class ParticipantIdentification
    {
        public ParticipantInformation participantInformation { get; set; }
    }

    public class ParticipantInformation
    {
        public ParticipantDemographics contactInformation { get; set; }
    }

    public class ParticipantDemographics
    {
        public ContactName contactName { get; set; }
        public string emailAddress { get; set; }
        public Collection<Address> addresses { get; set; }
        public Collection<ContactNumber> contactNumbers { get; set; }
    }

    public class ContactName
    {
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }
        public string suffix { get; set; }
    }

    public class Address
    {
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string addressLine3 { get; set; }
        public string addressLine4 { get; set; }
        public string city { get; set; }
        public string stateProvince { get; set; }
        public string postalCode { get; set; }
        public string countryCode { get; set; }
    }

    public class ContactNumber
    {
        public PhoneType phoneType { get; set; }
        public string phoneNumber { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Order
{
    public class OrderEntryRequest
    {
        public Collection<InventoryOrderItem> inventoryOrderItems { get; set; }
        public ParticipantIdentification participantIdentification { get; set; }
    }

    public class InventoryOrderItem
    {
        public NameValueParameterCollection itemCustomizations { get; set; }
    }

    public class OrderEntryResponse
    {
        public OrderStatusInfo orderStatusInfo { get; set; }
    }

    public class OrderStatusInfo
    {
        public OrderEntryOrderStatusDetail orderStatusDetail { get; set; }
    }

    public class OrderEntryOrderStatusDetail
    {
        public Collection<ShipToGroupStatus> shipToGroupStatuses { get; set; }
    }

    public class ShipToGroupStatus
    {
        public Collection<OrderEntryOrderLineStatus> orderLineStatuses { get; set; }
    }

    public class OrderEntryOrderLineStatus
    {
        public Collection<OrderItemCustomization> orderItemCustomizations { get; set; }
    }

    public class OrderItemCustomization
    {
        public string customCode { get; set; }
        public string customValue { get; set; }
    }
}

namespace Obvifen.MMS.WS.Order
{
    public class OrderStatusSearchOptions { }
    public class OrderStatusSearchResult { public ServiceStatus status { get; set; } }

    public class OrderStatusExtendedSearchOptions { }
    public class OrderStatusExtendedSearchResult { public ServiceStatus status { get; set; } }

    public class SubmitOrdersSearchOptions
    {
        public Collection<OrderEntryRequest> orderEntryRequests { get; set; }
    }

    public class SubmitOrdersSearchResult
    {
        public ServiceStatus status { get; set; }
        public Collection<OrderEntryResponse> orderEntryResponses { get; set; }
    }

    public class UpdateOrdersSearchOptions { }
    public class UpdateOrdersSearchResult { public ServiceStatus status { get; set; } }

    public class UpdatePendingFraudOrderSearchOptions { }
    public class UpdatePendingFraudOrderSearchResult { public ServiceStatus status { get; set; } }

    public class CancelOrdersSearchOptions { }
    public class CancelOrdersSearchResult { public ServiceStatus status { get; set; } }

    public class NotifyOrderFulfillmentSearchOptions { }
    public class NotifyOrderFulfillmentSearchResult { public ServiceStatus status { get; set; } }

    public class OrderLinePricingSearchOptions { }
    public class OrderLinePricingSearchResult { public ServiceStatus status { get; set; } }
}
