namespace EmailParserUI.Backend {
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Backend.EmailParserBackendContract")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface EmailParserBackendContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CheckOAuthGmail", ReplyAction="http://tempuri.org/EmailParserBackendContract/CheckOAuthGmailResponse")]
        EmailParserUI.Backend.GoogleOAuthState CheckOAuthGmail(EmailParserUI.Backend.EmailSourceGmail email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CheckOAuthGmail", ReplyAction="http://tempuri.org/EmailParserBackendContract/CheckOAuthGmailResponse")]
        System.Threading.Tasks.Task<EmailParserUI.Backend.GoogleOAuthState> CheckOAuthGmailAsync(EmailParserUI.Backend.EmailSourceGmail email_source);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CheckOAuthGoogleSheets", ReplyAction="http://tempuri.org/EmailParserBackendContract/CheckOAuthGoogleSheetsResponse")]
        EmailParserUI.Backend.GoogleOAuthState CheckOAuthGoogleSheets(EmailParserUI.Backend.ActionInsertToGoogleSheet action_google_sheet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CheckOAuthGoogleSheets", ReplyAction="http://tempuri.org/EmailParserBackendContract/CheckOAuthGoogleSheetsResponse")]
        System.Threading.Tasks.Task<EmailParserUI.Backend.GoogleOAuthState> CheckOAuthGoogleSheetsAsync(EmailParserUI.Backend.ActionInsertToGoogleSheet action_google_sheet);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/StartOAuthGmail", ReplyAction="http://tempuri.org/EmailParserBackendContract/StartOAuthGmailResponse")]
        string StartOAuthGmail(EmailParserUI.Backend.EmailSourceGmail email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/StartOAuthGmail", ReplyAction="http://tempuri.org/EmailParserBackendContract/StartOAuthGmailResponse")]
        System.Threading.Tasks.Task<string> StartOAuthGmailAsync(EmailParserUI.Backend.EmailSourceGmail email_source);
                
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/StartOAuthGoogleSheets", ReplyAction="http://tempuri.org/EmailParserBackendContract/StartOAuthGoogleSheetsResponse")]
        string StartOAuthGoogleSheets(EmailParserUI.Backend.ActionInsertToGoogleSheet action_google_sheet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/StartOAuthGoogleSheets", ReplyAction="http://tempuri.org/EmailParserBackendContract/StartOAuthGoogleSheetsResponse")]
        System.Threading.Tasks.Task<string> StartOAuthGoogleSheetsAsync(EmailParserUI.Backend.ActionInsertToGoogleSheet action_google_sheet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CancelOAuthWaitingForAuthorization", ReplyAction="http://tempuri.org/EmailParserBackendContract/CancelOAuthWaitingForAuthorizationResponse")]
        void CancelOAuthWaitingForAuthorization();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CancelOAuthWaitingForAuthorization", ReplyAction="http://tempuri.org/EmailParserBackendContract/CancelOAuthWaitingForAuthorizationResponse")]
        System.Threading.Tasks.Task CancelOAuthWaitingForAuthorizationAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetNewId", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetNewIdResponse")]
        int GetNewId(System.Collections.ObjectModel.ObservableCollection<int> not_saved_ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetNewId", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetNewIdResponse")]
        System.Threading.Tasks.Task<int> GetNewIdAsync(System.Collections.ObjectModel.ObservableCollection<int> not_saved_ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetFieldNamesThatAnActionExpects", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetFieldNamesThatAnActionExpectsResponse")]
        System.Collections.ObjectModel.ObservableCollection<StateFieldNameList> GetFieldNamesThatAnActionExpects(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetFieldNamesThatAnActionExpects", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetFieldNamesThatAnActionExpectsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<StateFieldNameList>> GetFieldNamesThatAnActionExpectsAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/AddItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/AddItemsResponse")]
        void AddItems(EmailParserUI.Backend.ListType list_type, System.Collections.ObjectModel.ObservableCollection<Item> new_items);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/AddItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/AddItemsResponse")]
        System.Threading.Tasks.Task AddItemsAsync(EmailParserUI.Backend.ListType list_type, System.Collections.ObjectModel.ObservableCollection<Item> new_items);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetItem", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetItemResponse")]
        Item GetItem(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetItem", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetItemResponse")]
        System.Threading.Tasks.Task<Item> GetItemAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/DeleteItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/DeleteItemsResponse")]
        void DeleteItems(System.Collections.ObjectModel.ObservableCollection<int> ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/DeleteItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/DeleteItemsResponse")]
        System.Threading.Tasks.Task DeleteItemsAsync(System.Collections.ObjectModel.ObservableCollection<int> ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ReplaceItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/ReplaceItemsResponse")]
        void ReplaceItems(System.Collections.ObjectModel.ObservableCollection<Item> new_items);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ReplaceItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/ReplaceItemsResponse")]
        System.Threading.Tasks.Task ReplaceItemsAsync(System.Collections.ObjectModel.ObservableCollection<Item> new_items);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/MoveItem", ReplyAction="http://tempuri.org/EmailParserBackendContract/MoveItemResponse")]
        void MoveItem(EmailParserUI.Backend.ListType list_type, int old_index, int new_index, int parent_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/MoveItem", ReplyAction="http://tempuri.org/EmailParserBackendContract/MoveItemResponse")]
        System.Threading.Tasks.Task MoveItemAsync(EmailParserUI.Backend.ListType list_type, int old_index, int new_index, int parent_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetList", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetListResponse")]
        System.Collections.ObjectModel.ObservableCollection<Item> GetList(EmailParserUI.Backend.ListType list_type, int parent_item_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetList", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetListResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<Item>> GetListAsync(EmailParserUI.Backend.ListType list_type, int parent_item_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SetList", ReplyAction="http://tempuri.org/EmailParserBackendContract/SetListResponse")]
        void SetList(EmailParserUI.Backend.ListType list_type, System.Collections.ObjectModel.ObservableCollection<Item> list, int parent_item_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SetList", ReplyAction="http://tempuri.org/EmailParserBackendContract/SetListResponse")]
        System.Threading.Tasks.Task SetListAsync(EmailParserUI.Backend.ListType list_type, System.Collections.ObjectModel.ObservableCollection<Item> list, int parent_item_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CheckOAuthExcelOnline", ReplyAction="http://tempuri.org/EmailParserBackendContract/CheckOAuthExcelOnlineResponse")]
        EmailParserUI.Backend.MicrosoftGraphOAuthState CheckOAuthExcelOnline(EmailParserUI.Backend.ActionExcelOnline action_excel_online);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CheckOAuthExcelOnline", ReplyAction="http://tempuri.org/EmailParserBackendContract/CheckOAuthExcelOnlineResponse")]
        System.Threading.Tasks.Task<EmailParserUI.Backend.MicrosoftGraphOAuthState> CheckOAuthExcelOnlineAsync(EmailParserUI.Backend.ActionExcelOnline action_excel_online);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/StartOAuthExcelOnline", ReplyAction="http://tempuri.org/EmailParserBackendContract/StartOAuthExcelOnlineResponse")]
        string StartOAuthExcelOnline(EmailParserUI.Backend.ActionExcelOnline action_excel_online);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/StartOAuthExcelOnline", ReplyAction="http://tempuri.org/EmailParserBackendContract/StartOAuthExcelOnlineResponse")]
        System.Threading.Tasks.Task<string> StartOAuthExcelOnlineAsync(EmailParserUI.Backend.ActionExcelOnline action_excel_online);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetImapFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetImapFoldersResponse")]
        void BeginGetImapFolders(EmailParserUI.Backend.EmailSourceIMAP email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetImapFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetImapFoldersResponse")]
        System.Threading.Tasks.Task BeginGetImapFoldersAsync(EmailParserUI.Backend.EmailSourceIMAP email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetImapFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetImapFoldersResponse")]
        System.Collections.ObjectModel.ObservableCollection<string> ResultGetImapFolders();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetImapFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetImapFoldersResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ResultGetImapFoldersAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetOutlookFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetOutlookFoldersResponse")]
        void BeginGetOutlookFolders(EmailParserUI.Backend.EmailSourceOutlookFolder email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetOutlookFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetOutlookFoldersResponse")]
        System.Threading.Tasks.Task BeginGetOutlookFoldersAsync(EmailParserUI.Backend.EmailSourceOutlookFolder email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetOutlookFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetOutlookFoldersResponse")]
        System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, int>> ResultGetOutlookFolders();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetOutlookFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetOutlookFoldersResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, int>>> ResultGetOutlookFoldersAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetGmailLabels", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetGmailLabelsResponse")]
        void BeginGetGmailLabels(EmailParserUI.Backend.EmailSourceGmail email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetGmailLabels", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetGmailLabelsResponse")]
        System.Threading.Tasks.Task BeginGetGmailLabelsAsync(EmailParserUI.Backend.EmailSourceGmail email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetGmailLabels", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetGmailLabelsResponse")]
        System.Collections.ObjectModel.ObservableCollection<string> ResultGetGmailLabels();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetGmailLabels", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetGmailLabelsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ResultGetGmailLabelsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetExchangeFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetExchangeFoldersResponse")]
        void BeginGetExchangeFolders(EmailParserUI.Backend.EmailSourceExchange email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetExchangeFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetExchangeFoldersResponse")]
        System.Threading.Tasks.Task BeginGetExchangeFoldersAsync(EmailParserUI.Backend.EmailSourceExchange email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetExchangeFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetExchangeFoldersResponse")]
        System.Collections.ObjectModel.ObservableCollection<string> ResultGetExchangeFolders();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetExchangeFolders", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetExchangeFoldersResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> ResultGetExchangeFoldersAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetDriveItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetDriveItemsResponse")]
        void BeginGetDriveItems(EmailParserUI.Backend.ActionInsertToGoogleSheet action_google_sheet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetDriveItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetDriveItemsResponse")]
        System.Threading.Tasks.Task BeginGetDriveItemsAsync(EmailParserUI.Backend.ActionInsertToGoogleSheet action_google_sheet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetDriveItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetDriveItemsResponse")]
        System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, string, string>> ResultGetDriveItems();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetDriveItems", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetDriveItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, string, string>>> ResultGetDriveItemsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetLicenseStatus", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetLicenseStatusResponse")]
        System.Tuple<EmailParserUI.Backend.LicenseLicenseStatus, string, int> GetLicenseStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetLicenseStatus", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetLicenseStatusResponse")]
        System.Threading.Tasks.Task<System.Tuple<EmailParserUI.Backend.LicenseLicenseStatus, string, int>> GetLicenseStatusAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ValidateLicenseKey", ReplyAction="http://tempuri.org/EmailParserBackendContract/ValidateLicenseKeyResponse")]
        System.Tuple<EmailParserUI.Backend.LicenseLicenseCodeValidationResult, System.DateTime, System.DateTime> ValidateLicenseKey(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ValidateLicenseKey", ReplyAction="http://tempuri.org/EmailParserBackendContract/ValidateLicenseKeyResponse")]
        System.Threading.Tasks.Task<System.Tuple<EmailParserUI.Backend.LicenseLicenseCodeValidationResult, System.DateTime, System.DateTime>> ValidateLicenseKeyAsync(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/StartEwsUrlAutodiscovery", ReplyAction="http://tempuri.org/EmailParserBackendContract/StartEwsUrlAutodiscoveryResponse")]
        void StartEwsUrlAutodiscovery(string email_address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/StartEwsUrlAutodiscovery", ReplyAction="http://tempuri.org/EmailParserBackendContract/StartEwsUrlAutodiscoveryResponse")]
        System.Threading.Tasks.Task StartEwsUrlAutodiscoveryAsync(string email_address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetEwsUrlAutodiscoveryOutput", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetEwsUrlAutodiscoveryOutputResponse")]
        System.Collections.ObjectModel.ObservableCollection<string> GetEwsUrlAutodiscoveryOutput();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetEwsUrlAutodiscoveryOutput", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetEwsUrlAutodiscoveryOutputResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> GetEwsUrlAutodiscoveryOutputAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/RetrieveLastEwsAutodiscoveredUrl", ReplyAction="http://tempuri.org/EmailParserBackendContract/RetrieveLastEwsAutodiscoveredUrlResponse")]
        string RetrieveLastEwsAutodiscoveredUrl();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/RetrieveLastEwsAutodiscoveredUrl", ReplyAction="http://tempuri.org/EmailParserBackendContract/RetrieveLastEwsAutodiscoveredUrlResponse")]
        System.Threading.Tasks.Task<string> RetrieveLastEwsAutodiscoveredUrlAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetEmailUidsFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetEmailUidsFromProcessedEmailsResponse")]
        void BeginGetEmailUidsFromProcessedEmails(string search_query, EmailParserUI.Backend.EmailSortOrder sort_order, bool using_processed_dates, int email_source_id, int page_number);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginGetEmailUidsFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginGetEmailUidsFromProcessedEmailsResponse")]
        System.Threading.Tasks.Task BeginGetEmailUidsFromProcessedEmailsAsync(string search_query, EmailParserUI.Backend.EmailSortOrder sort_order, bool using_processed_dates, int email_source_id, int page_number);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetEmailUidsFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetEmailUidsFromProcessedEmailsResponse")]
        System.Tuple<System.Collections.ObjectModel.ObservableCollection<string>, int> ResultGetEmailUidsFromProcessedEmails();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultGetEmailUidsFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultGetEmailUidsFromProcessedEmailsResponse")]
        System.Threading.Tasks.Task<System.Tuple<System.Collections.ObjectModel.ObservableCollection<string>, int>> ResultGetEmailUidsFromProcessedEmailsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetEmailPageNumberFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetEmailPageNumberFromProcessedEmailsResponse")]
        int GetEmailPageNumberFromProcessedEmails(int email_source_id, string email_uid, EmailParserUI.Backend.EmailSortOrder sort_order, bool using_processed_dates);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetEmailPageNumberFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetEmailPageNumberFromProcessedEmailsResponse")]
        System.Threading.Tasks.Task<int> GetEmailPageNumberFromProcessedEmailsAsync(int email_source_id, string email_uid, EmailParserUI.Backend.EmailSortOrder sort_order, bool using_processed_dates);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetBriefEmailsFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetBriefEmailsFromProcessedEmailsResponse")]
        System.Collections.ObjectModel.ObservableCollection<BriefEmail> GetBriefEmailsFromProcessedEmails(System.Collections.ObjectModel.ObservableCollection<string> uid, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetBriefEmailsFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetBriefEmailsFromProcessedEmailsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<BriefEmail>> GetBriefEmailsFromProcessedEmailsAsync(System.Collections.ObjectModel.ObservableCollection<string> uid, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetEmailFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetEmailFromProcessedEmailsResponse")]
        EmailParserUI.Backend.Email GetEmailFromProcessedEmails(string uid, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetEmailFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetEmailFromProcessedEmailsResponse")]
        System.Threading.Tasks.Task<EmailParserUI.Backend.Email> GetEmailFromProcessedEmailsAsync(string uid, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginDeleteEmailsFromProcessedEmailsByUid", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginDeleteEmailsFromProcessedEmailsByUidResponse")]
        void BeginDeleteEmailsFromProcessedEmailsByUid(System.Collections.ObjectModel.ObservableCollection<string> uids, int email_source_id, bool delete_internally, bool delete_in_email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginDeleteEmailsFromProcessedEmailsByUid", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginDeleteEmailsFromProcessedEmailsByUidResponse")]
        System.Threading.Tasks.Task BeginDeleteEmailsFromProcessedEmailsByUidAsync(System.Collections.ObjectModel.ObservableCollection<string> uids, int email_source_id, bool delete_internally, bool delete_in_email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginDeleteEmailsFromProcessedEmailsBySearchQuery", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginDeleteEmailsFromProcessedEmailsBySearchQueryResponse")]
        void BeginDeleteEmailsFromProcessedEmailsBySearchQuery(string search_query, int email_source_id, bool delete_internally, bool delete_in_email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/BeginDeleteEmailsFromProcessedEmailsBySearchQuery", ReplyAction="http://tempuri.org/EmailParserBackendContract/BeginDeleteEmailsFromProcessedEmailsBySearchQueryResponse")]
        System.Threading.Tasks.Task BeginDeleteEmailsFromProcessedEmailsBySearchQueryAsync(string search_query, int email_source_id, bool delete_internally, bool delete_in_email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CancelAnyDeleteOrSearchOperation", ReplyAction="http://tempuri.org/EmailParserBackendContract/CancelAnyDeleteOrSearchOperationResponse")]
        void CancelAnyDeleteOrSearchOperation();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CancelAnyDeleteOrSearchOperation", ReplyAction="http://tempuri.org/EmailParserBackendContract/CancelAnyDeleteOrSearchOperationResponse")]
        System.Threading.Tasks.Task CancelAnyDeleteOrSearchOperationAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultDeleteEmailsFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultDeleteEmailsFromProcessedEmailsResponse")]
        int ResultDeleteEmailsFromProcessedEmails();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResultDeleteEmailsFromProcessedEmails", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResultDeleteEmailsFromProcessedEmailsResponse")]
        System.Threading.Tasks.Task<int> ResultDeleteEmailsFromProcessedEmailsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetProcessedEmailsSizeAndPath", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetProcessedEmailsSizeAndPathResponse")]
        System.Tuple<long, string> GetProcessedEmailsSizeAndPath();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetProcessedEmailsSizeAndPath", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetProcessedEmailsSizeAndPathResponse")]
        System.Threading.Tasks.Task<System.Tuple<long, string>> GetProcessedEmailsSizeAndPathAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetTotalProcessedEmailsAndDateOfLastProcessingOne", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetTotalProcessedEmailsAndDateOfLastProcessingOneResponse")]
        System.Tuple<long, System.DateTime> GetTotalProcessedEmailsAndDateOfLastProcessingOne();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetTotalProcessedEmailsAndDateOfLastProcessingOne", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetTotalProcessedEmailsAndDateOfLastProcessingOneResponse")]
        System.Threading.Tasks.Task<System.Tuple<long, System.DateTime>> GetTotalProcessedEmailsAndDateOfLastProcessingOneAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/DownloadEmailFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/DownloadEmailFileResponse")]
        System.Tuple<byte[], long, long> DownloadEmailFile(string uid, int email_source_id, long offset, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/DownloadEmailFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/DownloadEmailFileResponse")]
        System.Threading.Tasks.Task<System.Tuple<byte[], long, long>> DownloadEmailFileAsync(string uid, int email_source_id, long offset, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetAttachmentList", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetAttachmentListResponse")]
        System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, long>> GetAttachmentList(string uid, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetAttachmentList", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetAttachmentListResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, long>>> GetAttachmentListAsync(string uid, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/DownloadEmailAttachment", ReplyAction="http://tempuri.org/EmailParserBackendContract/DownloadEmailAttachmentResponse")]
        byte[] DownloadEmailAttachment(string uid, int attachment_index, int email_source_id, long offset, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/DownloadEmailAttachment", ReplyAction="http://tempuri.org/EmailParserBackendContract/DownloadEmailAttachmentResponse")]
        System.Threading.Tasks.Task<byte[]> DownloadEmailAttachmentAsync(string uid, int attachment_index, int email_source_id, long offset, long size);
                
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/Run", ReplyAction="http://tempuri.org/EmailParserBackendContract/RunResponse")]
        void Run();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/Run", ReplyAction="http://tempuri.org/EmailParserBackendContract/RunResponse")]
        System.Threading.Tasks.Task RunAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ReprocessEmailsByUids", ReplyAction="http://tempuri.org/EmailParserBackendContract/ReprocessEmailsByUidsResponse")]
        void ReprocessEmailsByUids(System.Collections.ObjectModel.ObservableCollection<string> uids, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ReprocessEmailsByUids", ReplyAction="http://tempuri.org/EmailParserBackendContract/ReprocessEmailsByUidsResponse")]
        System.Threading.Tasks.Task ReprocessEmailsByUidsAsync(System.Collections.ObjectModel.ObservableCollection<string> uids, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ReprocessEmailsBySearchQuery", ReplyAction="http://tempuri.org/EmailParserBackendContract/ReprocessEmailsBySearchQueryResponse")]
        void ReprocessEmailsBySearchQuery(string search_query, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ReprocessEmailsBySearchQuery", ReplyAction="http://tempuri.org/EmailParserBackendContract/ReprocessEmailsBySearchQueryResponse")]
        System.Threading.Tasks.Task ReprocessEmailsBySearchQueryAsync(string search_query, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/Stop", ReplyAction="http://tempuri.org/EmailParserBackendContract/StopResponse")]
        void Stop();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/Stop", ReplyAction="http://tempuri.org/EmailParserBackendContract/StopResponse")]
        System.Threading.Tasks.Task StopAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetOutput", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetOutputResponse")]
        System.Tuple<string, bool> GetOutput();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetOutput", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetOutputResponse")]
        System.Threading.Tasks.Task<System.Tuple<string, bool>> GetOutputAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SetAutoRun", ReplyAction="http://tempuri.org/EmailParserBackendContract/SetAutoRunResponse")]
        void SetAutoRun(bool enabled, int seconds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SetAutoRun", ReplyAction="http://tempuri.org/EmailParserBackendContract/SetAutoRunResponse")]
        System.Threading.Tasks.Task SetAutoRunAsync(bool enabled, int seconds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetAutoRun", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetAutoRunResponse")]
        System.Tuple<bool, int> GetAutoRun();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetAutoRun", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetAutoRunResponse")]
        System.Threading.Tasks.Task<System.Tuple<bool, int>> GetAutoRunAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/PauseAutorun", ReplyAction="http://tempuri.org/EmailParserBackendContract/PauseAutorunResponse")]
        bool PauseAutorun();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/PauseAutorun", ReplyAction="http://tempuri.org/EmailParserBackendContract/PauseAutorunResponse")]
        System.Threading.Tasks.Task<bool> PauseAutorunAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResumeAutoRun", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResumeAutoRunResponse")]
        void ResumeAutoRun();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/ResumeAutoRun", ReplyAction="http://tempuri.org/EmailParserBackendContract/ResumeAutoRunResponse")]
        System.Threading.Tasks.Task ResumeAutoRunAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SetLogging", ReplyAction="http://tempuri.org/EmailParserBackendContract/SetLoggingResponse")]
        void SetLogging(bool enabled, string path, int max_mb);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SetLogging", ReplyAction="http://tempuri.org/EmailParserBackendContract/SetLoggingResponse")]
        System.Threading.Tasks.Task SetLoggingAsync(bool enabled, string path, int max_mb);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetLogging", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetLoggingResponse")]
        System.Tuple<bool, string, int> GetLogging();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetLogging", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetLoggingResponse")]
        System.Threading.Tasks.Task<System.Tuple<bool, string, int>> GetLoggingAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SetDebugMode", ReplyAction="http://tempuri.org/EmailParserBackendContract/SetDebugModeResponse")]
        void SetDebugMode(bool is_enabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SetDebugMode", ReplyAction="http://tempuri.org/EmailParserBackendContract/SetDebugModeResponse")]
        System.Threading.Tasks.Task SetDebugModeAsync(bool is_enabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/UploadEPSettingsFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/UploadEPSettingsFileResponse")]
        void UploadEPSettingsFile(byte[] data, long offset, long size, long total_size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/UploadEPSettingsFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/UploadEPSettingsFileResponse")]
        System.Threading.Tasks.Task UploadEPSettingsFileAsync(byte[] data, long offset, long size, long total_size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/LoadEPSettingsFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/LoadEPSettingsFileResponse")]
        void LoadEPSettingsFile();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/LoadEPSettingsFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/LoadEPSettingsFileResponse")]
        System.Threading.Tasks.Task LoadEPSettingsFileAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SaveToEPSettingsFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/SaveToEPSettingsFileResponse")]
        void SaveToEPSettingsFile(bool save_email_history_items, bool save_passwords);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/SaveToEPSettingsFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/SaveToEPSettingsFileResponse")]
        System.Threading.Tasks.Task SaveToEPSettingsFileAsync(bool save_email_history_items, bool save_passwords);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetEPSettingsOperationProgress", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetEPSettingsOperationProgressResponse")]
        System.Tuple<bool, int, string> GetEPSettingsOperationProgress();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/GetEPSettingsOperationProgress", ReplyAction="http://tempuri.org/EmailParserBackendContract/GetEPSettingsOperationProgressResponse")]
        System.Threading.Tasks.Task<System.Tuple<bool, int, string>> GetEPSettingsOperationProgressAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CancelEPSettingsOperation", ReplyAction="http://tempuri.org/EmailParserBackendContract/CancelEPSettingsOperationResponse")]
        void CancelEPSettingsOperation();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/CancelEPSettingsOperation", ReplyAction="http://tempuri.org/EmailParserBackendContract/CancelEPSettingsOperationResponse")]
        System.Threading.Tasks.Task CancelEPSettingsOperationAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/DownloadEPSettingsFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/DownloadEPSettingsFileResponse")]
        System.Tuple<byte[], long, long> DownloadEPSettingsFile(long offset, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/DownloadEPSettingsFile", ReplyAction="http://tempuri.org/EmailParserBackendContract/DownloadEPSettingsFileResponse")]
        System.Threading.Tasks.Task<System.Tuple<byte[], long, long>> DownloadEPSettingsFileAsync(long offset, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestEmailSource", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestEmailSourceResponse")]
        void TestEmailSource(EmailParserUI.Backend.EmailSourceBase email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestEmailSource", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestEmailSourceResponse")]
        System.Threading.Tasks.Task TestEmailSourceAsync(EmailParserUI.Backend.EmailSourceBase email_source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestEmailFilter", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestEmailFilterResponse")]
        void TestEmailFilter(EmailParserUI.Backend.EmailFilter email_filter, EmailParserUI.Backend.Email email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestEmailFilter", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestEmailFilterResponse")]
        System.Threading.Tasks.Task TestEmailFilterAsync(EmailParserUI.Backend.EmailFilter email_filter, EmailParserUI.Backend.Email email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestEmailParser", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestEmailParserResponse")]
        void TestEmailParser(EmailParserUI.Backend.EmailParser email_parser, EmailParserUI.Backend.Email email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestEmailParser", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestEmailParserResponse")]
        System.Threading.Tasks.Task TestEmailParserAsync(EmailParserUI.Backend.EmailParser email_parser, EmailParserUI.Backend.Email email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestField", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestFieldResponse")]
        EmailParserUI.Backend.FieldBase.FieldParsingResults TestField(EmailParserUI.Backend.FieldBase field, string input_text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestField", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestFieldResponse")]
        System.Threading.Tasks.Task<EmailParserUI.Backend.FieldBase.FieldParsingResults> TestFieldAsync(EmailParserUI.Backend.FieldBase field, string input_text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestAction", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestActionResponse")]
        void TestAction(EmailParserUI.Backend.ActionBase action, EmailParserUI.Backend.Email email, EmailParserUI.Backend.FieldValueList fields);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EmailParserBackendContract/TestAction", ReplyAction="http://tempuri.org/EmailParserBackendContract/TestActionResponse")]
        System.Threading.Tasks.Task TestActionAsync(EmailParserUI.Backend.ActionBase action, EmailParserUI.Backend.Email email, EmailParserUI.Backend.FieldValueList fields);
    }
}
