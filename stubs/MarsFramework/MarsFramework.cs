// Stand-in for the MMS host framework (MarsFramework) that loads order providers; the real
// framework is not to be had. It holds only what the Quanorio provider uses: the provider
// interface, the call's data object, the status texts, and the log and event helper, which
// writes every entry and event record to System.Diagnostics.Trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web.Script.Serialization;
using MarsFramework.Entities;
using Obvifen.MMS.Entities.Core;
using Obvifen.MMS.Entities.Performance;
using Obvifen.MMS.Entities.Performance.Interfaces;
using Obvifen.MMS.WS.Order;

namespace MarsFramework
{
    /// <summary>
    /// Status texts in the form "code|detail|status". A detail names the values that the
    /// provider fills in braces.
    /// </summary>
    public static class ErrorFields
    {
        public const string SUCCESS = "1000|The request was processed.|SUCCESS";
        public const string FAILOVER_SUCCESS = "1001|The request was processed before; its earlier result stands.|FAILOVER_SUCCESS";
        public const string FAIL = "2000|The request could not be processed.|FAIL";
        public const string INVALID_REQUEST = "2001|The request is not valid.|INVALID_REQUEST";
        public const string MISSING_REQUIRED_FIELD = "2002|{RequiredFieldName} is missing.|MISSING_REQUIRED_FIELD";
        public const string ORDER_REQUIRED = "2003|An order entry with an item and its customizations is required.|ORDER_REQUIRED";
        public const string PARTICIPANT_ERROR = "2004|The participant's account does not match the request.|PARTICIPANT_ERROR";
        public const string CLIENT_BILLING_ERROR = "2005|The client's funds do not cover the request.|CLIENT_BILLING_ERROR";
        public const string NOT_IMPLEMENTED = "3000|The operation is not implemented by this provider.|NOT_IMPLEMENTED";
        public const string PROCESS_FAILURE = "5000|{ExternalServiceCallName} processing failed with error {ErrorCode}: {ErrorDescription}.|PROCESS_FAILURE";
        public const string SUBSYTEM_EXCEPTION = "5001|The external service failed or could not be reached.|SUBSYTEM_EXCEPTION";
        public const string TIMEOUT = "5002|The external service did not answer in time.|TIMEOUT";
        public const string UNKNOWN_ERROR = "5999|The external service answered with an unknown error.|UNKNOWN_ERROR";
    }
}

namespace MarsFramework.Interfaces
{
    /// <summary>
    /// The operations that the host calls on an order provider. The host disposes the provider
    /// after the call.
    /// </summary>
    public interface IOrderImpl : IDisposable
    {
        OrderStatusSearchResult GetOrderStatus(ImplementationDataObject data);
        OrderStatusExtendedSearchResult GetOrderStatusExtended(ImplementationDataObject data);
        SubmitOrdersSearchResult SubmitOrders(ImplementationDataObject data);
        UpdateOrdersSearchResult UpdateOrders(ImplementationDataObject data);
        UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(ImplementationDataObject data);
        CancelOrdersSearchResult CancelOrders(ImplementationDataObject data);
        NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(ImplementationDataObject data);
        OrderLinePricingSearchResult GetOrderLinePricing(ImplementationDataObject data);
    }
}

namespace MarsFramework.Entities
{
    /// <summary>
    /// What the host hands to each operation: the operation's search options, the application
    /// data and the event of the call.
    /// </summary>
    public class ImplementationDataObject
    {
        public object MethodData { get; set; }
        public ApplicationData appData { get; set; }
        public IEvent iEvent { get; set; }
    }
}

namespace MarsFramework.Helpers
{
    public static class EventServiceHelper
    {
        private static readonly Dictionary<string, int> serviceIds = new Dictionary<string, int>();

        public static void MakeLogEntry(string message, IEvent iEvent, string appDomainName, object data, Severity severity)
        {
            Write(message, iEvent, appDomainName, severity, data as string ?? new JavaScriptSerializer().Serialize(data));
        }

        public static void MakeLogEntry(string message, IEvent iEvent, Exception exception, string appDomainName, Severity severity)
        {
            Write(message, iEvent, appDomainName, severity, exception.ToString());
        }

        /// <summary>
        /// Records the event as it is now. Writing the same event again records its later state.
        /// </summary>
        public static void CreateEvent(MMSEvent mmsEvent)
        {
            Trace.WriteLine(string.Format("Event {0} of transaction {1}: service {2}, client {3}, {4}, {5:o} to {6:o}",
                mmsEvent.EventID, mmsEvent.TransactionID, mmsEvent.ServiceID, mmsEvent.ClientName, mmsEvent.Mode,
                mmsEvent.StartDateTime, mmsEvent.EndDateTime), "Event");
        }

        /// <summary>
        /// Hands out one service id per service code, in the order the codes are first seen.
        /// </summary>
        public static int GetServiceIdFromServiceCode(string serviceCode)
        {
            lock (serviceIds)
            {
                int serviceId;
                if (!serviceIds.TryGetValue(serviceCode, out serviceId))
                {
                    serviceId = serviceIds.Count + 1;
                    serviceIds.Add(serviceCode, serviceId);
                }
                return serviceId;
            }
        }

        private static void Write(string message, IEvent iEvent, string appDomainName, Severity severity, string data)
        {
            Trace.WriteLine(string.Format("{0} (event {1}, {2}, {3}){4}{5}",
                message, iEvent == null ? "none" : iEvent.EventID.ToString(), appDomainName, severity, Environment.NewLine, data), "Log");
        }
    }
}
