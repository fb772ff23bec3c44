namespace EmailParserUI.ApiClient {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ApiClient.Service")]
    public interface Service {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/ListAvailableAwsLambdaFunctions", ReplyAction="http://tempuri.org/Service/ListAvailableAwsLambdaFunctionsResponse")]
        System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.LambdaFunctionInfo> ListAvailableAwsLambdaFunctions(int aws_lambda_action_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/ListAvailableAwsLambdaFunctions", ReplyAction="http://tempuri.org/Service/ListAvailableAwsLambdaFunctionsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.LambdaFunctionInfo>> ListAvailableAwsLambdaFunctionsAsync(int aws_lambda_action_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetImapFolders", ReplyAction="http://tempuri.org/Service/BeginTaskGetImapFoldersResponse")]
        int BeginTaskGetImapFolders(int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetImapFolders", ReplyAction="http://tempuri.org/Service/BeginTaskGetImapFoldersResponse")]
        System.Threading.Tasks.Task<int> BeginTaskGetImapFoldersAsync(int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetImapFolders", ReplyAction="http://tempuri.org/Service/GetTaskResultGetImapFoldersResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring GetTaskResultGetImapFolders(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetImapFolders", ReplyAction="http://tempuri.org/Service/GetTaskResultGetImapFoldersResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring> GetTaskResultGetImapFoldersAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskCheckOAuthState", ReplyAction="http://tempuri.org/Service/BeginTaskCheckOAuthStateResponse")]
        int BeginTaskCheckOAuthState(int item_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskCheckOAuthState", ReplyAction="http://tempuri.org/Service/BeginTaskCheckOAuthStateResponse")]
        System.Threading.Tasks.Task<int> BeginTaskCheckOAuthStateAsync(int item_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskRestultCheckOAuthState", ReplyAction="http://tempuri.org/Service/GetTaskRestultCheckOAuthStateResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfOAuthState GetTaskRestultCheckOAuthState(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskRestultCheckOAuthState", ReplyAction="http://tempuri.org/Service/GetTaskRestultCheckOAuthStateResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfOAuthState> GetTaskRestultCheckOAuthStateAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/StartOAuthFlow", ReplyAction="http://tempuri.org/Service/StartOAuthFlowResponse")]
        string StartOAuthFlow(string gmail_email_adrress, EmailParserUI.ApiClient.Model.OAuthServiceType service_type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/StartOAuthFlow", ReplyAction="http://tempuri.org/Service/StartOAuthFlowResponse")]
        System.Threading.Tasks.Task<string> StartOAuthFlowAsync(string gmail_email_adrress, EmailParserUI.ApiClient.Model.OAuthServiceType service_type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/CancelOAuthWaitingForAuthorization", ReplyAction="http://tempuri.org/Service/CancelOAuthWaitingForAuthorizationResponse")]
        void CancelOAuthWaitingForAuthorization();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/CancelOAuthWaitingForAuthorization", ReplyAction="http://tempuri.org/Service/CancelOAuthWaitingForAuthorizationResponse")]
        System.Threading.Tasks.Task CancelOAuthWaitingForAuthorizationAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetOffice365Folders", ReplyAction="http://tempuri.org/Service/BeginTaskGetOffice365FoldersResponse")]
        int BeginTaskGetOffice365Folders(int source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetOffice365Folders", ReplyAction="http://tempuri.org/Service/BeginTaskGetOffice365FoldersResponse")]
        System.Threading.Tasks.Task<int> BeginTaskGetOffice365FoldersAsync(int source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetOffice365Folders", ReplyAction="http://tempuri.org/Service/GetTaskResultGetOffice365FoldersResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfArrayOfOffice365FolderInfo GetTaskResultGetOffice365Folders(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetOffice365Folders", ReplyAction="http://tempuri.org/Service/GetTaskResultGetOffice365FoldersResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfOffice365FolderInfo> GetTaskResultGetOffice365FoldersAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetDriveItems", ReplyAction="http://tempuri.org/Service/BeginTaskGetDriveItemsResponse")]
        int BeginTaskGetDriveItems(int action_google_sheets_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetDriveItems", ReplyAction="http://tempuri.org/Service/BeginTaskGetDriveItemsResponse")]
        System.Threading.Tasks.Task<int> BeginTaskGetDriveItemsAsync(int action_google_sheets_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetDriveItems", ReplyAction="http://tempuri.org/Service/GetTaskResultGetDriveItemsResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfArrayOfGoogleDriveItemInfo GetTaskResultGetDriveItems(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetDriveItems", ReplyAction="http://tempuri.org/Service/GetTaskResultGetDriveItemsResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfGoogleDriveItemInfo> GetTaskResultGetDriveItemsAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/CreateNewSpreadSheet", ReplyAction="http://tempuri.org/Service/CreateNewSpreadSheetResponse")]
        void CreateNewSpreadSheet(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/CreateNewSpreadSheet", ReplyAction="http://tempuri.org/Service/CreateNewSpreadSheetResponse")]
        System.Threading.Tasks.Task CreateNewSpreadSheetAsync(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/RenameSpreadSheet", ReplyAction="http://tempuri.org/Service/RenameSpreadSheetResponse")]
        void RenameSpreadSheet(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet, string drive_file_id, string new_name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/RenameSpreadSheet", ReplyAction="http://tempuri.org/Service/RenameSpreadSheetResponse")]
        System.Threading.Tasks.Task RenameSpreadSheetAsync(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet, string drive_file_id, string new_name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DeleteSpreadSheet", ReplyAction="http://tempuri.org/Service/DeleteSpreadSheetResponse")]
        void DeleteSpreadSheet(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet, string drive_file_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DeleteSpreadSheet", ReplyAction="http://tempuri.org/Service/DeleteSpreadSheetResponse")]
        System.Threading.Tasks.Task DeleteSpreadSheetAsync(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet, string drive_file_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SetGroupList", ReplyAction="http://tempuri.org/Service/SetGroupListResponse")]
        ulong SetGroupList(System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemGroup> groups_list);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SetGroupList", ReplyAction="http://tempuri.org/Service/SetGroupListResponse")]
        System.Threading.Tasks.Task<ulong> SetGroupListAsync(System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemGroup> groups_list);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetGroupsList", ReplyAction="http://tempuri.org/Service/GetGroupsListResponse")]
        System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemGroup> GetGroupsList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetGroupsList", ReplyAction="http://tempuri.org/Service/GetGroupsListResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemGroup>> GetGroupsListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetLicenseStatus", ReplyAction="http://tempuri.org/Service/GetLicenseStatusResponse")]
        EmailParserUI.ApiClient.Model.LicenseInfo GetLicenseStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetLicenseStatus", ReplyAction="http://tempuri.org/Service/GetLicenseStatusResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.LicenseInfo> GetLicenseStatusAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/ValidateLicenseKey", ReplyAction="http://tempuri.org/Service/ValidateLicenseKeyResponse")]
        EmailParserUI.ApiClient.Model.ValidateLicenseKeyResult ValidateLicenseKey(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/ValidateLicenseKey", ReplyAction="http://tempuri.org/Service/ValidateLicenseKeyResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.ValidateLicenseKeyResult> ValidateLicenseKeyAsync(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetSettingsPath", ReplyAction="http://tempuri.org/Service/GetSettingsPathResponse")]
        string GetSettingsPath();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetSettingsPath", ReplyAction="http://tempuri.org/Service/GetSettingsPathResponse")]
        System.Threading.Tasks.Task<string> GetSettingsPathAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetExchangeFolders", ReplyAction="http://tempuri.org/Service/BeginTaskGetExchangeFoldersResponse")]
        int BeginTaskGetExchangeFolders(int exchange_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetExchangeFolders", ReplyAction="http://tempuri.org/Service/BeginTaskGetExchangeFoldersResponse")]
        System.Threading.Tasks.Task<int> BeginTaskGetExchangeFoldersAsync(int exchange_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetExchangeFolders", ReplyAction="http://tempuri.org/Service/GetTaskResultGetExchangeFoldersResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring GetTaskResultGetExchangeFolders(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetExchangeFolders", ReplyAction="http://tempuri.org/Service/GetTaskResultGetExchangeFoldersResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring> GetTaskResultGetExchangeFoldersAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/StartEwsUrlAutodiscovery", ReplyAction="http://tempuri.org/Service/StartEwsUrlAutodiscoveryResponse")]
        void StartEwsUrlAutodiscovery(string email_address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/StartEwsUrlAutodiscovery", ReplyAction="http://tempuri.org/Service/StartEwsUrlAutodiscoveryResponse")]
        System.Threading.Tasks.Task StartEwsUrlAutodiscoveryAsync(string email_address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetEwsUrlAutodiscoveryOutput", ReplyAction="http://tempuri.org/Service/GetEwsUrlAutodiscoveryOutputResponse")]
        System.Collections.ObjectModel.ObservableCollection<string> GetEwsUrlAutodiscoveryOutput();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetEwsUrlAutodiscoveryOutput", ReplyAction="http://tempuri.org/Service/GetEwsUrlAutodiscoveryOutputResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> GetEwsUrlAutodiscoveryOutputAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/RetrieveLastEwsAutodiscoveredUrl", ReplyAction="http://tempuri.org/Service/RetrieveLastEwsAutodiscoveredUrlResponse")]
        string RetrieveLastEwsAutodiscoveredUrl();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/RetrieveLastEwsAutodiscoveredUrl", ReplyAction="http://tempuri.org/Service/RetrieveLastEwsAutodiscoveredUrlResponse")]
        System.Threading.Tasks.Task<string> RetrieveLastEwsAutodiscoveredUrlAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/TestField", ReplyAction="http://tempuri.org/Service/TestFieldResponse")]
        EmailParserUI.ApiClient.Model.Fields.FieldParsingResults TestField(int field_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/TestField", ReplyAction="http://tempuri.org/Service/TestFieldResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.Fields.FieldParsingResults> TestFieldAsync(int field_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/IsTestFieldAttachedFileAvailable", ReplyAction="http://tempuri.org/Service/IsTestFieldAttachedFileAvailableResponse")]
        bool IsTestFieldAttachedFileAvailable(string file_checksum);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/IsTestFieldAttachedFileAvailable", ReplyAction="http://tempuri.org/Service/IsTestFieldAttachedFileAvailableResponse")]
        System.Threading.Tasks.Task<bool> IsTestFieldAttachedFileAvailableAsync(string file_checksum);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/UploadTestFieldAttachedFile", ReplyAction="http://tempuri.org/Service/UploadTestFieldAttachedFileResponse")]
        void UploadTestFieldAttachedFile(byte[] data, long offset, long size, long total_size, string file_checksum, string file_extension);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/UploadTestFieldAttachedFile", ReplyAction="http://tempuri.org/Service/UploadTestFieldAttachedFileResponse")]
        System.Threading.Tasks.Task UploadTestFieldAttachedFileAsync(byte[] data, long offset, long size, long total_size, string file_checksum, string file_extension);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetGmailLabels", ReplyAction="http://tempuri.org/Service/BeginTaskGetGmailLabelsResponse")]
        int BeginTaskGetGmailLabels(int gmail_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetGmailLabels", ReplyAction="http://tempuri.org/Service/BeginTaskGetGmailLabelsResponse")]
        System.Threading.Tasks.Task<int> BeginTaskGetGmailLabelsAsync(int gmail_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetGmailLabels", ReplyAction="http://tempuri.org/Service/GetTaskResultGetGmailLabelsResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring GetTaskResultGetGmailLabels(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetGmailLabels", ReplyAction="http://tempuri.org/Service/GetTaskResultGetGmailLabelsResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring> GetTaskResultGetGmailLabelsAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetNewId", ReplyAction="http://tempuri.org/Service/GetNewIdResponse")]
        int GetNewId();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetNewId", ReplyAction="http://tempuri.org/Service/GetNewIdResponse")]
        System.Threading.Tasks.Task<int> GetNewIdAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetItemStatus", ReplyAction="http://tempuri.org/Service/GetItemStatusResponse")]
        string GetItemStatus(int item_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetItemStatus", ReplyAction="http://tempuri.org/Service/GetItemStatusResponse")]
        System.Threading.Tasks.Task<string> GetItemStatusAsync(int item_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetItemsStatus", ReplyAction="http://tempuri.org/Service/GetItemsStatusResponse")]
        System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemIdStatusPair> GetItemsStatus(System.Collections.ObjectModel.ObservableCollection<int> items_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetItemsStatus", ReplyAction="http://tempuri.org/Service/GetItemsStatusResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemIdStatusPair>> GetItemsStatusAsync(System.Collections.ObjectModel.ObservableCollection<int> items_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetFieldNamesGeneratedByPreviousItems", ReplyAction="http://tempuri.org/Service/GetFieldNamesGeneratedByPreviousItemsResponse")]
        System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.FieldNameList> GetFieldNamesGeneratedByPreviousItems(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetFieldNamesGeneratedByPreviousItems", ReplyAction="http://tempuri.org/Service/GetFieldNamesGeneratedByPreviousItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.FieldNameList>> GetFieldNamesGeneratedByPreviousItemsAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/AddItems", ReplyAction="http://tempuri.org/Service/AddItemsResponse")]
        System.Collections.ObjectModel.ObservableCollection<ulong> AddItems(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> new_items, int position);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/AddItems", ReplyAction="http://tempuri.org/Service/AddItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> AddItemsAsync(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> new_items, int position);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetItem", ReplyAction="http://tempuri.org/Service/GetItemResponse")]
        EmailParserUI.ApiClient.Model.Item GetItem(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetItem", ReplyAction="http://tempuri.org/Service/GetItemResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.Item> GetItemAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DeleteItems", ReplyAction="http://tempuri.org/Service/DeleteItemsResponse")]
        System.Collections.ObjectModel.ObservableCollection<ulong> DeleteItems(System.Collections.ObjectModel.ObservableCollection<int> ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DeleteItems", ReplyAction="http://tempuri.org/Service/DeleteItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> DeleteItemsAsync(System.Collections.ObjectModel.ObservableCollection<int> ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/ReplaceItems", ReplyAction="http://tempuri.org/Service/ReplaceItemsResponse")]
        System.Collections.ObjectModel.ObservableCollection<ulong> ReplaceItems(System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> new_items);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/ReplaceItems", ReplyAction="http://tempuri.org/Service/ReplaceItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> ReplaceItemsAsync(System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> new_items);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/MoveItems", ReplyAction="http://tempuri.org/Service/MoveItemsResponse")]
        System.Collections.ObjectModel.ObservableCollection<ulong> MoveItems(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.MovePair> moves);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/MoveItems", ReplyAction="http://tempuri.org/Service/MoveItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> MoveItemsAsync(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.MovePair> moves);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SwapItems", ReplyAction="http://tempuri.org/Service/SwapItemsResponse")]
        System.Collections.ObjectModel.ObservableCollection<ulong> SwapItems(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.SwapPair> swaps);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SwapItems", ReplyAction="http://tempuri.org/Service/SwapItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> SwapItemsAsync(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.SwapPair> swaps);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/MoveItems2", ReplyAction="http://tempuri.org/Service/MoveItems2Response")]
        System.Collections.ObjectModel.ObservableCollection<ulong> MoveItems2(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<int> indexes, int new_index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/MoveItems2", ReplyAction="http://tempuri.org/Service/MoveItems2Response")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> MoveItems2Async(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<int> indexes, int new_index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetList", ReplyAction="http://tempuri.org/Service/GetListResponse")]
        System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> GetList(EmailParserUI.ApiClient.Model.ListType list_type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetList", ReplyAction="http://tempuri.org/Service/GetListResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item>> GetListAsync(EmailParserUI.ApiClient.Model.ListType list_type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SetList", ReplyAction="http://tempuri.org/Service/SetListResponse")]
        ulong SetList(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> list);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SetList", ReplyAction="http://tempuri.org/Service/SetListResponse")]
        System.Threading.Tasks.Task<ulong> SetListAsync(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> list);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/CreateLogSnapshot", ReplyAction="http://tempuri.org/Service/CreateLogSnapshotResponse")]
        int CreateLogSnapshot();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/CreateLogSnapshot", ReplyAction="http://tempuri.org/Service/CreateLogSnapshotResponse")]
        System.Threading.Tasks.Task<int> CreateLogSnapshotAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DownloadLogSnapshot", ReplyAction="http://tempuri.org/Service/DownloadLogSnapshotResponse")]
        EmailParserUI.ApiClient.Model.FileChunk DownloadLogSnapshot(int log_snapshot_id, long offset, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DownloadLogSnapshot", ReplyAction="http://tempuri.org/Service/DownloadLogSnapshotResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.FileChunk> DownloadLogSnapshotAsync(int log_snapshot_id, long offset, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetUpTime", ReplyAction="http://tempuri.org/Service/GetUpTimeResponse")]
        double GetUpTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetUpTime", ReplyAction="http://tempuri.org/Service/GetUpTimeResponse")]
        System.Threading.Tasks.Task<double> GetUpTimeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/Exit", ReplyAction="http://tempuri.org/Service/ExitResponse")]
        void Exit();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/Exit", ReplyAction="http://tempuri.org/Service/ExitResponse")]
        System.Threading.Tasks.Task ExitAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetEmailUids", ReplyAction="http://tempuri.org/Service/BeginTaskGetEmailUidsResponse")]
        int BeginTaskGetEmailUids(string search_query, EmailParserUI.ApiClient.Model.EmailSortOrder sort_order, int email_source_id, int page_number, int emails_per_page);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetEmailUids", ReplyAction="http://tempuri.org/Service/BeginTaskGetEmailUidsResponse")]
        System.Threading.Tasks.Task<int> BeginTaskGetEmailUidsAsync(string search_query, EmailParserUI.ApiClient.Model.EmailSortOrder sort_order, int email_source_id, int page_number, int emails_per_page);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetEmailUids", ReplyAction="http://tempuri.org/Service/GetTaskResultGetEmailUidsResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfEmailUidsSubset GetTaskResultGetEmailUids(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetEmailUids", ReplyAction="http://tempuri.org/Service/GetTaskResultGetEmailUidsResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfEmailUidsSubset> GetTaskResultGetEmailUidsAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetEmailPageNumber", ReplyAction="http://tempuri.org/Service/GetEmailPageNumberResponse")]
        int GetEmailPageNumber(int email_source_id, string email_uid, EmailParserUI.ApiClient.Model.EmailSortOrder sort_order);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetEmailPageNumber", ReplyAction="http://tempuri.org/Service/GetEmailPageNumberResponse")]
        System.Threading.Tasks.Task<int> GetEmailPageNumberAsync(int email_source_id, string email_uid, EmailParserUI.ApiClient.Model.EmailSortOrder sort_order);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetEmail", ReplyAction="http://tempuri.org/Service/BeginTaskGetEmailResponse")]
        int BeginTaskGetEmail(int email_source_id, string uid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetEmail", ReplyAction="http://tempuri.org/Service/BeginTaskGetEmailResponse")]
        System.Threading.Tasks.Task<int> BeginTaskGetEmailAsync(int email_source_id, string uid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetEmail", ReplyAction="http://tempuri.org/Service/GetTaskResultGetEmailResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfEmail GetTaskResultGetEmail(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetEmail", ReplyAction="http://tempuri.org/Service/GetTaskResultGetEmailResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfEmail> GetTaskResultGetEmailAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetEmailLog", ReplyAction="http://tempuri.org/Service/GetEmailLogResponse")]
        string GetEmailLog(int email_source_id, string uid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetEmailLog", ReplyAction="http://tempuri.org/Service/GetEmailLogResponse")]
        System.Threading.Tasks.Task<string> GetEmailLogAsync(int email_source_id, string uid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/IsEmailProcessed", ReplyAction="http://tempuri.org/Service/IsEmailProcessedResponse")]
        bool IsEmailProcessed(int email_source_id, string uid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/IsEmailProcessed", ReplyAction="http://tempuri.org/Service/IsEmailProcessedResponse")]
        System.Threading.Tasks.Task<bool> IsEmailProcessedAsync(int email_source_id, string uid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetListOfBriefEmails", ReplyAction="http://tempuri.org/Service/BeginTaskGetListOfBriefEmailsResponse")]
        int BeginTaskGetListOfBriefEmails(int email_source_id, System.Collections.ObjectModel.ObservableCollection<string> uids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/BeginTaskGetListOfBriefEmails", ReplyAction="http://tempuri.org/Service/BeginTaskGetListOfBriefEmailsResponse")]
        System.Threading.Tasks.Task<int> BeginTaskGetListOfBriefEmailsAsync(int email_source_id, System.Collections.ObjectModel.ObservableCollection<string> uids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetListOfBriefEmails", ReplyAction="http://tempuri.org/Service/GetTaskResultGetListOfBriefEmailsResponse")]
        EmailParserUI.ApiClient.Model.TaskResultOfArrayOfBriefEmail GetTaskResultGetListOfBriefEmails(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetTaskResultGetListOfBriefEmails", ReplyAction="http://tempuri.org/Service/GetTaskResultGetListOfBriefEmailsResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfBriefEmail> GetTaskResultGetListOfBriefEmailsAsync(int task_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DownloadEmailFile", ReplyAction="http://tempuri.org/Service/DownloadEmailFileResponse")]
        EmailParserUI.ApiClient.Model.FileChunk DownloadEmailFile(string uid, int email_source_id, int offset, int size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DownloadEmailFile", ReplyAction="http://tempuri.org/Service/DownloadEmailFileResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.FileChunk> DownloadEmailFileAsync(string uid, int email_source_id, int offset, int size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DownloadEmailAttachment", ReplyAction="http://tempuri.org/Service/DownloadEmailAttachmentResponse")]
        EmailParserUI.ApiClient.Model.FileChunk DownloadEmailAttachment(int email_source_id, string uid, int attachment_index, int offset, int size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DownloadEmailAttachment", ReplyAction="http://tempuri.org/Service/DownloadEmailAttachmentResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.FileChunk> DownloadEmailAttachmentAsync(int email_source_id, string uid, int attachment_index, int offset, int size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetAttachmentSize", ReplyAction="http://tempuri.org/Service/GetAttachmentSizeResponse")]
        long GetAttachmentSize(int email_source_id, string uid, int attachment_index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetAttachmentSize", ReplyAction="http://tempuri.org/Service/GetAttachmentSizeResponse")]
        System.Threading.Tasks.Task<long> GetAttachmentSizeAsync(int email_source_id, string uid, int attachment_index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetAttachmentsSize", ReplyAction="http://tempuri.org/Service/GetAttachmentsSizeResponse")]
        System.Collections.ObjectModel.ObservableCollection<long> GetAttachmentsSize(int email_source_id, string uid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetAttachmentsSize", ReplyAction="http://tempuri.org/Service/GetAttachmentsSizeResponse")]
        System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<long>> GetAttachmentsSizeAsync(int email_source_id, string uid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/AddEmailUidsToTheProcessingQueue", ReplyAction="http://tempuri.org/Service/AddEmailUidsToTheProcessingQueueResponse")]
        void AddEmailUidsToTheProcessingQueue(System.Collections.ObjectModel.ObservableCollection<string> uids, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/AddEmailUidsToTheProcessingQueue", ReplyAction="http://tempuri.org/Service/AddEmailUidsToTheProcessingQueueResponse")]
        System.Threading.Tasks.Task AddEmailUidsToTheProcessingQueueAsync(System.Collections.ObjectModel.ObservableCollection<string> uids, int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/ResetSource", ReplyAction="http://tempuri.org/Service/ResetSourceResponse")]
        void ResetSource(int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/ResetSource", ReplyAction="http://tempuri.org/Service/ResetSourceResponse")]
        System.Threading.Tasks.Task ResetSourceAsync(int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetSourceSupportedFeatures", ReplyAction="http://tempuri.org/Service/GetSourceSupportedFeaturesResponse")]
        EmailParserUI.ApiClient.Model.SourceFeatureSet GetSourceSupportedFeatures(int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetSourceSupportedFeatures", ReplyAction="http://tempuri.org/Service/GetSourceSupportedFeaturesResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.SourceFeatureSet> GetSourceSupportedFeaturesAsync(int email_source_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetOutputAndEvents", ReplyAction="http://tempuri.org/Service/GetOutputAndEventsResponse")]
        EmailParserUI.ApiClient.Api.TupleOfOutputAndEventsLists GetOutputAndEvents(ulong from_events_history_id, ulong from_output_history_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetOutputAndEvents", ReplyAction="http://tempuri.org/Service/GetOutputAndEventsResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Api.TupleOfOutputAndEventsLists> GetOutputAndEventsAsync(ulong from_events_history_id, ulong from_output_history_id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetOutputAndEventsLastHistoryIds", ReplyAction="http://tempuri.org/Service/GetOutputAndEventsLastHistoryIdsResponse")]
        EmailParserUI.ApiClient.Model.PairOfHistoryIds GetOutputAndEventsLastHistoryIds();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetOutputAndEventsLastHistoryIds", ReplyAction="http://tempuri.org/Service/GetOutputAndEventsLastHistoryIdsResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.PairOfHistoryIds> GetOutputAndEventsLastHistoryIdsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SetDebugMode", ReplyAction="http://tempuri.org/Service/SetDebugModeResponse")]
        void SetDebugMode(bool is_enabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SetDebugMode", ReplyAction="http://tempuri.org/Service/SetDebugModeResponse")]
        System.Threading.Tasks.Task SetDebugModeAsync(bool is_enabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetDebugMode", ReplyAction="http://tempuri.org/Service/GetDebugModeResponse")]
        bool GetDebugMode();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/GetDebugMode", ReplyAction="http://tempuri.org/Service/GetDebugModeResponse")]
        System.Threading.Tasks.Task<bool> GetDebugModeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/UploadSettingsFile", ReplyAction="http://tempuri.org/Service/UploadSettingsFileResponse")]
        void UploadSettingsFile(byte[] data, long offset, long size, long total_size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/UploadSettingsFile", ReplyAction="http://tempuri.org/Service/UploadSettingsFileResponse")]
        System.Threading.Tasks.Task UploadSettingsFileAsync(byte[] data, long offset, long size, long total_size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/LoadEPSettingsFile", ReplyAction="http://tempuri.org/Service/LoadEPSettingsFileResponse")]
        void LoadEPSettingsFile(bool disable_sources);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/LoadEPSettingsFile", ReplyAction="http://tempuri.org/Service/LoadEPSettingsFileResponse")]
        System.Threading.Tasks.Task LoadEPSettingsFileAsync(bool disable_sources);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SaveToEPSettingsFile", ReplyAction="http://tempuri.org/Service/SaveToEPSettingsFileResponse")]
        void SaveToEPSettingsFile();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/SaveToEPSettingsFile", ReplyAction="http://tempuri.org/Service/SaveToEPSettingsFileResponse")]
        System.Threading.Tasks.Task SaveToEPSettingsFileAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DownloadEPSettingsFile", ReplyAction="http://tempuri.org/Service/DownloadEPSettingsFileResponse")]
        EmailParserUI.ApiClient.Model.FileChunk DownloadEPSettingsFile(long offset, long size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service/DownloadEPSettingsFile", ReplyAction="http://tempuri.org/Service/DownloadEPSettingsFileResponse")]
        System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.FileChunk> DownloadEPSettingsFileAsync(long offset, long size);
    }
}
