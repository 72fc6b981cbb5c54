namespace Quanorio {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:quanorio:accountmanagement")]
    [System.ServiceModel.XmlSerializerFormatAttribute()]
    public interface IAccountManagementApiWebServiceImpl {
        
        [System.ServiceModel.OperationContractAttribute()]
        createAccountResponse1 createAccount(createAccountRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        createBulkOrderResponse1 createBulkOrder(createBulkOrderRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        withdrawResponse1 withdraw(withdrawRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        updateAccountStatusResponse1 updateAccountStatus(updateAccountStatusRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        updateRegistrationResponse1 updateRegistration(updateRegistrationRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        addFundsResponse1 addFunds(addFundsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        linkCardResponse1 linkCard(linkCardRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        getRequestStatusResponse getRequestStatus(getRequestStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        createPackageResponse1 createPackage(createPackageRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        activationStatusInquiryResponse1 activationStatusInquiry(activationStatusInquiryRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        assignPackageResponse1 assignPackage(assignPackageRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute()]
        setPinResponse setPin(setPinRequest1 request);
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class createAccountRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public CreateAccountRequest createAccountRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class createAccountResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public CreateAccountResponse createAccountReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class createBulkOrderRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public CreateBulkOrderRequest createBulkOrderRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class createBulkOrderResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public CreateBulkOrderResponse createBulkOrderReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class withdrawRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public withdrawRequest withdrawRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class withdrawResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public withdrawResponse withdrawReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateAccountStatusRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public UpdateAccountStatusRequest updateAccountStatusRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateAccountStatusResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public UpdateAccountStatusResponse updateAccountStatusReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateRegistrationRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public UpdateRegistrationRequest updateRegistrationRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateRegistrationResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public UpdateRegistrationResponse updateRegistrationReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class addFundsRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public AddFundsRequest addFundsRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class addFundsResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public AddFundsResponse addFundsReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class linkCardRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public LinkCardRequest linkCardRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class linkCardResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public LinkCardResponse linkCardReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getRequestStatusRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public ServiceRequest serviceRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getRequestStatusResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public ServiceResponse serviceReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class createPackageRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public CreatePackageRequest createPackageRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class createPackageResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public CreatePackageResponse createPackageReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class activationStatusInquiryRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public activationStatusInquiryRequest activationStatusInquiryRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class activationStatusInquiryResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public activationStatusInquiryResponse activationStatusInquiryReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class assignPackageRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public AssignPackageRequest assignPackageRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class assignPackageResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public AssignPackageResponse assignPackageReturn;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setPinRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public SetPinRequest setPinRequest;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setPinResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute()]
        public UpdateAccountStatusResponse setPinReturn;
    }
    
    public partial class ServiceRequest {
    }
    
    public partial class ServiceResponse {
        
        public int code { get; set; }
        
        public string sub_code { get; set; }
        
        public string description { get; set; }
    }
    
    public partial class CreateAccountRequest : ServiceRequest {
        
        public string program_id { get; set; }
        
        public string promotion_id { get; set; }
        
        public string transaction_id { get; set; }
        
        public string accessLevel { get; set; }
        
        public string partner_user_id { get; set; }
        
        public Registration registation { get; set; }
        
        public Load load { get; set; }
    }
    
    public partial class AddFundsRequest : ServiceRequest {
        
        public string program_id { get; set; }
        
        public string promotion_id { get; set; }
        
        public string transaction_id { get; set; }
        
        public string partner_user_id { get; set; }
        
        public Load load { get; set; }
    }
    
    public partial class Registration {
        
        public string firstName { get; set; }
        
        public string middleName { get; set; }
        
        public string lastName { get; set; }
        
        public string suffixName { get; set; }
        
        public string homeEmail { get; set; }
        
        public string address1 { get; set; }
        
        public string address2 { get; set; }
        
        public string address3 { get; set; }
        
        public string address4 { get; set; }
        
        public string city { get; set; }
        
        public string state { get; set; }
        
        public string postal { get; set; }
        
        public string country { get; set; }
        
        public string homePhone { get; set; }
        
        public string businessPhone { get; set; }
        
        public string mobilePhone { get; set; }
    }
    
    public partial class Load {
        
        public long amount { get; set; }
        
        public string comment { get; set; }
    }
    
    public partial class CreateAccountResponse : ServiceResponse {
        
        public bool existingTransaction { get; set; }
        
        public string accountNumber { get; set; }
        
        public string partner_user_id { get; set; }
    }
    
    public partial class AddFundsResponse : ServiceResponse {
        
        public bool existingTransaction { get; set; }
    }
    
    public partial class CreateBulkOrderRequest : ServiceRequest {
    }
    
    public partial class withdrawRequest : ServiceRequest {
    }
    
    public partial class UpdateAccountStatusRequest : ServiceRequest {
    }
    
    public partial class UpdateRegistrationRequest : ServiceRequest {
    }
    
    public partial class LinkCardRequest : ServiceRequest {
    }
    
    public partial class CreatePackageRequest : ServiceRequest {
    }
    
    public partial class activationStatusInquiryRequest : ServiceRequest {
    }
    
    public partial class AssignPackageRequest : ServiceRequest {
    }
    
    public partial class SetPinRequest : ServiceRequest {
    }
    
    public partial class CreateBulkOrderResponse : ServiceResponse {
    }
    
    public partial class withdrawResponse : ServiceResponse {
    }
    
    public partial class UpdateAccountStatusResponse : ServiceResponse {
    }
    
    public partial class UpdateRegistrationResponse : ServiceResponse {
    }
    
    public partial class LinkCardResponse : ServiceResponse {
    }
    
    public partial class CreatePackageResponse : ServiceResponse {
    }
    
    public partial class activationStatusInquiryResponse : ServiceResponse {
    }
    
    public partial class AssignPackageResponse : ServiceResponse {
    }
}
