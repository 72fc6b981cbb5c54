/*
 * Adapts the MMS order interface to a remote account-management web service. Only SubmitOrders
 * does real work: the MethodId attribute chooses CREATEACCOUNT or ADDFUNDS, and each path
 * validates the first order item's customizations, builds a provider request, calls the client
 * while logging masked XML and timing a child event, then maps the provider's code and sub_code to
 * an MMS ServiceStatus. Every other operation answers NOT_IMPLEMENTED. Statuses come from
 * '|'-separated ErrorFields strings parsed by PopulateStatus and GetStatusCodeFromErrorMessage.
 * Each core method stores the caller's event in marsEvent before anything reads it, and exceptions
 * that escape a core method surface at the public wrappers as PROCESS_FAILURE.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;

using System.Web.Script.Serialization;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using DTOLib;
using Obvifen.MMS.Entities.Common;
using Obvifen.MMS.Entities.Core;

using Obvifen.MMS.Entities.Performance;
using Obvifen.MMS.Entities.Performance.Interfaces;

using Obvifen.MMS.WS.Order;
using System.Text.RegularExpressions;
using System.IO;
using MarsFramework;
using MarsFramework.Entities;
using Obvifen.MMS.Entities.Order;
using MarsFramework.Helpers;
using System.Xml;
using System.Configuration;
using MarsFramework.Interfaces;
using Obvifen.MMS.Entities.Participant;

namespace Quanorio
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets a host in another AppDomain call the instance by
    /// reference rather than by copy. The instance fields below hold state for the call in
    /// progress, so each call on the same instance overwrites what the previous call stored.
    /// </summary>
    public class QuanorioOrderService : MarshalByRefObject, IOrderImpl
    {

        /// <summary>
        /// Parent event handed in by the caller; every core method assigns it on entry. The wrapper
        /// catch blocks log against it, InitializeProviderEvent reads its ClientName, and the
        /// invoke methods pass it as the parent of the provider event, so it must be set before any
        /// of those run.
        /// </summary>
        private IEvent marsEvent;
        /// <summary>
        /// Child event for the remote call in progress. InitializeProviderEvent creates and records
        /// it, the invoke methods reset its StartDateTime just before the remote call, and
        /// UpdateProviderEvent stamps the end time and mode and records it again.
        /// </summary>
        private IEvent providerEvent;
        /// <summary>
        /// Set to true by the first Dispose call and left true after that; the shown code never
        /// reads it anywhere else.
        /// </summary>
        private bool disposed;

        private System.Web.Script.Serialization.JavaScriptSerializer serializer = new JavaScriptSerializer();

        public QuanorioOrderService()
        {
            // SecurityProtocol is process-wide, so OR-ing in TLS 1.1 and 1.2 keeps any protocols
            // already enabled and affects every outgoing connection in the AppDomain. Repeating it
            // for each new instance leaves the value unchanged after the first time.
            System.Net.ServicePointManager.SecurityProtocol |=
                SecurityProtocolType.Tls11 |
                SecurityProtocolType.Tls12;
        }

        #region IOrderImpl
        
        /// <summary>
        /// Public IOrderImpl entry point. It unwraps ImplementationDataObject into typed options,
        /// app data and event, delegates to the private overload of the same name, and turns any
        /// exception into a result whose status is PROCESS_FAILURE, so callers get a status object
        /// instead of an exception.
        /// </summary>
        public OrderStatusSearchResult GetOrderStatus(ImplementationDataObject data)
        {
            OrderStatusSearchResult results = null;

            try
            {
                // The 'as' cast yields null when MethodData is a different type; the
                // NOT_IMPLEMENTED core methods never read the request, so they still return
                // normally. A null data object throws NullReferenceException here, which the catch
                // below handles.
                results = this.GetOrderStatus(data.MethodData as OrderStatusSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                // When this catch runs the assignment above never completed, so results is still
                // null and a fresh result object is always built here.
                if (results == null)
                {
                    results = new OrderStatusSearchResult();
                }

                // These keys are handed to PopulateStatus as replacement parameters: each key's
                // text found in the PROCESS_FAILURE detail part is replaced by its value.
                // ErrorCode carries the numeric prefix of the same constant, as parsed by
                // GetStatusCodeFromErrorMessage.
                Dictionary<string, string> serviceCallParams = new Dictionary<string, string>();
                serviceCallParams.Add("ExternalServiceCallName","Quanorio");
                serviceCallParams.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                serviceCallParams.Add("ErrorDescription", "ProcessingError");

                // Passing true keeps the substituted detail text in DetailedMessage alongside the
                // status code and message.
                results.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, serviceCallParams, true);
                // Logs against marsEvent, which holds the event stored by the latest core method;
                // if the exception came before that assignment, it is the value left by an earlier
                // call, or null on first use.
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
                return results;
            }
            return results;
        }

        /// <summary>
        /// Same unwrap, delegate and PROCESS_FAILURE pattern as the GetOrderStatus entry point,
        /// typed for the extended status search.
        /// </summary>
        public OrderStatusExtendedSearchResult GetOrderStatusExtended(ImplementationDataObject data)
        {
            OrderStatusExtendedSearchResult results = null;

            try
            {
                // A MethodData that is not OrderStatusExtendedSearchOptions becomes null; the core
                // method ignores the request, so the NOT_IMPLEMENTED status is still returned.
                results = this.GetOrderStatusExtended(data.MethodData as OrderStatusExtendedSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                if (results == null)
                {
                    results = new OrderStatusExtendedSearchResult();
                }

                Dictionary<string, string> serviceCallParams = new Dictionary<string, string>();
                serviceCallParams.Add("ExternalServiceCallName", "Quanorio");
                serviceCallParams.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                serviceCallParams.Add("ErrorDescription", "ProcessingError");

                results.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, serviceCallParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
                return results;
            }
            return results;
        }

        /// <summary>
        /// The only entry point whose core method reaches the remote service. Provider call
        /// failures are already turned into TIMEOUT or SUBSYTEM_EXCEPTION inside the invoke
        /// methods, so this catch sees errors from validation, request building, event handling and
        /// logging, such as a FaceValue that is not a number.
        /// </summary>
        public SubmitOrdersSearchResult SubmitOrders(ImplementationDataObject data)
        {
            SubmitOrdersSearchResult results = null;

            try
            {
                // A null MethodData reaches SubmitOrders as a null options object; validation then
                // reports INVALID_REQUEST instead of throwing.
                results = this.SubmitOrders(data.MethodData as SubmitOrdersSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                if (results == null)
                {
                    // Built fresh because the failed call left results unassigned; any
                    // orderEntryResponses are therefore absent from the error result.
                    results = new SubmitOrdersSearchResult();
                }

                Dictionary<string, string> serviceCallParams = new Dictionary<string, string>();
                serviceCallParams.Add("ExternalServiceCallName", "Quanorio");
                serviceCallParams.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                serviceCallParams.Add("ErrorDescription", "ProcessingError");

                results.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, serviceCallParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
                return results;
            }
            return results;
        }

        /// <summary>
        /// Wraps the UpdateOrders core method, which only reports NOT_IMPLEMENTED; the catch path
        /// mirrors the other wrappers.
        /// </summary>
        public UpdateOrdersSearchResult UpdateOrders(ImplementationDataObject data)
        {
            UpdateOrdersSearchResult results = null;

            try
            {
                // Only an exception from unwrapping data, building the status or logging can lead
                // to the catch below, since the core method makes no remote call.
                results = this.UpdateOrders(data.MethodData as UpdateOrdersSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                if (results == null)
                {
                    results = new UpdateOrdersSearchResult();
                }

                Dictionary<string, string> serviceCallParams = new Dictionary<string, string>();
                serviceCallParams.Add("ExternalServiceCallName", "Quanorio");
                serviceCallParams.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                serviceCallParams.Add("ErrorDescription", "ProcessingError");

                results.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, serviceCallParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
                return results;
            }
            return results;
        }

        /// <summary>
        /// Wraps the pending-fraud update, which reports NOT_IMPLEMENTED for this provider;
        /// failures become PROCESS_FAILURE like every other entry point.
        /// </summary>
        public UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(ImplementationDataObject data)
        {
            UpdatePendingFraudOrderSearchResult results = null;

            try
            {
                results = this.UpdatePendingFraudOrder(data.MethodData as UpdatePendingFraudOrderSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                if (results == null)
                {
                    results = new UpdatePendingFraudOrderSearchResult();
                }

                Dictionary<string, string> serviceCallParams = new Dictionary<string, string>();
                serviceCallParams.Add("ExternalServiceCallName", "Quanorio");
                serviceCallParams.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                serviceCallParams.Add("ErrorDescription", "ProcessingError");

                results.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, serviceCallParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
                return results;
            }
            return results;
        }

        /// <summary>
        /// Wraps CancelOrders; the result carries NOT_IMPLEMENTED unless something throws, in which
        /// case it carries PROCESS_FAILURE instead.
        /// </summary>
        public CancelOrdersSearchResult CancelOrders(ImplementationDataObject data)
        {
            CancelOrdersSearchResult results = null;

            try
            {
                results = this.CancelOrders(data.MethodData as CancelOrdersSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                if (results == null)
                {
                    results = new CancelOrdersSearchResult();
                }

                Dictionary<string, string> serviceCallParams = new Dictionary<string, string>();
                serviceCallParams.Add("ExternalServiceCallName", "Quanorio");
                serviceCallParams.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                serviceCallParams.Add("ErrorDescription", "ProcessingError");

                results.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, serviceCallParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
                return results;
            }
            return results;
        }

        /// <summary>
        /// Wraps the fulfillment notification, which answers NOT_IMPLEMENTED; the catch builds the
        /// same PROCESS_FAILURE status as the others.
        /// </summary>
        public NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(ImplementationDataObject data)
        {
            NotifyOrderFulfillmentSearchResult results = null;

            try
            {
                results = this.NotifyOrderFulfillment(data.MethodData as NotifyOrderFulfillmentSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                if (results == null)
                {
                    results = new NotifyOrderFulfillmentSearchResult();
                }

                Dictionary<string, string> serviceCallParams = new Dictionary<string, string>();
                serviceCallParams.Add("ExternalServiceCallName", "Quanorio");
                serviceCallParams.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                serviceCallParams.Add("ErrorDescription", "ProcessingError");

                results.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, serviceCallParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
                return results;
            }
            return results;
        }

        /// <summary>
        /// Wraps order-line pricing, answered with NOT_IMPLEMENTED; the error path logs with
        /// Severity.Fatal against marsEvent like the other wrappers.
        /// </summary>
        public OrderLinePricingSearchResult GetOrderLinePricing(ImplementationDataObject data)
        {
            OrderLinePricingSearchResult results = null;

            try
            {
                results = this.GetOrderLinePricing(data.MethodData as OrderLinePricingSearchOptions, data.appData, data.iEvent);

            }
            catch (Exception ex)
            {
                if (results == null)
                {
                    results = new OrderLinePricingSearchResult();
                }

                Dictionary<string, string> serviceCallParams = new Dictionary<string, string>();
                serviceCallParams.Add("ExternalServiceCallName", "Quanorio");
                serviceCallParams.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                serviceCallParams.Add("ErrorDescription", "ProcessingError");

                results.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, serviceCallParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
                return results;
            }
            return results;
        }
        #endregion

        #region CoreMethodImplementation

        /// <summary>
        /// Gets the status of an order or a set of orders.  Not implemented for this provider.
        /// </summary>
        /// <param name="request">The request containing the criterion to filter orders by.</param>
        /// <param name="appData">Application data associated with this request.</param>
        /// <param name="iEvent">Event data associated with this request.</param>
        /// <returns>A result carrying the NOT_IMPLEMENTED status.</returns>
        private OrderStatusSearchResult GetOrderStatus(OrderStatusSearchOptions request, ApplicationData appData,
                Obvifen.MMS.Entities.Performance.Interfaces.IEvent iEvent)
        {
            // Create the result collection
            OrderStatusSearchResult response = null;
            // The bare rethrow hands any exception up unchanged to the public wrapper, which
            // converts it to PROCESS_FAILURE.
            try
            {
                // Quanorio MarsEvent
                this.marsEvent = iEvent;
                // Neither request nor appData is read; the result only carries a status.
                response = new OrderStatusSearchResult();
                // With null parameters PopulateStatus performs no substitution and strips no
                // braces, so the detail text of NOT_IMPLEMENTED is kept exactly as stored in the
                // constant.
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);

                // Logs the whole result object at Informational severity against the event stored
                // just above.
                EventServiceHelper.MakeLogEntry("OrderStatusResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.Informational);
            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Gets the extended status of an order or a set of orders.  Not implemented for this provider.
        /// </summary>
        /// <param name="request">The request containing the criterion to filter orders by.</param>
        /// <param name="appData">Application data associated with this request.</param>
        /// <param name="iEvent">Event data associated with this request.</param>
        /// <returns>A result carrying the NOT_IMPLEMENTED status.</returns>
        private OrderStatusExtendedSearchResult GetOrderStatusExtended(OrderStatusExtendedSearchOptions request, ApplicationData appData,
                Obvifen.MMS.Entities.Performance.Interfaces.IEvent iEvent)
        {
            // Create the result collection
            OrderStatusExtendedSearchResult response = null;
            try
            {
                // Quanorio MarsEvent
                this.marsEvent = iEvent;
                // Built only after marsEvent is assigned, so the log below and any wrapper catch
                // use this call's event.
                response = new OrderStatusExtendedSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);

                // The log tag differs from the method name pattern used elsewhere; log consumers
                // filter on this exact string.
                EventServiceHelper.MakeLogEntry("GetOrderStatusExtendedResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.Informational);
            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Updates orders.  Not implemented for this provider.
        /// </summary>
        /// <param name="searchOptions">Request object</param>
        /// <param name="appData">Application Data</param>
        /// <param name="iEvent">Event Data</param>
        /// <returns>A result carrying the NOT_IMPLEMENTED status.</returns>
        private UpdateOrdersSearchResult UpdateOrders(UpdateOrdersSearchOptions searchOptions, ApplicationData appData,
                Obvifen.MMS.Entities.Performance.Interfaces.IEvent iEvent)
        {
            // Create the result collection
            UpdateOrdersSearchResult response = null;
            try
            {
                // Quanorio MarsEvent
                this.marsEvent = iEvent;
                // The update request is ignored; callers always receive NOT_IMPLEMENTED unless
                // creating the status or logging throws.
                response = new UpdateOrdersSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);

                // The response is logged after its status is set, so the entry shows the
                // NOT_IMPLEMENTED code and message.
                EventServiceHelper.MakeLogEntry("UpdateOrdersResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.Informational);
            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Update the status of transactions held in a FRAUD_PENDING state.  Not implemented for this provider.
        /// </summary>
        /// <param name="searchOptions">Request object</param>
        /// <param name="appData">Application Data</param>
        /// <param name="iEvent">Event Data</param>
        /// <returns>A result carrying the NOT_IMPLEMENTED status.</returns>
        private UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(UpdatePendingFraudOrderSearchOptions searchOptions, ApplicationData appData, Obvifen.MMS.Entities.Performance.Interfaces.IEvent iEvent)
        {
            // Create the result collection
            UpdatePendingFraudOrderSearchResult response = null;
            try
            {
                // Quanorio MarsEvent
                this.marsEvent = iEvent;
                // Held FRAUD_PENDING transactions are not touched; only the status object is
                // produced.
                response = new UpdatePendingFraudOrderSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);

                EventServiceHelper.MakeLogEntry("UpdatePendingFraudOrderResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.Informational);
            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// To cancel an order.  Not implemented for this provider.
        /// </summary>
        /// <param name="searchOptions">Request object</param>
        /// <param name="appData">Application Data</param>
        /// <param name="iEvent">Event Data</param>
        /// <returns>A result carrying the NOT_IMPLEMENTED status.</returns>
        private CancelOrdersSearchResult CancelOrders(CancelOrdersSearchOptions searchOptions, ApplicationData appData,
            Obvifen.MMS.Entities.Performance.Interfaces.IEvent iEvent)
        {
            // Create the result collection
            CancelOrdersSearchResult response = null;
            try
            {
                // Quanorio MarsEvent
                this.marsEvent = iEvent;
                // No cancellation is sent to the provider; the status alone reports that the
                // operation is not available.
                response = new CancelOrdersSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);

                EventServiceHelper.MakeLogEntry("CancelOrdersResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.Informational);

            }
            catch
            {
                throw;
            }

            return response;
        }

        /// <summary>
        /// Notifies a third party service provider that fulfillment has been processed.  Not implemented for this provider.
        /// </summary>
        /// <param name="searchOptions">Request object</param>
        /// <param name="appData">Application Data</param>
        /// <param name="iEvent">Event Data</param>
        /// <returns>A result carrying the NOT_IMPLEMENTED status.</returns>
        private NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(NotifyOrderFulfillmentSearchOptions searchOptions,
                ApplicationData appData, Obvifen.MMS.Entities.Performance.Interfaces.IEvent iEvent)
        {
            // Create the result collection
            NotifyOrderFulfillmentSearchResult response = null;
            try
            {
                // Quanorio MarsEvent
                this.marsEvent = iEvent;
                // No notification is sent; this builds and logs the NOT_IMPLEMENTED result only.
                response = new NotifyOrderFulfillmentSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);

                EventServiceHelper.MakeLogEntry("NotifyOrderFulfillmentResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.Informational);


            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Obtains order pricing.  Not implemented for this provider.
        /// </summary>
        /// <param name="searchOptions">Request object</param>
        /// <param name="appData">Application Data</param>
        /// <param name="iEvent">Event Data</param>
        /// <returns>A result carrying the NOT_IMPLEMENTED status.</returns>
        private OrderLinePricingSearchResult GetOrderLinePricing(OrderLinePricingSearchOptions searchOptions, ApplicationData appData,
            Obvifen.MMS.Entities.Performance.Interfaces.IEvent iEvent)
        {
            // Create the result collection
            OrderLinePricingSearchResult response = null;
            try
            {
                // Quanorio MarsEvent
                this.marsEvent = iEvent;
                // No pricing lines are populated, so any code reading the result must rely on
                // status alone.
                response = new OrderLinePricingSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);

                EventServiceHelper.MakeLogEntry("GetOrderLinePricingResponse", this.marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.Informational);
            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Submit or Place Order
        /// </summary>
        /// <param name="submitOrdersSearchOptions">Request object containing the order</param>
        /// <param name="appData">Application Data</param>
        /// <param name="iEvent">Event Data</param>
        /// <returns>Response Object for the submitted order</returns>
        private SubmitOrdersSearchResult SubmitOrders(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData appData,
            Obvifen.MMS.Entities.Performance.Interfaces.IEvent iEvent)
        {
            // Create the result collection
            SubmitOrdersSearchResult response = null;
            // Typed as the base ServiceRequest so either branch can store its request; each branch
            // casts it back to the concrete type it just built.
            ServiceRequest submitOrdersRequest = null;
            
            try
            {
                // Quanorio MarsEvent
                this.marsEvent = iEvent;

                // Assigned in each known branch before use; the default branch never reads it.
                ServiceStatus validationStatus;

                // Methods to Perform
                string methodId = appData.GetAttributeValueByCd("MethodId");
                
                // Created before the switch so the validation-failure and unknown-method branches
                // have an object to set status on.
                response = this.InitializeSubmitOrdersResponse();

                // ToUpper makes the match case-insensitive, so "createAccount" and "CreateAccount"
                // both pick the first branch. A null methodId would throw here and reach the
                // wrapper as PROCESS_FAILURE.
                switch (methodId.ToUpper())
                {
                    // Order matters: the build method indexes into the first order item without
                    // its own checks, so it must only run after validation returns SUCCESS.
                    case "CREATEACCOUNT":
                        // Validate the Request                       
                        validationStatus = this.ValidateSubmitOrdersRequest_CreateAccount(submitOrdersSearchOptions, appData);
                        // Statuses are compared by numeric code only: the code PopulateStatus
                        // parsed for the validation result against the numeric prefix of the
                        // SUCCESS constant.
                        if (validationStatus.StatusCode == GetStatusCodeFromErrorMessage(MarsFramework.ErrorFields.SUCCESS))
                        {
                            // Build the SubmitOrders Request for Quanorio
                            submitOrdersRequest = this.BuildSubmitOrdersRequest_CreateAccount(submitOrdersSearchOptions, appData);

                            // Process SubmitOrders Response from Quanorio
                            response = this.ProcessSubmitOrdersResponse_CreateAccount((CreateAccountRequest)submitOrdersRequest);
                        }
                        else
                        {
                            // The validation status already names the failing rule, for example
                            // MISSING_REQUIRED_FIELD with PROMOID, so it is returned as is without
                            // contacting the provider.
                            response.status = validationStatus;
                        }
                        break;
                    // Same validate, build, call sequence as account creation, with the extra rule
                    // that FIXED cards are rejected during validation.
                    case "ADDFUNDS":
                        // Validate the Request                       
                        validationStatus = this.ValidateSubmitOrdersRequest_AddFunds(submitOrdersSearchOptions, appData);
                        // Only a SUCCESS code lets the add-funds request be built and sent.
                        if (validationStatus.StatusCode == GetStatusCodeFromErrorMessage(MarsFramework.ErrorFields.SUCCESS))
                        {
                            // Build the SubmitOrders Request for Quanorio
                            submitOrdersRequest = this.BuildSubmitOrdersRequest_AddFunds(submitOrdersSearchOptions, appData);

                            // Process SubmitOrders Response from Quanorio
                            response = this.ProcessSubmitOrdersResponse_AddFunds((AddFundsRequest)submitOrdersRequest);
                        }
                        else
                        {
                            // Reports the add-funds validation failure, such as INVALID_REQUEST
                            // for a FIXED card, with no remote call made.
                            response.status = validationStatus;
                        }
                        break;
                    // Any other MethodId, including an empty one, is reported as a missing
                    // MethodId rather than as an unsupported method.
                    default:
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("RequiredFieldName", "MethodId");
                        // The parameter dictionary replaces RequiredFieldName in the detail text
                        // with MethodId and removes the braces.
                        response.status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, parameters, true);
                        break;

                }            
            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Initializes the SubmitOrders Response
        /// </summary>
        /// <returns></returns>
        private SubmitOrdersSearchResult InitializeSubmitOrdersResponse()
        {
            // Create the result collection
            SubmitOrdersSearchResult response = null;

            try
            {
                response = new SubmitOrdersSearchResult();
            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Validates the SubmitOrders Request for Create Account
        /// </summary>
        /// <param name="submitOrdersSearchOptions"></param>
        /// <param name="appData"></param>
        /// <returns></returns>
        private ServiceStatus ValidateSubmitOrdersRequest_CreateAccount(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData appData)
        {
            // Checks run in a fixed order and the first failure is returned, so a request missing
            // both PROGRAMID and PROMOID reports only PROGRAMID.
            ServiceStatus serviceStatus = null;

            try
            {
                // A null options object is a malformed request rather than a missing order.
                if (submitOrdersSearchOptions == null)
                {
                    serviceStatus = PopulateStatus(ErrorFields.INVALID_REQUEST, null, true);
                    return serviceStatus;
                }

                // The chain short-circuits, so each [0] index is only evaluated after the
                // collection before it has been shown non-null and non-empty; any gap in the path
                // to the first item's customizations yields ORDER_REQUIRED.
                if ((submitOrdersSearchOptions.orderEntryRequests == null) ||
                    (submitOrdersSearchOptions.orderEntryRequests.Count == 0) ||
                    (submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems == null) ||
                    (submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems.Count == 0) ||
                    ((submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations == null) ||
                    (submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.Count == 0)))
                {
                    serviceStatus = PopulateStatus(ErrorFields.ORDER_REQUIRED, null, true);
                    return serviceStatus;
                }

                // Only the first order entry and its first inventory item are examined; further
                // entries and items are ignored by validation and by the build step.
                NameValueParameterCollection itemCustomizationCollection = submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations;
                
                
                // Lookup uses string.Equals, which is ordinal and case-sensitive, so a parameter
                // named "partnerUserId" would not count. When keys repeat, FirstOrDefault takes
                // the first match; a missing key or a null or empty value all fail the check
                // below.
                string partnerUserId = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PARTNERUSERID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PARTNERUSERID")).parameterValue : string.Empty;

                // Missing or empty values produce MISSING_REQUIRED_FIELD with the parameter name
                // substituted into the detail text.
                if (string.IsNullOrEmpty(partnerUserId))
                {
                    serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PARTNERUSERID" } }, true);
                    return serviceStatus;
                }

                // PROGRAMID becomes program_id in the provider request, so it is required before
                // any call is made.
                string programId = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")).parameterValue : string.Empty;

                if (string.IsNullOrEmpty(programId))
                {
                    serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PROGRAMID" } }, true);
                    return serviceStatus;
                }

                // PROMOID becomes promotion_id in the provider request and is required the same
                // way.
                string promoId = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROMOID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROMOID")).parameterValue : string.Empty;

                if (string.IsNullOrEmpty(promoId))
                {
                    serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PROMOID" } }, true);
                    return serviceStatus;
                }

                // CARDTYPE only needs to be present for account creation; its value is checked
                // solely in the add-funds validation.
                string cardType = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("CARDTYPE")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("CARDTYPE")).parameterValue : string.Empty;

                if (string.IsNullOrEmpty(cardType))
                {
                    serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "CARDTYPE" } }, true);
                    return serviceStatus;
                }

                // Reached only when all four customizations hold non-empty values; ACCESSLVL,
                // ObvifenTransactionId and FaceValue are optional here.
                serviceStatus = PopulateStatus(ErrorFields.SUCCESS, null, true);
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }
        
        /// <summary>
        /// Builds the Create Account request for Quanorio
        /// </summary>
        /// <param name="submitOrdersSearchOptions"></param>
        /// <param name="applicationData"></param>
        /// <returns></returns>
        private CreateAccountRequest BuildSubmitOrdersRequest_CreateAccount(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData applicationData)
        {
            // Returns a request object even when the options hold no order entries; in that case
            // every field keeps its default.
            CreateAccountRequest quanorioRequest = null;

            try
            {
                // Create and populate the request to Quanorio
                quanorioRequest = new CreateAccountRequest();

                // Populate CreateAccount request parameters
                if ((submitOrdersSearchOptions != null) &&
                    (submitOrdersSearchOptions.orderEntryRequests != null) &&
                    (submitOrdersSearchOptions.orderEntryRequests.Count > 0))
                {
                    // Indexing the first item and its customizations is unguarded here; validation
                    // has already guaranteed both exist on the only path that calls this method.
                    NameValueParameterCollection itemCustomizationCollection = submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations;
                    // The participant chain is not checked by validation, so a missing
                    // participantIdentification, participantInformation or contactInformation
                    // throws NullReferenceException and the wrapper reports PROCESS_FAILURE.
                    ParticipantDemographics participantDemographics = submitOrdersSearchOptions.orderEntryRequests[0].participantIdentification.participantInformation.contactInformation;

                    // ProgramId, PromotionId, Account Access Level, and Partner User ID were populated by Core during
                    // the OrderSubmit workflow via the web.config of the procedures
                    quanorioRequest.program_id = itemCustomizationCollection != null && itemCustomizationCollection.Count > 0 ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")).parameterValue : string.Empty : string.Empty;
                    // Each nested conditional yields an empty string when the collection is null
                    // or empty or the key is absent, and otherwise the stored value; validation
                    // already ensured PROGRAMID and PROMOID are non-empty.
                    quanorioRequest.promotion_id = itemCustomizationCollection != null && itemCustomizationCollection.Count > 0 ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROMOID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROMOID")).parameterValue : string.Empty : string.Empty;
                    // ObvifenTransactionId is optional. If it is absent, an empty transaction id
                    // is sent, and the provider then answers with its own MISSING or INVALID
                    // transaction id subcode.
                    quanorioRequest.transaction_id = FormatTransactionId(itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("ObvifenTransactionId")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("ObvifenTransactionId")).parameterValue : string.Empty);
                    // ACCESSLVL is not validated, so an absent key sends an empty accessLevel and
                    // leaves any rejection to the provider, which maps back through
                    // GetMarsStatusFromQuanorioResponse.
                    quanorioRequest.accessLevel = itemCustomizationCollection != null && itemCustomizationCollection.Count > 0 ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("ACCESSLVL")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("ACCESSLVL")).parameterValue : string.Empty : string.Empty;
                    // The partner user id is copied as given; an existing provider account would
                    // be found by this value, so it must match what earlier calls sent for the
                    // same participant.
                    quanorioRequest.partner_user_id = itemCustomizationCollection != null && itemCustomizationCollection.Count > 0 ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PARTNERUSERID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PARTNERUSERID")).parameterValue : string.Empty : string.Empty;

                    // Populate Registration from Participant Demographics
                    quanorioRequest.registation = new Registration();
                    // contactName is dereferenced without a check; a null contactName throws and
                    // surfaces at the wrapper as PROCESS_FAILURE.
                    quanorioRequest.registation.firstName = participantDemographics.contactName.firstName;
                    quanorioRequest.registation.middleName = participantDemographics.contactName.middleName;
                    quanorioRequest.registation.lastName = participantDemographics.contactName.lastName;
                    quanorioRequest.registation.suffixName = participantDemographics.contactName.suffix;

                    // Only the single emailAddress field is sent, and always as the home email.
                    quanorioRequest.registation.homeEmail = participantDemographics.emailAddress;

                    // Only the first address is used; with no addresses the registration goes out
                    // without address fields, which the provider may answer with a
                    // MISSING_ADDRESS1 or similar sub_code.
                    if (participantDemographics.addresses != null && participantDemographics.addresses.Count > 0)
                    {
                        quanorioRequest.registation.address1 = participantDemographics.addresses[0].addressLine1;
                        quanorioRequest.registation.address2 = participantDemographics.addresses[0].addressLine2;
                        quanorioRequest.registation.address3 = participantDemographics.addresses[0].addressLine3;
                        quanorioRequest.registation.address4 = participantDemographics.addresses[0].addressLine4;
                        quanorioRequest.registation.city = participantDemographics.addresses[0].city;
                        quanorioRequest.registation.state = participantDemographics.addresses[0].stateProvince;
                        // FormatPostalCode expects a non-null postalCode; "12345-6789" is sent as
                        // "12345".
                        quanorioRequest.registation.postal = FormatPostalCode(participantDemographics.addresses[0].postalCode);
                        quanorioRequest.registation.country = participantDemographics.addresses[0].countryCode;
                    }

                    // Populate phone numbers from Participant Demographics
                    if (participantDemographics.contactNumbers != null && participantDemographics.contactNumbers.Count > 0)
                    {
                        // The first HOME entry wins when several exist; its number is reduced to
                        // digits and dashed by FormatPhoneNumber.
                        if (participantDemographics.contactNumbers.Any(cn => cn.phoneType == PhoneType.HOME))
                        {
                            quanorioRequest.registation.homePhone = FormatPhoneNumber(participantDemographics.contactNumbers.FirstOrDefault(cn => cn.phoneType == PhoneType.HOME).phoneNumber);
                        }

                        // If Home Phone not provided, attempt to populate with Mobile or Business Phone                        
                        if (string.IsNullOrEmpty(quanorioRequest.registation.homePhone))
                        {
                            // The fallback also runs when a HOME entry existed but formatted to an
                            // empty string, for example a number with no digits at all.
                            if (participantDemographics.contactNumbers.Any(cn => cn.phoneType == PhoneType.MOBILE))
                            {
                                quanorioRequest.registation.homePhone = FormatPhoneNumber(participantDemographics.contactNumbers.FirstOrDefault(cn => cn.phoneType == PhoneType.MOBILE).phoneNumber);
                            }

                            // BUSINESS is the last fallback, so a participant with only a business
                            // number still gets a homePhone.
                            if (string.IsNullOrEmpty(quanorioRequest.registation.homePhone))
                            {
                                if (participantDemographics.contactNumbers.Any(cn => cn.phoneType == PhoneType.BUSINESS))
                                {
                                    quanorioRequest.registation.homePhone = FormatPhoneNumber(participantDemographics.contactNumbers.FirstOrDefault(cn => cn.phoneType == PhoneType.BUSINESS).phoneNumber);
                                }
                            }
                        }

                        // businessPhone and mobilePhone are filled independently of the fallback
                        // above, so one number can appear in both homePhone and its own field.
                        if (participantDemographics.contactNumbers.Any(cn => cn.phoneType == PhoneType.BUSINESS))
                        {
                            quanorioRequest.registation.businessPhone = FormatPhoneNumber(participantDemographics.contactNumbers.FirstOrDefault(cn => cn.phoneType == PhoneType.BUSINESS).phoneNumber);
                        }

                        // The mobile number is always copied when present, whether or not it was
                        // already used as homePhone.
                        if (participantDemographics.contactNumbers.Any(cn => cn.phoneType == PhoneType.MOBILE))
                        {
                            quanorioRequest.registation.mobilePhone = FormatPhoneNumber(participantDemographics.contactNumbers.FirstOrDefault(cn => cn.phoneType == PhoneType.MOBILE).phoneNumber);
                        }
                    }

                    // Populate Load for additional value, if provided.
                    if (itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("FaceValue")) != null)
                    {
                        // A FaceValue key with an empty value is treated like no key at all: no
                        // load is attached and the account is created without funds.
                        if (!string.IsNullOrEmpty(itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("FaceValue")).parameterValue))
                        {
                            quanorioRequest.load = new Load();
                            var faceValue = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("FaceValue")).parameterValue;
                            // Convert.ToDecimal uses the current culture, so "25.50" parses as
                            // 25.50 only where '.' is the decimal separator; text that is not a
                            // number throws FormatException, which reaches the wrapper as
                            // PROCESS_FAILURE.
                            decimal amount = Convert.ToDecimal(faceValue);
                            // The amount is sent in hundredths: 25.50 becomes 2550.
                            // Convert.ToInt64 rounds a decimal to the nearest integer with ties to
                            // even, so 10.125 gives 1012.5 and then 1012.
                            quanorioRequest.load.amount = Convert.ToInt64(amount * 100);
                            // Reads transaction_id after it was formatted, so the comment quotes
                            // the id exactly as sent, for example "Account created. Order
                            // Reference: 12345-07".
                            quanorioRequest.load.comment = "Account created. Order Reference: " + quanorioRequest.transaction_id; 
                        }
                    }
                }

            }
            catch
            {
                throw;
            }
            return quanorioRequest;
        }

        /// <summary>
        /// Sends the Create Account request to Quanorio and builds the response for MMS
        /// </summary>
        /// <param name="quanorioRequest"></param>
        /// <returns></returns>
        private SubmitOrdersSearchResult ProcessSubmitOrdersResponse_CreateAccount(CreateAccountRequest quanorioRequest)
        {
            // Set by the invoke method's out parameter, which is always assigned, so it is never
            // null when inspected below.
            ServiceStatus serviceCallStatus;
            CreateAccountResponse quanorioResponse;

            try
            {
                // Create the response for MMS
                SubmitOrdersSearchResult response = new SubmitOrdersSearchResult();

                // Invoke the Quanorio service to CreateAccount
                quanorioResponse = this.InvokeQuanorioForSubmitOrders_CreateAccount(quanorioRequest, out serviceCallStatus);
                
                // A non-SUCCESS call status means the request never completed, for example TIMEOUT
                // or SUBSYTEM_EXCEPTION, and it is returned as the result status.
                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(MarsFramework.ErrorFields.SUCCESS))
                {
                    // If the call succeeded but returned null, neither branch assigns status, so
                    // the result leaves with whatever status a new SubmitOrdersSearchResult holds
                    // and no order entries.
                    if (quanorioResponse != null)
                    {

                        // A code of 0 is treated as success; any other code is mapped using the
                        // provider's sub_code and description.
                        if (quanorioResponse.code == 0)
                        {
                            // Populate the response and send to MMS
                            response.orderEntryResponses = new Collection<OrderEntryResponse>();
                            // Builds one order entry holding one ship-to group holding one order
                            // line, which is where callers read the provider's values.
                            OrderEntryResponse orderEntryResponse = new OrderEntryResponse();
                            orderEntryResponse.orderStatusInfo = new OrderStatusInfo();
                            orderEntryResponse.orderStatusInfo.orderStatusDetail = new OrderEntryOrderStatusDetail();
                            orderEntryResponse.orderStatusInfo.orderStatusDetail.shipToGroupStatuses = new Collection<ShipToGroupStatus>();

                            ShipToGroupStatus shipToGroupStatus = new ShipToGroupStatus();
                            shipToGroupStatus.orderLineStatuses = new Collection<OrderEntryOrderLineStatus>();
                            
                            OrderEntryOrderLineStatus orderLineStatus = new OrderEntryOrderLineStatus();
                            orderLineStatus.orderItemCustomizations = new Collection<OrderItemCustomization>();
                            // bool.ToString gives "True" or "False", so consumers must compare
                            // against those exact strings.
                            orderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "ExistingTransaction", customValue = quanorioResponse.existingTransaction.ToString() });
                            orderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "AccountNumber", customValue = quanorioResponse.accountNumber});
                            orderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "PartnerUserId", customValue = quanorioResponse.partner_user_id });

                            shipToGroupStatus.orderLineStatuses.Add(orderLineStatus);                            
                            orderEntryResponse.orderStatusInfo.orderStatusDetail.shipToGroupStatuses.Add(shipToGroupStatus);
                            response.orderEntryResponses.Add(orderEntryResponse);

                            // An existing transaction yields FAILOVER_SUCCESS instead of SUCCESS,
                            // letting callers tell a repeated transaction id from a new one while
                            // still receiving the account data.
                            if (quanorioResponse.existingTransaction)
                            {
                                response.status = PopulateStatus(ErrorFields.FAILOVER_SUCCESS, new Dictionary<string, string>(), true);
                            }
                            else
                            {
                                response.status = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                            }
                        }
                        else
                        {
                            // The numeric code itself does not affect the mapping; the sub_code
                            // picks the MMS error and the description is appended as detail.
                            response.status = this.GetMarsStatusFromQuanorioResponse(quanorioResponse.code, quanorioResponse.sub_code, quanorioResponse.description);
                        }
                    }
                }
                else
                {
                    // Passes the TIMEOUT or SUBSYTEM_EXCEPTION status straight through, already
                    // logged by the invoke method.
                    response.status = serviceCallStatus;
                }

                return response;
            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Calls the Quanorio createAccount operation
        /// </summary>
        /// <param name="quanorioRequest"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private CreateAccountResponse InvokeQuanorioForSubmitOrders_CreateAccount(CreateAccountRequest quanorioRequest, out ServiceStatus serviceCallStatus)
        {
            // Create the Quanorio WS client
            AccountManagementApiWebServiceImplClient quanorioService = null;
            CreateAccountResponse quanorioResponse = null;
            // Assigned up front so the out parameter has a value even if a catch block itself
            // throws before assigning its own status.
            serviceCallStatus = new ServiceStatus();           

            try
            {
                // Must run before the client is used: it creates providerEvent, which the log
                // entries and UpdateProviderEvent below rely on.
                this.InitializeProviderEvent(this.marsEvent, "createAccount");

                // A new client per call; the finally block closes or aborts it whatever the
                // outcome.
                quanorioService = new AccountManagementApiWebServiceImplClient();
                
                // Log Entry for SubmitOrders Request
                EventServiceHelper.MakeLogEntry("Sending SubmitOrdersRequest to Quanorio", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, this.MaskSensitiveInfo(SerializeObject(quanorioRequest)), Severity.Informational);                

                // Method Call to Quanorio WS
                this.providerEvent.StartDateTime = DateTime.Now;
                // StartDateTime is reset just above so the recorded duration covers this remote
                // call alone, not event creation or request logging.
                quanorioResponse = quanorioService.createAccount(quanorioRequest);
                // Marks the event Complete immediately after the call returns, before logging, so
                // logging time is excluded from the recorded end time.
                this.UpdateProviderEvent(Mode.Complete);
             
                // Log Entry for SubmitOrders Response
                EventServiceHelper.MakeLogEntry("Received SubmitOrdersResponse from Quanorio", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, this.MaskSensitiveInfo(SerializeObject(quanorioResponse)), Severity.Informational);

                // SUCCESS here only means the call returned; the provider's own code in the
                // response still decides the final outcome.
                serviceCallStatus = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                            

            }
            catch (TimeoutException timeoutException)
            {
                // TimeoutException is caught before the general handler so slow calls are reported
                // as TIMEOUT; both paths record the event in Error mode and return a null
                // response.
                this.UpdateProviderEvent(Mode.Error);
                serviceCallStatus = PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, timeoutException, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
            }
            catch (Exception ex)
            {
				// Any other failure, including one raised while creating the event or client,
				// becomes SUBSYTEM_EXCEPTION; the caller sees only the status, not the exception.
				this.UpdateProviderEvent(Mode.Error);
                serviceCallStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
            }
            finally
            {
                // Runs on success and failure alike; CloseClient does nothing when the client was
                // never created.
                CloseClient(quanorioService);
                quanorioService = null;
            }
            return quanorioResponse;
        }

        /// <summary>
        /// Validates the SubmitOrders Request for Add Funds
        /// </summary>
        /// <param name="submitOrdersSearchOptions"></param>
        /// <param name="appData"></param>
        /// <returns></returns>
        private ServiceStatus ValidateSubmitOrdersRequest_AddFunds(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData appData)
        {
            ServiceStatus serviceStatus = null;

            try
            {
                // Same structural checks and required customizations as the account-creation
                // validation, in the same order.
                if (submitOrdersSearchOptions == null)
                {
                    serviceStatus = PopulateStatus(ErrorFields.INVALID_REQUEST, null, true);
                    return serviceStatus;
                }

                // The short-circuiting chain guarantees the first order item and its
                // customizations exist before the build step indexes into them.
                if ((submitOrdersSearchOptions.orderEntryRequests == null) ||
                    (submitOrdersSearchOptions.orderEntryRequests.Count == 0) ||
                    (submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems == null) ||
                    (submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems.Count == 0) ||
                    ((submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations == null) ||
                    (submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.Count == 0)))
                
                {
                    serviceStatus = PopulateStatus(ErrorFields.ORDER_REQUIRED, null, true);
                    return serviceStatus;
                }

                NameValueParameterCollection itemCustomizationCollection = submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations;

                string partnerUserId = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PARTNERUSERID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PARTNERUSERID")).parameterValue : string.Empty;

                if (string.IsNullOrEmpty(partnerUserId))
                {
                    serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PARTNERUSERID" } }, true);
                    return serviceStatus;
                }

                string programId = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")).parameterValue : string.Empty;

                if (string.IsNullOrEmpty(programId))
                {
                    serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PROGRAMID" } }, true);
                    return serviceStatus;
                }

                string promoId = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROMOID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROMOID")).parameterValue : string.Empty;

                if (string.IsNullOrEmpty(promoId))
                {
                    serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PROMOID" } }, true);
                    return serviceStatus;
                }

                string cardType = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("CARDTYPE")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("CARDTYPE")).parameterValue : string.Empty;

                if (string.IsNullOrEmpty(cardType))
                {
                    serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "CARDTYPE" } }, true);
                    return serviceStatus;
                }

                // The comparison is exact and case-sensitive, so only the value "FIXED" is
                // rejected; "fixed" passes validation.
                if (cardType == "FIXED")
                {
                    serviceStatus = PopulateStatus(ErrorFields.INVALID_REQUEST, null, true);
                    // Adds a second detail line after the INVALID_REQUEST template text, so
                    // callers see both the generic and the specific reason.
                    serviceStatus.DetailedMessage.Add("Cannot add funds to a FIXED card type.");
                    return serviceStatus;
                }

                // Reached when all four customizations are present and the card type is not FIXED.
                serviceStatus = PopulateStatus(ErrorFields.SUCCESS, null, true);
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Builds the Add Funds request for Quanorio
        /// </summary>
        /// <param name="submitOrdersSearchOptions"></param>
        /// <param name="applicationData"></param>
        /// <returns></returns>
        private AddFundsRequest BuildSubmitOrdersRequest_AddFunds(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData applicationData)
        {
            AddFundsRequest quanorioRequest = null;

            try
            {
                // Create and populate the request to Quanorio
                quanorioRequest = new AddFundsRequest();

                // Populate AddFunds request parameters
                if ((submitOrdersSearchOptions != null) &&
                    (submitOrdersSearchOptions.orderEntryRequests != null) &&
                    (submitOrdersSearchOptions.orderEntryRequests.Count > 0))
                {
                    // Relies on validation having confirmed the first item and its customizations;
                    // no registration or demographics are sent for adding funds.
                    NameValueParameterCollection itemCustomizationCollection = submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations;

                    // ProgramId, PromotionId, and Partner User ID were populated by Core during
                    // the OrderSubmit workflow via the web.config of the procedures
                    quanorioRequest.program_id = itemCustomizationCollection != null && itemCustomizationCollection.Count > 0 ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")).parameterValue : string.Empty : string.Empty;
                    quanorioRequest.promotion_id = itemCustomizationCollection != null && itemCustomizationCollection.Count > 0 ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROMOID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PROMOID")).parameterValue : string.Empty : string.Empty;
                    // The transaction id goes through FormatTransactionId like the create path, so
                    // both operations send ids in the same format.
                    quanorioRequest.transaction_id = FormatTransactionId(itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("ObvifenTransactionId")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("ObvifenTransactionId")).parameterValue : string.Empty);                    
                    quanorioRequest.partner_user_id = itemCustomizationCollection != null && itemCustomizationCollection.Count > 0 ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PARTNERUSERID")) != null ? itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("PARTNERUSERID")).parameterValue : string.Empty : string.Empty;
                    
                    // Populate Load for additional value, if provided
                    if (itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("FaceValue")) != null)
                    {
                        // Without a non-empty FaceValue no load is attached and the request
                        // carries no amount; the provider may then answer with MISSING_AMOUNT.
                        if (!string.IsNullOrEmpty(itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("FaceValue")).parameterValue))
                        {
                            quanorioRequest.load = new Load();
                            var faceValue = itemCustomizationCollection.FirstOrDefault(p => p.parameterName.Equals("FaceValue")).parameterValue;
                            decimal amount = Convert.ToDecimal(faceValue);
                            // Same hundredths conversion as account creation: "40" gives 4000, and
                            // a value with three decimals is rounded half to even.
                            quanorioRequest.load.amount = Convert.ToInt64(amount * 100);
                            // The comment quotes the formatted transaction id so the funding entry
                            // can be matched to the order.
                            quanorioRequest.load.comment = "Funds Added. Order Reference: " + quanorioRequest.transaction_id; 
                        }
                    }
                }

            }
            catch
            {
                throw;
            }
            return quanorioRequest;
        }

        /// <summary>
        /// Add Funds
        /// </summary>
        /// <param name="quanorioRequest"></param>
        /// <returns></returns>
        private SubmitOrdersSearchResult ProcessSubmitOrdersResponse_AddFunds(AddFundsRequest quanorioRequest)
        {
            ServiceStatus serviceCallStatus;
            AddFundsResponse quanorioResponse;
            
            try
            {
                // Create the response for MMS
                SubmitOrdersSearchResult response = new SubmitOrdersSearchResult();
                
                // Invoke the Quanorio service to add funds to the Account
                quanorioResponse = this.InvokeQuanorioForSubmitOrders_AddFunds(quanorioRequest, out serviceCallStatus);

                // Only a completed remote call is examined further; otherwise the call status is
                // returned as the result status.
                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(MarsFramework.ErrorFields.SUCCESS))
                {
                    if (quanorioResponse != null)
                    {
                        // Code 0 means the funds were accepted; other codes go through the
                        // sub_code mapping.
                        if (quanorioResponse.code == 0)
                        {
                            // Populate the response and send to MMS
                            response.orderEntryResponses = new Collection<OrderEntryResponse>();
                            OrderEntryResponse orderEntryResponse = new OrderEntryResponse();
                            orderEntryResponse.orderStatusInfo = new OrderStatusInfo();
                            orderEntryResponse.orderStatusInfo.orderStatusDetail = new OrderEntryOrderStatusDetail();
                            orderEntryResponse.orderStatusInfo.orderStatusDetail.shipToGroupStatuses = new Collection<ShipToGroupStatus>();

                            ShipToGroupStatus shipToGroupStatus = new ShipToGroupStatus();
                            shipToGroupStatus.orderLineStatuses = new Collection<OrderEntryOrderLineStatus>();

                            OrderEntryOrderLineStatus orderLineStatus = new OrderEntryOrderLineStatus();
                            orderLineStatus.orderItemCustomizations = new Collection<OrderItemCustomization>();
                            // Only the ExistingTransaction flag is returned for adding funds; no
                            // account number or partner user id is echoed back.
                            orderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "ExistingTransaction", customValue = quanorioResponse.existingTransaction.ToString() });
                            shipToGroupStatus.orderLineStatuses.Add(orderLineStatus);
                            orderEntryResponse.orderStatusInfo.orderStatusDetail.shipToGroupStatuses.Add(shipToGroupStatus);
                            response.orderEntryResponses.Add(orderEntryResponse);

                            // A repeated transaction id reported by the provider yields
                            // FAILOVER_SUCCESS rather than SUCCESS.
                            if (quanorioResponse.existingTransaction)
                            {
                                response.status = PopulateStatus(ErrorFields.FAILOVER_SUCCESS, new Dictionary<string, string>(), true);
                            }
                            else
                            {
                                response.status = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                            }
                        }
                        else
                        {
                            // The mapping appends the provider's description to the detail
                            // messages of the chosen MMS status.
                            response.status = this.GetMarsStatusFromQuanorioResponse(quanorioResponse.code, quanorioResponse.sub_code, quanorioResponse.description);
                        }
                    }
                }
                else
                    response.status = serviceCallStatus;

                // As with account creation, a successful call with a null response returns without
                // an assigned status or order entries.
                return response;
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Calls the Quanorio addFunds operation
        /// </summary>
        /// <param name="quanorioRequest"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private AddFundsResponse InvokeQuanorioForSubmitOrders_AddFunds(AddFundsRequest quanorioRequest, out ServiceStatus serviceCallStatus)
        {
            // Create the Quanorio WS client
            AccountManagementApiWebServiceImplClient quanorioService = null;
            AddFundsResponse quanorioResponse = null;
            // Gives the out parameter a value before anything can throw inside the try.
            serviceCallStatus = new ServiceStatus();

            try
            {
                // The operation name becomes part of the service code, here "Quanorio.addFunds",
                // which selects the ServiceID of the child event.
                this.InitializeProviderEvent(this.marsEvent, "addFunds");
                quanorioService = new AccountManagementApiWebServiceImplClient();

                // Log Entry for SubmitOrders Request
                EventServiceHelper.MakeLogEntry("Sending SubmitOrdersRequest to Quanorio", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, this.MaskSensitiveInfo(SerializeObject(quanorioRequest)), Severity.Informational);

                // Method Call to Quanorio WS
                this.providerEvent.StartDateTime = DateTime.Now;
                // Timing starts just above, so the Complete update right after measures only this
                // addFunds call.
                quanorioResponse = quanorioService.addFunds(quanorioRequest);
				// Recorded before the response log entry so the end time excludes serialization
				// and masking.
				this.UpdateProviderEvent(Mode.Complete);
            
                // Log Entry for SubmitOrders Response
                EventServiceHelper.MakeLogEntry("Received SubmitOrdersResponse from Quanorio", this.providerEvent, AppDomain.CurrentDomain.FriendlyName, this.MaskSensitiveInfo(SerializeObject(quanorioResponse)), Severity.Informational);

                serviceCallStatus = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                
            }
            catch (TimeoutException timeoutException)
            {
                // Timeouts and other exceptions both leave the response null and record the event
                // in Error mode; only the status code differs.
                this.UpdateProviderEvent(Mode.Error);
                serviceCallStatus = PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, timeoutException, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
            }
            catch (Exception ex)
            {
                this.UpdateProviderEvent(Mode.Error);
                serviceCallStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Fatal);
            }
            finally
            {
                // Closing in finally keeps a client from being left open when the call throws.
                CloseClient(quanorioService);
                quanorioService = null;
            }
            return quanorioResponse;
        }
        
        /// <summary>
        /// Closes the Quanorio client, or aborts it when it has faulted or cannot close. A client
        /// that was never created is left alone.
        /// </summary>
        /// <param name="quanorioService"></param>
        private static void CloseClient(AccountManagementApiWebServiceImplClient quanorioService)
        {
            if (quanorioService != null)
            {
                try
                {
                    // Close can throw on a faulted or already closed client; the catch then calls
                    // Abort to tear it down without further messages.
                    quanorioService.Close();
                }
                catch
                {
                    // Abort is the fallback for any exception from Close; it does not rethrow, so
                    // a close failure never changes the call's outcome.
                    quanorioService.Abort();
                }
            }
        }

        /// <summary>
        /// Maps a Quanorio error response to an MMS service status
        /// </summary>
        /// <param name="code"></param>
        /// <param name="subCode"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        private ServiceStatus GetMarsStatusFromQuanorioResponse(int code, string subCode, string description)
        {
            // Chooses an MMS status from the provider's sub_code, then appends the provider's
            // description as a detail message.
            ServiceStatus serviceStatus = null;

            try
            {
                // Matching is exact and case-sensitive; a null or unlisted sub_code falls to the
                // default and yields UNKNOWN_ERROR.
                switch (subCode)
                {
                    // Both sub_codes become SUBSYTEM_EXCEPTION with no template detail, since
                    // false skips the detail part; the provider description becomes the only
                    // detail line.
                    case "ACCESS_DENIED":
                    case "GENERIC_FAILURE":
                        serviceStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, null, false);
                        break;

                    // The account and program id do not belong together, so it is reported as a
                    // participant error rather than a request error.
                    case "ACCOUNT_NUMBER_PROGRAM_ID_MISMATCH":
                        // Client needs to verify account or program id
                        serviceStatus = PopulateStatus(ErrorFields.PARTICIPANT_ERROR, null, false);
                        break;

                    // Every listed sub_code means a field value was rejected and maps to
                    // INVALID_REQUEST; the description added at the end names the specifics.
                    case "BOTH_PARTNER_USER_ID_AND_ACCOUNT_NUMBER":
                    case "CARD_ALREADY_USED":
                    case "CARD_PACKAGE_EXPIRED":
                    case "INVALID_ACCESS_LEVEL":
                    case "INVALID_ACCOUNT_NUMBER":
                    case "INVALID_ADDRESS":
                    case "INVALID_ADDRESS1":
                    case "INVALID_ADDRESS2":
                    case "INVALID_ADDRESS3":
                    case "INVALID_ADDRESS4":
                    case "INVALID_AMOUNT":
                    case "INVALID_BUSINESS_EMAIL":
                    case "INVALID_BUSINESS_PHONE":
                    case "INVALID_CARD_ACCESS_LEVEL":
                    case "INVALID_CARD_PACKAGE_ID":
                    case "INVALID_CITY":
                    case "INVALID_COMMENT":
                    case "INVALID_COUNTRY":
                    case "INVALID_COUNTY":
                    case "INVALID_DATE_OF_BIRTH":
                    case "INVALID_EMAIL_ADDRESS":
                    case "INVALID_FIRST_NAME":
                    case "INVALID_HOME_EMAIL":
                    case "INVALID_HOME_PHONE":
                    case "INVALID_LAST_NAME":
                    case "INVALID_MIDDLE_NAME":
                    case "INVALID_MOBILE_EMAIL":
                    case "INVALID_MOBILE_PHONE":
                    case "INVALID_PARTNER_USER_ID":
                    case "INVALID_PHONE":
                    case "INVALID_POSTAL":
                    case "INVALID_PROGRAM_ID":
                    case "INVALID_PROMOTION_ID":
                    case "INVALID_SSN":
                    case "INVALID_STATE":
                    case "INVALID_SUFFIX_NAME":
                    case "INVALID_TRANSACTION_ID":
                        // Client needs to correct input
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_REQUEST, null, false);
                        break;
                    // Reported as a client billing error with the provider description as the only
                    // detail.
                    case "INSUFFICIENT_FUNDS":
                        serviceStatus = PopulateStatus(ErrorFields.CLIENT_BILLING_ERROR, null, false);
                        break;
                    // Each MISSING_* case passes true and a RequiredFieldName, so the detail holds
                    // the substituted template text followed by the provider description. The
                    // field names are the provider's names, such as address1.
                    case "MISSING_ADDRESS1":
                        Dictionary<string, string> addressParameters = new Dictionary<string, string>();
                        addressParameters.Add("RequiredFieldName", "address1");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, addressParameters, true);
                        break;
                    case "MISSING_AMOUNT":
                        Dictionary<string, string> amountParameters = new Dictionary<string, string>();
                        amountParameters.Add("RequiredFieldName", "amount");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, amountParameters, true);
                        break;
                    case "MISSING_CARD_ACCESS_LEVEL":
                        Dictionary<string, string> accessLevelParameters = new Dictionary<string, string>();
                        accessLevelParameters.Add("RequiredFieldName", "cardAccessLevel");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, accessLevelParameters, true);
                        break;
                    case "MISSING_CARD_PACKAGE_ID":
                        Dictionary<string, string> packageParameters = new Dictionary<string, string>();
                        packageParameters.Add("RequiredFieldName", "cardPackageId");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, packageParameters, true);
                        break;
                    case "MISSING_CITY":
                        Dictionary<string, string> cityParameters = new Dictionary<string, string>();
                        cityParameters.Add("RequiredFieldName", "city");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, cityParameters, true);
                        break;
                    case "MISSING_COMMENT":
                        Dictionary<string, string> commentParameters = new Dictionary<string, string>();
                        commentParameters.Add("RequiredFieldName", "comment");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, commentParameters, true);
                        break;
                    case "MISSING_COUNTRY":
                        Dictionary<string, string> countryParameters = new Dictionary<string, string>();
                        countryParameters.Add("RequiredFieldName", "country");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, countryParameters, true);
                        break;
                    case "MISSING_FIRST_NAME":
                        Dictionary<string, string> firstNameParameters = new Dictionary<string, string>();
                        firstNameParameters.Add("RequiredFieldName", "firstName");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, firstNameParameters, true);
                        break;
                    case "MISSING_HOME_PHONE":
                        Dictionary<string, string> homePhoneParameters = new Dictionary<string, string>();
                        homePhoneParameters.Add("RequiredFieldName", "homePhone");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, homePhoneParameters, true);
                        break;
                    case "MISSING_LAST_NAME":
                        Dictionary<string, string> lastNameParameters = new Dictionary<string, string>();
                        lastNameParameters.Add("RequiredFieldName", "lastName");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, lastNameParameters, true);
                        break;
                    // Either of two fields would satisfy the provider, but only accountNumber is
                    // named as the required field.
                    case "MISSING_PARTNER_USER_ID_OR_ACCOUNT_NUMBER":
                        Dictionary<string, string> accountNumberParameters = new Dictionary<string, string>();
                        accountNumberParameters.Add("RequiredFieldName", "accountNumber");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, accountNumberParameters, true);
                        break;
                    case "MISSING_POSTAL":
                        Dictionary<string, string> postalParameters = new Dictionary<string, string>();
                        postalParameters.Add("RequiredFieldName", "postal");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, postalParameters, true);
                        break;
                    case "MISSING_PROGRAM_ID":
                        Dictionary<string, string> programParameters = new Dictionary<string, string>();
                        programParameters.Add("RequiredFieldName", "program_id");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, programParameters, true);
                        break;
                    case "MISSING_PROMOTION_ID":
                        Dictionary<string, string> promoParameters = new Dictionary<string, string>();
                        promoParameters.Add("RequiredFieldName", "promotion_id");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, promoParameters, true);
                        break;
                    case "MISSING_STATE":
                        Dictionary<string, string> stateParameters = new Dictionary<string, string>();
                        stateParameters.Add("RequiredFieldName", "state");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, stateParameters, true);
                        break;
                    case "MISSING_TRANSACTION_ID":
                        Dictionary<string, string> transactionParameters = new Dictionary<string, string>();
                        transactionParameters.Add("RequiredFieldName", "transaction_id");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, transactionParameters, true);
                        break;
                    // Both processing sub_codes map to FAIL with only the provider description as
                    // detail.
                    case "PROCESSING":
                    case "PROCESSING_FAILED":
                        serviceStatus = PopulateStatus(ErrorFields.FAIL, null, false);
                        break;
                    // Any sub_code not listed above, including null, is reported as UNKNOWN_ERROR.
                    default:
                        serviceStatus = PopulateStatus(ErrorFields.UNKNOWN_ERROR, null, false);
                        break;
                }
                // Runs for every case; DetailedMessage was created by PopulateStatus, and a null
                // description is added as a null entry.
                serviceStatus.DetailedMessage.Add(description);
            }
            catch
            {
                throw;
            }

            return serviceStatus;
        }

        /// <summary>
        /// Gets the numeric status code from an error message of the form code|detail|status
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private long GetStatusCodeFromErrorMessage(string errorMessage)
        {
            // Returns 0 when the message is null, blank or its first part is not a whole number.
            long statusCode = 0;

            try
            {
                // Guards the Split below; a blank constant simply yields 0.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    // For a message shaped like "12|some detail|text" the parts are "12", "some
                    // detail" and "text", and the result is 12.
                    string[] parts = errorMessage.Split(new char[] { '|' });

                    // Split always returns at least one element, so this holds for any non-blank
                    // message; TryParse leaves 0 when the first part is not numeric.
                    if (parts.Length > 0)
                        long.TryParse(parts[0], out statusCode);
                }
            }
            catch
            {
                throw;
            }

            return statusCode;
        }

        /// <summary>
        /// Method to populate the service call status based on error code passed
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="parameters"></param>
        /// <param name="populateDetailedMessage"></param>
        /// <returns></returns>
        private ServiceStatus PopulateStatus(string errorMessage, Dictionary<string, string> parameters, bool populateDetailedMessage)
        {
            int outResult = 0;
            string detailedMessage;
            ServiceStatus serviceCallStatus = null;

            try
            {
                // DetailedMessage is always created, even when no detail is added, so callers can
                // append to it without a null check.
                serviceCallStatus = new ServiceStatus();
                serviceCallStatus.DetailedMessage = new Collection<string>();

                // errorMessage must be non-null, and must hold at least three parts because
                // parts[2] is always read and parts[1] when details are requested; fewer parts
                // throw IndexOutOfRangeException.
                string[] parts = errorMessage.Split(new char[] { '|' });

                if (parts.Length > 0)
                {
                    // A first part that is not an int leaves StatusCode at 0.
                    serviceCallStatus.StatusCode = int.TryParse(parts[0], out outResult) ? outResult : 0;
                    if (populateDetailedMessage)
                    {
                        // The middle part is the detail template; placeholders are written with
                        // braces around a key name.
                        detailedMessage = parts[1];

                        if (parameters != null)
                        {
                            foreach (KeyValuePair<string, string> pair in parameters)
                            {
                                // string.Format with "{0}" returns the key itself, so every
                                // occurrence of the key text is replaced by its value. Example: a
                                // detail such as "{RequiredFieldName} missing" with
                                // RequiredFieldName=PROMOID becomes "{PROMOID} missing".
                                detailedMessage = detailedMessage.Replace(string.Format("{0}", pair.Key), pair.Value);
                                // Braces are removed only inside the loop, so "{PROMOID} missing"
                                // becomes "PROMOID missing", while a null or empty parameter
                                // dictionary leaves the template braces untouched.
                                detailedMessage = detailedMessage.Replace("{", "");
                                detailedMessage = detailedMessage.Replace("}", "");
                            }
                        }

                        // Exactly one detail line is added here; callers may append more, such as
                        // the provider description.
                        serviceCallStatus.DetailedMessage.Add(detailedMessage);
                    }

                    // The third part becomes the short status message.
                    serviceCallStatus.StatusMessage = parts[2];
                }
            }
            catch
            {
                throw;
            }

            return serviceCallStatus;
        }

        /// <summary>
        /// Method to format phone number to the xxx-xxx-xxxx format.
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        private static string FormatPhoneNumber(string phoneNumber)
        {
            // Strips every non-digit first, so "(555) 123-4567" becomes "5551234567". A null
            // phoneNumber throws ArgumentNullException from Regex.Replace.
            string formattedPhoneNumber = Regex.Replace(phoneNumber, @"[^\d]", string.Empty);
            // One match, ending at the last digit, takes greedy groups of up to 3, 3 and 4 digits.
            // For example, "5551234567" gives "555-123-4567", "1234567" gives "123-456-7" and
            // "15551234567" gives "1555-123-4567". An empty digit string is left empty.
            formattedPhoneNumber = Regex.Replace(formattedPhoneNumber, @"(\d{1,3})(\d{0,3})(\d{0,4})$", "$1-$2-$3");
            return formattedPhoneNumber;
        }
		
		/// <summary>
        /// Method to format postal/zip code to remove any after
        /// the dash (-)
        /// </summary>
        /// <param name="postalCode"></param>
        /// <returns></returns>
        private static string FormatPostalCode(string postalCode)
        {
            // Defaults to the input, so a code without a dash is returned unchanged. postalCode
            // must be non-null because IndexOf is called on it.
            string formattedPostalcode = postalCode;
            int dashIndex = postalCode.IndexOf("-");

            // A dash at index 0 is not treated as a separator; "-1234" is returned as given, while
            // "12345-6789" becomes "12345".
            if (dashIndex > 0)
            {
                formattedPostalcode = postalCode.Substring(0, dashIndex).Trim();
            }

            return formattedPostalcode;
        }

        /// <summary>
        /// Method to format the transaction id to have a zero in front of a single digit 
        /// and remove extra characters after the dash (-)
        /// </summary>
        /// <param name="transactionId"></param>
        /// <returns></returns>
        private static string FormatTransactionId(string transactionId)
        {
            // Remove extra transaction charcaters after the dash (-) 
            // Example: 12345-5:2 would become 12345-5
            if (!string.IsNullOrEmpty(transactionId))
            {
                // The id is split on every dash, but only the first two pieces are rebuilt below.
                string[] transactionIdArray = transactionId.Split('-');

                // With no dash the id is returned unchanged; for "12345-7-3" only "12345" and "7"
                // are kept.
                if (transactionIdArray != null && transactionIdArray.Length > 1)
                {
                    string accountId = transactionIdArray[0];
                    string sequenceNumber = transactionIdArray[1];

                    // A one-character sequence is left-padded to two: "12345-7" becomes
                    // "12345-07", while "12345-12" stays as it is.
                    if (!string.IsNullOrEmpty(sequenceNumber) && sequenceNumber.Length == 1)
                    {
                        sequenceNumber = sequenceNumber.PadLeft(2, '0');
                    }

                    // Rebuilds the id from the first two pieces, so "12345-7-3" becomes "12345-07"
                    // and "-7" becomes "-07".
                    transactionId = string.Format("{0}-{1}", accountId, sequenceNumber);
                }
            }

            return transactionId;
        }

        /// <summary>
        /// Blanks configured elements in an XML log message before it is written. Each
        /// ';'-separated entry of the SensitiveInfo app setting reads namespace|path|depth|action.
        /// Input that is not XML is returned unchanged; when no setting exists, or any exception
        /// occurs while masking, the result is an empty string.
        /// </summary>
        private string MaskSensitiveInfo(string message)
        {
            string sensitiveInfo = string.Empty;
            string[] sensitiveList = null;
            string[] sensitiveDetails = null;
            string namespace_name = string.Empty;
            string name = string.Empty;
            string name_level = string.Empty;
            string action = string.Empty;
            string returnXml = string.Empty;
            XElement xml = null;
            
            try
            {
                if (!string.IsNullOrWhiteSpace(message))
                {
                    try
                    {
                        // A parse failure returns the message as given, so non-XML text is logged
                        // without masking.
                        xml = XElement.Parse(message);
                    }
                    catch { return message; }

                    // The reader is used only for its NameTable, which seeds the namespace manager
                    // below.
                    XmlReader reader = XmlReader.Create(new StringReader(message));

                    // The setting is read on every call, so configuration changes apply to the
                    // next log entry.
                    if (ConfigurationManager.AppSettings["SensitiveInfo"] != null)
                        sensitiveInfo = ConfigurationManager.AppSettings["SensitiveInfo"];

                    // When the setting is missing or blank, returnXml is never assigned and the
                    // method returns an empty string.
                    if (!string.IsNullOrWhiteSpace(sensitiveInfo) && reader != null)
                    {
                        XmlNameTable nsTable = reader.NameTable;
                        XmlNamespaceManager nsManager = new XmlNamespaceManager(nsTable);

                        // Example entry "urn:x|Parent/Child|3|CLEAR": namespace, path, depth and
                        // action.
                        sensitiveList = sensitiveInfo.Split(';');

                        if (sensitiveList != null && sensitiveList.Length > 0)
                        {
                            foreach (string item in sensitiveList)
                            {
                                // Entries with fewer than four '|' parts are skipped; parts beyond
                                // the fourth are ignored.
                                sensitiveDetails = item.Split('|');

                                // An entry whose depth is not an integer is skipped by the
                                // TryParse check below.
                                if (sensitiveDetails != null && sensitiveDetails.Length > 3)
                                {
                                    namespace_name = sensitiveDetails[0];
                                    name = sensitiveDetails[1];
                                    name_level = sensitiveDetails[2];
                                    action = sensitiveDetails[3];

                                    int unitDepth = 0;

                                    // Depth counts the element and all of its ancestors: the root
                                    // is 1, its child 2, its grandchild 3.
                                    if (int.TryParse(name_level, out unitDepth))
                                    {
                                        // The prefix "a" is bound to the configured namespace
                                        // before each entry's query, so every path step must be in
                                        // that namespace.
                                        nsManager.AddNamespace("a", namespace_name);
                                        // Prefixes every step after a slash: "Parent/Child"
                                        // becomes "Parent/a:Child", and the query below becomes
                                        // "//a:Parent/a:Child".
                                        name = name.Replace("/", "/a:");

                                        // The leading "//" matches the path anywhere in the
                                        // document, so depth is what narrows the match.
                                        var nodes = xml.XPathSelectElements("//a:" + name, nsManager);

                                        if (nodes != null)
                                        {
                                            // Keeps only matches at the configured depth, so an
                                            // element of the same name nested elsewhere stays
                                            // visible.
                                            var depthNodes = nodes.Where(xe => xe.AncestorsAndSelf().Count().Equals(unitDepth));

                                            foreach (var node in depthNodes)
                                            {
                                                // CLEAR is the only action with an effect; any other
                                                // action text leaves the matched elements as they
                                                // are.
                                                if (node != null && action == "CLEAR")
                                                {
                                                    Clear(node);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The masked tree is written back without an XML declaration.
                        returnXml = xml.ToString();
                    }
                }
            }
            catch { }

            // Holds the masked XML, or an empty string when masking was skipped or an exception
            // was swallowed by the catch above.
            return returnXml;
        }

        /// <summary>
        /// Setting Value on an XElement replaces all of its content, child elements included, with
        /// the empty string; the element tag itself stays in the log.
        /// </summary>
        private void Clear(XElement node)
        {
            if (node != null)
            {
                node.Value = string.Empty;
            }
        }

        /// <summary>
        /// Serializes an object to XML
        /// </summary>
        /// <param name="objToSerialize"></param>
        /// <returns></returns>
        private static string SerializeObject(object objToSerialize)
        {
            XmlSerializer xmlSerializer = null;
            StringWriter sw = null;
            XmlSerializerNamespaces xmlSerializerNameSpace = null;
            string serializedObject = string.Empty;
            

            try
            {
                // A null object yields an empty string, which MaskSensitiveInfo then returns
                // unchanged.
                if (objToSerialize != null)
                {
                    // Serialize Object
                    xmlSerializer = new XmlSerializer(objToSerialize.GetType());
                    xmlSerializerNameSpace = new XmlSerializerNamespaces();
                    // Registering only the empty prefix suppresses the xsi and xsd namespace
                    // declarations XmlSerializer would otherwise add to the root.
                    xmlSerializerNameSpace.Add("", "");
                    sw = new StringWriter();
                    xmlSerializer.Serialize(sw, objToSerialize, xmlSerializerNameSpace);
                    serializedObject = sw.ToString();
                    // Drops the XML declaration by starting at the second '<', which is the root
                    // element, so the text starts at the root's opening tag. Example: a
                    // declaration followed by a newline and the root yields just the root element
                    // onward.
                    serializedObject = serializedObject.Substring(serializedObject.IndexOf('<', 1));
                }
            }
            catch
            {
                throw;
            }

            return serializedObject;
        }

        /// <summary>
        /// Creates a child event of the given parent event
        /// </summary>
        /// <returns></returns>
        private IEvent InitializeEvent(string serviceCode, string clientName, IEvent parentEvent)
        {
            IEvent iEvent = null;

            try
            {
                // The new event is a child: it shares the parent's TransactionID but gets its own
                // EventID.
                iEvent = new MMSEvent();
                // When parentEvent is not an MMSEvent the cast yields null and the child is
                // recorded without a parent.
                iEvent.ParentEvent = parentEvent as MMSEvent;
                iEvent.EventID = Guid.NewGuid();
                // parentEvent must be non-null, because its TransactionID is read here.
                iEvent.TransactionID = parentEvent.TransactionID;
                // The ServiceID is looked up from the service code, so each remote operation is
                // recorded under its own service.
                iEvent.ServiceID = EventServiceHelper.GetServiceIdFromServiceCode(serviceCode);
                iEvent.ClientName = clientName;
                // This start time is what the first CreateEvent records; the invoke methods later
                // overwrite it just before the remote call.
                iEvent.StartDateTime = DateTime.Now;
                iEvent.Mode = Mode.Normal;
            }
            catch
            {
                throw;
            }

            return iEvent;
        }

        /// <summary>
        /// Creates and records the event for a call to Quanorio
        /// </summary>
        /// <param name="parentEvent"></param>
        /// <param name="operationName"></param>
        private void InitializeProviderEvent(IEvent parentEvent, string operationName)
        {
            try
            {
                // The service code is "Quanorio." plus the operation name, for example
                // "Quanorio.createAccount". The client name always comes from marsEvent, whatever
                // parent is passed.
                this.providerEvent = this.InitializeEvent("Quanorio." + operationName, this.marsEvent.ClientName, parentEvent);
                // Records the event immediately in Normal mode; UpdateProviderEvent records the
                // same event again when the call ends.
                EventServiceHelper.CreateEvent(this.providerEvent as MMSEvent);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Called by the invoke methods once the remote call ends, with Complete on success or
        /// Error in a catch block; providerEvent must already exist.
        /// </summary>
        private void UpdateProviderEvent(Mode mode)
        {
            try
            {
                // The end time is taken here, so the recorded duration runs from the StartDateTime
                // set before the call to this point.
                this.providerEvent.EndDateTime = System.DateTime.Now;
                this.providerEvent.Mode = mode;
                // The same event object, with the same EventID, is passed to CreateEvent a second
                // time, now carrying the end time and final mode.
                EventServiceHelper.CreateEvent(this.providerEvent as MMSEvent);
            }
            catch
            {
                throw;
            }
        }        


        #endregion

        /// <summary>
        /// The finalizer passes false because managed objects may already have been collected when
        /// it runs.
        /// </summary>
        ~QuanorioOrderService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Passing true marks the instance as disposed; suppressing finalization keeps the
        /// finalizer from running later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overriders should dispose their own resources and then call this base method.
        /// </summary>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            // Guards against repeated calls; only the first call changes the flag.
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
    }
}
