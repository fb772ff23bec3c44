namespace EmailParserUI.ApiClient.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GoogleOAuthState", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum GoogleOAuthState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        not_authorized = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        waiting_from_authorization_in_browser = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        busy_checking_authorization = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        no_refresh_token = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        authorized = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        error = 5,
    }
}
