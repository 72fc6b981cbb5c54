// Stand-in for Quanorio's account-management SOAP service, which is not to be had here. It
// self-hosts the contract from src/ (IAccountManagementApiWebServiceImpl, same message contracts
// and serializer) over basicHttpBinding at the address of the provider's client endpoint in
// src/App.config, and serves the two operations that the provider calls, createAccount and
// addFunds, against accounts kept in memory. The other operations answer a fault.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Threading;
using Quanorio;

namespace QuanorioService
{
    public class Account
    {
        public string Number { get; set; }
        public string PartnerUserId { get; set; }
        public long Balance { get; set; }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AccountManagementService : IAccountManagementApiWebServiceImpl
    {
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        // The account of each operation's transaction_id, so that a replay changes nothing.
        private readonly Dictionary<string, Account> transactions = new Dictionary<string, Account>();
        private long lastAccountNumber = 7000000000;

        public createAccountResponse1 createAccount(createAccountRequest1 request)
        {
            CreateAccountRequest r = request.createAccountRequest;
            Registration registration = r.registation ?? new Registration();
            CreateAccountResponse response = new CreateAccountResponse();
            bool existingTransaction;
            Account account = this.Apply("createAccount", response, r.transaction_id, r.load,
                Missing(r.program_id, "PROGRAM_ID") ?? Missing(r.promotion_id, "PROMOTION_ID") ?? Missing(r.transaction_id, "TRANSACTION_ID") ??
                Missing(r.partner_user_id, "PARTNER_USER_ID_OR_ACCOUNT_NUMBER") ?? Missing(registration.firstName, "FIRST_NAME") ??
                Missing(registration.lastName, "LAST_NAME") ?? InvalidAmount(r.load),
                () => this.accounts[r.partner_user_id] = new Account { Number = (++this.lastAccountNumber).ToString(), PartnerUserId = r.partner_user_id },
                out existingTransaction);
            if (account != null)
            {
                response.existingTransaction = existingTransaction;
                response.accountNumber = account.Number;
                response.partner_user_id = account.PartnerUserId;
            }
            return new createAccountResponse1 { createAccountReturn = response };
        }

        public addFundsResponse1 addFunds(addFundsRequest1 request)
        {
            AddFundsRequest r = request.addFundsRequest;
            AddFundsResponse response = new AddFundsResponse();
            bool existingTransaction;
            this.Apply("addFunds", response, r.transaction_id, r.load,
                Missing(r.program_id, "PROGRAM_ID") ?? Missing(r.promotion_id, "PROMOTION_ID") ?? Missing(r.transaction_id, "TRANSACTION_ID") ??
                Missing(r.partner_user_id, "PARTNER_USER_ID_OR_ACCOUNT_NUMBER") ?? (r.load == null ? "MISSING_AMOUNT" : InvalidAmount(r.load)) ??
                (this.accounts.ContainsKey(r.partner_user_id) ? null : "INVALID_PARTNER_USER_ID"),
                () => this.accounts[r.partner_user_id],
                out existingTransaction);
            response.existingTransaction = existingTransaction;
            return new addFundsResponse1 { addFundsReturn = response };
        }

        /// <summary>
        /// Answers the first error with a non-zero code; else answers a transaction_id that this
        /// operation has seen before with its earlier account and changes nothing; else takes the
        /// account from open and credits the load to it.
        /// </summary>
        private Account Apply(string operation, ServiceResponse response, string transactionId, Load load, string error, Func<Account> open, out bool existingTransaction)
        {
            Account account = null;
            existingTransaction = false;
            if (error != null)
            {
                response.code = 1;
                response.sub_code = error;
                response.description = "Request rejected: " + error.Replace('_', ' ').ToLowerInvariant() + ".";
            }
            else if (!(existingTransaction = this.transactions.TryGetValue(operation + " " + transactionId, out account)))
            {
                account = open();
                account.Balance += load == null ? 0 : load.amount;
                this.transactions.Add(operation + " " + transactionId, account);
            }
            Console.WriteLine("{0} {1}: {2}", operation, transactionId, error ?? string.Format("account {0} of {1}, balance {2}{3}",
                account.Number, account.PartnerUserId, account.Balance, existingTransaction ? " (existing transaction)" : string.Empty));
            return account;
        }

        private static string Missing(string value, string field)
        {
            return string.IsNullOrEmpty(value) ? "MISSING_" + field : null;
        }

        private static string InvalidAmount(Load load)
        {
            return load != null && load.amount <= 0 ? "INVALID_AMOUNT" : null;
        }

        public createBulkOrderResponse1 createBulkOrder(createBulkOrderRequest1 request) { throw new FaultException("createBulkOrder is not served by the stand-in."); }
        public withdrawResponse1 withdraw(withdrawRequest1 request) { throw new FaultException("withdraw is not served by the stand-in."); }
        public updateAccountStatusResponse1 updateAccountStatus(updateAccountStatusRequest1 request) { throw new FaultException("updateAccountStatus is not served by the stand-in."); }
        public updateRegistrationResponse1 updateRegistration(updateRegistrationRequest1 request) { throw new FaultException("updateRegistration is not served by the stand-in."); }
        public linkCardResponse1 linkCard(linkCardRequest1 request) { throw new FaultException("linkCard is not served by the stand-in."); }
        public getRequestStatusResponse getRequestStatus(getRequestStatusRequest request) { throw new FaultException("getRequestStatus is not served by the stand-in."); }
        public createPackageResponse1 createPackage(createPackageRequest1 request) { throw new FaultException("createPackage is not served by the stand-in."); }
        public activationStatusInquiryResponse1 activationStatusInquiry(activationStatusInquiryRequest1 request) { throw new FaultException("activationStatusInquiry is not served by the stand-in."); }
        public assignPackageResponse1 assignPackage(assignPackageRequest1 request) { throw new FaultException("assignPackage is not served by the stand-in."); }
        public setPinResponse setPin(setPinRequest1 request) { throw new FaultException("setPin is not served by the stand-in."); }
    }

    public static class Program
    {
        /// <summary>
        /// Opens the stand-in at the address of the client endpoint in this process's config file.
        /// </summary>
        public static ServiceHost Start()
        {
            ClientSection client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            ServiceHost host = new ServiceHost(new AccountManagementService());
            host.AddServiceEndpoint(typeof(IAccountManagementApiWebServiceImpl), new BasicHttpBinding(), client.Endpoints[0].Address);
            host.Open();
            return host;
        }

        public static void Main()
        {
            using (ServiceHost host = Start())
            {
                Console.WriteLine("Quanorio stand-in listening on {0}; Enter stops it.", host.Description.Endpoints[0].Address);
                // With no console input (started in the background), it runs until it is killed.
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }
    }
}
