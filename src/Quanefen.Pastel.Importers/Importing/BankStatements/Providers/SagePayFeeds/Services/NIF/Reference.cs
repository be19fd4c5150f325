namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.Services.NIF {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="Services.NIF.INIWS_NIF")]
    public interface INIWS_NIF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestActionDate", ReplyAction="http://tempuri.org/INIWS_NIF/RequestActionDateResponse")]
        string RequestActionDate(string ServiceKey, string Date, string Instruction, string ForwardActionDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestInterimMerchantStatement", ReplyAction="http://tempuri.org/INIWS_NIF/RequestInterimMerchantStatementResponse")]
        string RequestInterimMerchantStatement(string ServiceKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestMerchantStatement", ReplyAction="http://tempuri.org/INIWS_NIF/RequestMerchantStatementResponse")]
        string RequestMerchantStatement(string ServiceKey, string FromActionDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RetrieveMerchantStatement", ReplyAction="http://tempuri.org/INIWS_NIF/RetrieveMerchantStatementResponse")]
        string RetrieveMerchantStatement(string ServiceKey, string PollingId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestTransactionTypes", ReplyAction="http://tempuri.org/INIWS_NIF/RequestTransactionTypesResponse")]
        string RequestTransactionTypes(string ServiceKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RetrieveTransactionTypes", ReplyAction="http://tempuri.org/INIWS_NIF/RetrieveTransactionTypesResponse")]
        string RetrieveTransactionTypes(string ServiceKey, string PollingId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/LegacyCompactBatchFileUpload", ReplyAction="http://tempuri.org/INIWS_NIF/LegacyCompactBatchFileUploadResponse")]
        string LegacyCompactBatchFileUpload(string UserName, string Password, string PIN, string File, string ProcessAsLegacy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/LegacyBatchFileUpload", ReplyAction="http://tempuri.org/INIWS_NIF/LegacyBatchFileUploadResponse")]
        string LegacyBatchFileUpload(string UserName, string Password, string PIN, string File, string ProcessAsLegacy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/BatchFileUpload", ReplyAction="http://tempuri.org/INIWS_NIF/BatchFileUploadResponse")]
        string BatchFileUpload(string ServiceKey, string File);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestFileUploadReport", ReplyAction="http://tempuri.org/INIWS_NIF/RequestFileUploadReportResponse")]
        string RequestFileUploadReport(string ServiceKey, string FileToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestCombinedUploadReportForDate", ReplyAction="http://tempuri.org/INIWS_NIF/RequestCombinedUploadReportForDateResponse")]
        string RequestCombinedUploadReportForDate(string ServiceKey, string Date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestCreditDataReport", ReplyAction="http://tempuri.org/INIWS_NIF/RequestCreditDataReportResponse")]
        string[] RequestCreditDataReport(string ServiceKey, string FileToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestAVSReport", ReplyAction="http://tempuri.org/INIWS_NIF/RequestAVSReportResponse")]
        string RequestAVSReport(string ServiceKey, string FileToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestPayNowInvoice", ReplyAction="http://tempuri.org/INIWS_NIF/RequestPayNowInvoiceResponse")]
        string RequestPayNowInvoice(string serviceKey, string fileToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/IsValidServiceKey", ReplyAction="http://tempuri.org/INIWS_NIF/IsValidServiceKeyResponse")]
        string[] IsValidServiceKey(string MethodKey, string ServiceKey, string InstructionCode, int SofwareVendorCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/AccountServiceKeys", ReplyAction="http://tempuri.org/INIWS_NIF/AccountServiceKeysResponse")]
        string[] AccountServiceKeys(string MethodKey, string AccountNo, int SoftwareVendorCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/MerchantStatementSourceStatus", ReplyAction="http://tempuri.org/INIWS_NIF/MerchantStatementSourceStatusResponse")]
        MerchantStatementSourceStatusResponse MerchantStatementSourceStatus(string ServiceKey, string Date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INIWS_NIF/RequestDebitBatchUnauthorised", ReplyAction="http://tempuri.org/INIWS_NIF/RequestDebitBatchUnauthorisedResponse")]
        string RequestDebitBatchUnauthorised(string ServiceKey, string Date);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class NIWS_NIFClient : System.ServiceModel.ClientBase<Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.Services.NIF.INIWS_NIF>, Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.Services.NIF.INIWS_NIF {
        
        public NIWS_NIFClient() {
        }
        
        public NIWS_NIFClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string RequestActionDate(string ServiceKey, string Date, string Instruction, string ForwardActionDate) {
            return base.Channel.RequestActionDate(ServiceKey, Date, Instruction, ForwardActionDate);
        }
        
        public string RequestInterimMerchantStatement(string ServiceKey) {
            return base.Channel.RequestInterimMerchantStatement(ServiceKey);
        }
        
        public string RequestMerchantStatement(string ServiceKey, string FromActionDate) {
            return base.Channel.RequestMerchantStatement(ServiceKey, FromActionDate);
        }
        
        public string RetrieveMerchantStatement(string ServiceKey, string PollingId) {
            return base.Channel.RetrieveMerchantStatement(ServiceKey, PollingId);
        }
        
        public string RequestTransactionTypes(string ServiceKey) {
            return base.Channel.RequestTransactionTypes(ServiceKey);
        }
        
        public string RetrieveTransactionTypes(string ServiceKey, string PollingId) {
            return base.Channel.RetrieveTransactionTypes(ServiceKey, PollingId);
        }
        
        public string LegacyCompactBatchFileUpload(string UserName, string Password, string PIN, string File, string ProcessAsLegacy) {
            return base.Channel.LegacyCompactBatchFileUpload(UserName, Password, PIN, File, ProcessAsLegacy);
        }
        
        public string LegacyBatchFileUpload(string UserName, string Password, string PIN, string File, string ProcessAsLegacy) {
            return base.Channel.LegacyBatchFileUpload(UserName, Password, PIN, File, ProcessAsLegacy);
        }
        
        public string BatchFileUpload(string ServiceKey, string File) {
            return base.Channel.BatchFileUpload(ServiceKey, File);
        }
        
        public string RequestFileUploadReport(string ServiceKey, string FileToken) {
            return base.Channel.RequestFileUploadReport(ServiceKey, FileToken);
        }
        
        public string RequestCombinedUploadReportForDate(string ServiceKey, string Date) {
            return base.Channel.RequestCombinedUploadReportForDate(ServiceKey, Date);
        }
        
        public string[] RequestCreditDataReport(string ServiceKey, string FileToken) {
            return base.Channel.RequestCreditDataReport(ServiceKey, FileToken);
        }
        
        public string RequestAVSReport(string ServiceKey, string FileToken) {
            return base.Channel.RequestAVSReport(ServiceKey, FileToken);
        }
        
        public string RequestPayNowInvoice(string serviceKey, string fileToken) {
            return base.Channel.RequestPayNowInvoice(serviceKey, fileToken);
        }
        
        public string[] IsValidServiceKey(string MethodKey, string ServiceKey, string InstructionCode, int SofwareVendorCode) {
            return base.Channel.IsValidServiceKey(MethodKey, ServiceKey, InstructionCode, SofwareVendorCode);
        }
        
        public string[] AccountServiceKeys(string MethodKey, string AccountNo, int SoftwareVendorCode) {
            return base.Channel.AccountServiceKeys(MethodKey, AccountNo, SoftwareVendorCode);
        }
        
        public MerchantStatementSourceStatusResponse MerchantStatementSourceStatus(string ServiceKey, string Date) {
            return base.Channel.MerchantStatementSourceStatus(ServiceKey, Date);
        }
        
        public string RequestDebitBatchUnauthorised(string ServiceKey, string Date) {
            return base.Channel.RequestDebitBatchUnauthorised(ServiceKey, Date);
        }
    }
}

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.Services.NIF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MerchantStatementSourceStatusResponse", Namespace="http://schemas.datacontract.org/2004/07/NC.DG.TMS.C.WCF.NIWS")]
    [System.SerializableAttribute()]
    public partial class MerchantStatementSourceStatusResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CreditCardsProcessedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ErrorCodeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CreditCardsProcessed {
            get {
                return this.CreditCardsProcessedField;
            }
            set {
                if ((this.CreditCardsProcessedField.Equals(value) != true)) {
                    this.CreditCardsProcessedField = value;
                    this.RaisePropertyChanged("CreditCardsProcessed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorCode {
            get {
                return this.ErrorCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ErrorCodeField, value) != true)) {
                    this.ErrorCodeField = value;
                    this.RaisePropertyChanged("ErrorCode");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
