namespace EmailParserUI.EmailParserBackendOnlinePublic {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseStatus", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackendOnlinePublic")]
    public enum LicenseStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        on_trial = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        subscribed = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        expired = 2,
    }
}

namespace EmailParserUI.EmailParserBackendOnlinePublic {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EmailParserBackendOnlinePublic.EmailParserBackendOnlinePublicContract")]
    public interface EmailParserBackendOnlinePublicContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/CreateUser", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/CreateUserResponse")]
        void CreateUser(string full_name, string company, string email_address, string password, string extra_data);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/CreateUser", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/CreateUserResponse")]
        System.IAsyncResult BeginCreateUser(string full_name, string company, string email_address, string password, string extra_data, System.AsyncCallback callback, object asyncState);
        
        void EndCreateUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/ConfirmUser", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/ConfirmUserResponse")]
        void ConfirmUser(string email_address, string confirmation_code);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/ConfirmUser", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/ConfirmUserResponse")]
        System.IAsyncResult BeginConfirmUser(string email_address, string confirmation_code, System.AsyncCallback callback, object asyncState);
        
        void EndConfirmUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/SendPasswordResetMail", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/SendPasswordResetMailRe" +
            "sponse")]
        void SendPasswordResetMail(string email_address);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/SendPasswordResetMail", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/SendPasswordResetMailRe" +
            "sponse")]
        System.IAsyncResult BeginSendPasswordResetMail(string email_address, System.AsyncCallback callback, object asyncState);
        
        void EndSendPasswordResetMail(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/ResetPassword", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/ResetPasswordResponse")]
        void ResetPassword(string code, string new_password, string email_address);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/ResetPassword", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/ResetPasswordResponse")]
        System.IAsyncResult BeginResetPassword(string code, string new_password, string email_address, System.AsyncCallback callback, object asyncState);
        
        void EndResetPassword(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/ChangePassword", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/ChangePasswordResponse" +
            "")]
        void ChangePassword(string email_address, string existing_password, string new_password, string aws_cognito_access_token);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/ChangePassword", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/ChangePasswordResponse" +
            "")]
        System.IAsyncResult BeginChangePassword(string email_address, string existing_password, string new_password, string aws_cognito_access_token, System.AsyncCallback callback, object asyncState);
        
        void EndChangePassword(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/DeleteUser", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/DeleteUserResponse")]
        void DeleteUser(string email_address, string password, string aws_cognito_access_token);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/DeleteUser", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/DeleteUserResponse")]
        System.IAsyncResult BeginDeleteUser(string email_address, string password, string aws_cognito_access_token, System.AsyncCallback callback, object asyncState);
        
        void EndDeleteUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetLicenseStatus", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetLicenseStatusRespon" +
            "se")]
        System.Tuple<LicenseStatus, int> GetLicenseStatus(string email_address, string aws_cognito_access_token);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetLicenseStatus", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetLicenseStatusRespon" +
            "se")]
        System.IAsyncResult BeginGetLicenseStatus(string email_address, string aws_cognito_access_token, System.AsyncCallback callback, object asyncState);
        
        System.Tuple<LicenseStatus, int> EndGetLicenseStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetBackendVersion", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetBackendVersionRespo" +
            "nse")]
        int GetBackendVersion();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetBackendVersion", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetBackendVersionRespo" +
            "nse")]
        System.IAsyncResult BeginGetBackendVersion(System.AsyncCallback callback, object asyncState);
        
        int EndGetBackendVersion(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetSubscriptionManagingURL", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetSubscriptionMana" +
            "gingURLResponse")]
        string GetSubscriptionManagingURL(string email_address, string aws_cognito_access_token);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetSubscriptionManagingURL", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetSubscriptionMana" +
            "gingURLResponse")]
        System.IAsyncResult BeginGetSubscriptionManagingURL(string email_address, string aws_cognito_access_token, System.AsyncCallback callback, object asyncState);
        
        string EndGetSubscriptionManagingURL(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetSubscribeURL", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetSubscribeURLResponse")]
        string GetSubscribeURL(string email_address, string aws_cognito_access_token);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetSubscribeURL", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/GetSubscribeURLResponse")]
        System.IAsyncResult BeginGetSubscribeURL(string email_address, string aws_cognito_access_token, System.AsyncCallback callback, object asyncState);
        
        string EndGetSubscribeURL(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/HasNoSettings", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/HasNoSettingsResponse" +
            "")]
        bool HasNoSettings(string email_address, string aws_cognito_access_token);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/EmailParserBackendOnlinePublicContract/HasNoSettings", ReplyAction="http://tempuri.org/EmailParserBackendOnlinePublicContract/HasNoSettingsResponse" +
            "")]
        System.IAsyncResult BeginHasNoSettings(string email_address, string aws_cognito_access_token, System.AsyncCallback callback, object asyncState);
        
        bool EndHasNoSettings(System.IAsyncResult result);
    }
}
