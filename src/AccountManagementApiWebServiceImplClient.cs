namespace Quanorio {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AccountManagementApiWebServiceImplClient : System.ServiceModel.ClientBase<IAccountManagementApiWebServiceImpl>, IAccountManagementApiWebServiceImpl {

        public AccountManagementApiWebServiceImplClient() {
        }

        public AccountManagementApiWebServiceImplClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public AccountManagementApiWebServiceImplClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AccountManagementApiWebServiceImplClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public AccountManagementApiWebServiceImplClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createAccountResponse1 IAccountManagementApiWebServiceImpl.createAccount(createAccountRequest1 request) {
            return base.Channel.createAccount(request);
        }
        
        public CreateAccountResponse createAccount(CreateAccountRequest createAccountRequest) {
            createAccountRequest1 inValue = new createAccountRequest1();
            inValue.createAccountRequest = createAccountRequest;
            createAccountResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).createAccount(inValue);
            return retVal.createAccountReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createBulkOrderResponse1 IAccountManagementApiWebServiceImpl.createBulkOrder(createBulkOrderRequest1 request) {
            return base.Channel.createBulkOrder(request);
        }
        
        public CreateBulkOrderResponse createBulkOrder(CreateBulkOrderRequest createBulkOrderRequest) {
            createBulkOrderRequest1 inValue = new createBulkOrderRequest1();
            inValue.createBulkOrderRequest = createBulkOrderRequest;
            createBulkOrderResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).createBulkOrder(inValue);
            return retVal.createBulkOrderReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        withdrawResponse1 IAccountManagementApiWebServiceImpl.withdraw(withdrawRequest1 request) {
            return base.Channel.withdraw(request);
        }
        
        public withdrawResponse withdraw(withdrawRequest withdrawRequest) {
            withdrawRequest1 inValue = new withdrawRequest1();
            inValue.withdrawRequest = withdrawRequest;
            withdrawResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).withdraw(inValue);
            return retVal.withdrawReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateAccountStatusResponse1 IAccountManagementApiWebServiceImpl.updateAccountStatus(updateAccountStatusRequest1 request) {
            return base.Channel.updateAccountStatus(request);
        }
        
        public UpdateAccountStatusResponse updateAccountStatus(UpdateAccountStatusRequest updateAccountStatusRequest) {
            updateAccountStatusRequest1 inValue = new updateAccountStatusRequest1();
            inValue.updateAccountStatusRequest = updateAccountStatusRequest;
            updateAccountStatusResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).updateAccountStatus(inValue);
            return retVal.updateAccountStatusReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateRegistrationResponse1 IAccountManagementApiWebServiceImpl.updateRegistration(updateRegistrationRequest1 request) {
            return base.Channel.updateRegistration(request);
        }

        public UpdateRegistrationResponse updateRegistration(UpdateRegistrationRequest updateRegistrationRequest) {
            updateRegistrationRequest1 inValue = new updateRegistrationRequest1();
            inValue.updateRegistrationRequest = updateRegistrationRequest;
            updateRegistrationResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).updateRegistration(inValue);
            return retVal.updateRegistrationReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addFundsResponse1 IAccountManagementApiWebServiceImpl.addFunds(addFundsRequest1 request) {
            return base.Channel.addFunds(request);
        }
        
        public AddFundsResponse addFunds(AddFundsRequest addFundsRequest) {
            addFundsRequest1 inValue = new addFundsRequest1();
            inValue.addFundsRequest = addFundsRequest;
            addFundsResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).addFunds(inValue);
            return retVal.addFundsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        linkCardResponse1 IAccountManagementApiWebServiceImpl.linkCard(linkCardRequest1 request) {
            return base.Channel.linkCard(request);
        }
        
        public LinkCardResponse linkCard(LinkCardRequest linkCardRequest) {
            linkCardRequest1 inValue = new linkCardRequest1();
            inValue.linkCardRequest = linkCardRequest;
            linkCardResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).linkCard(inValue);
            return retVal.linkCardReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRequestStatusResponse IAccountManagementApiWebServiceImpl.getRequestStatus(getRequestStatusRequest request) {
            return base.Channel.getRequestStatus(request);
        }
        
        public ServiceResponse getRequestStatus(ServiceRequest serviceRequest) {
            getRequestStatusRequest inValue = new getRequestStatusRequest();
            inValue.serviceRequest = serviceRequest;
            getRequestStatusResponse retVal = ((IAccountManagementApiWebServiceImpl)(this)).getRequestStatus(inValue);
            return retVal.serviceReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createPackageResponse1 IAccountManagementApiWebServiceImpl.createPackage(createPackageRequest1 request) {
            return base.Channel.createPackage(request);
        }
        
        public CreatePackageResponse createPackage(CreatePackageRequest createPackageRequest) {
            createPackageRequest1 inValue = new createPackageRequest1();
            inValue.createPackageRequest = createPackageRequest;
            createPackageResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).createPackage(inValue);
            return retVal.createPackageReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        activationStatusInquiryResponse1 IAccountManagementApiWebServiceImpl.activationStatusInquiry(activationStatusInquiryRequest1 request) {
            return base.Channel.activationStatusInquiry(request);
        }
        
        public activationStatusInquiryResponse activationStatusInquiry(activationStatusInquiryRequest activationStatusInquiryRequest) {
            activationStatusInquiryRequest1 inValue = new activationStatusInquiryRequest1();
            inValue.activationStatusInquiryRequest = activationStatusInquiryRequest;
            activationStatusInquiryResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).activationStatusInquiry(inValue);
            return retVal.activationStatusInquiryReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        assignPackageResponse1 IAccountManagementApiWebServiceImpl.assignPackage(assignPackageRequest1 request) {
            return base.Channel.assignPackage(request);
        }
        
        public AssignPackageResponse assignPackage(AssignPackageRequest assignPackageRequest) {
            assignPackageRequest1 inValue = new assignPackageRequest1();
            inValue.assignPackageRequest = assignPackageRequest;
            assignPackageResponse1 retVal = ((IAccountManagementApiWebServiceImpl)(this)).assignPackage(inValue);
            return retVal.assignPackageReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setPinResponse IAccountManagementApiWebServiceImpl.setPin(setPinRequest1 request) {
            return base.Channel.setPin(request);
        }

        public UpdateAccountStatusResponse setPin(SetPinRequest setPinRequest) {
            setPinRequest1 inValue = new setPinRequest1();
            inValue.setPinRequest = setPinRequest;
            setPinResponse retVal = ((IAccountManagementApiWebServiceImpl)(this)).setPin(inValue);
            return retVal.setPinReturn;
        }
    }
}
