using System.Runtime.CompilerServices;

namespace EmailParserUI.ApiClient {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServiceClient : System.ServiceModel.ClientBase<Service>, Service
    {
        public ServiceClient()
        {
        }

        public ServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public ServiceClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public ServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress
            remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public ServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress
            remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.LambdaFunctionInfo> ListAvailableAwsLambdaFunctions(int aws_lambda_action_id)
        {
            return base.Channel.ListAvailableAwsLambdaFunctions( aws_lambda_action_id );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.LambdaFunctionInfo>> ListAvailableAwsLambdaFunctionsAsync(int aws_lambda_action_id)
        {
            return base.Channel.ListAvailableAwsLambdaFunctionsAsync(aws_lambda_action_id);
        }

        public int BeginTaskGetImapFolders(int email_source_id)
        {
            return base.Channel.BeginTaskGetImapFolders( email_source_id );
        }

        public System.Threading.Tasks.Task<int> BeginTaskGetImapFoldersAsync(int email_source_id)
        {
            return base.Channel.BeginTaskGetImapFoldersAsync(email_source_id);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring GetTaskResultGetImapFolders(int task_id)
        {
            return base.Channel.GetTaskResultGetImapFolders( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring> GetTaskResultGetImapFoldersAsync(int task_id)
        {
            return base.Channel.GetTaskResultGetImapFoldersAsync(task_id);
        }

        public int BeginTaskCheckOAuthState(int item_id)
        {
            return base.Channel.BeginTaskCheckOAuthState( item_id );
        }

        public System.Threading.Tasks.Task<int> BeginTaskCheckOAuthStateAsync(int item_id)
        {
            return base.Channel.BeginTaskCheckOAuthStateAsync(item_id);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfOAuthState GetTaskRestultCheckOAuthState(int task_id)
        {
            return base.Channel.GetTaskRestultCheckOAuthState( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfOAuthState> GetTaskRestultCheckOAuthStateAsync(int task_id)
        {
            return base.Channel.GetTaskRestultCheckOAuthStateAsync(task_id);
        }

        public string StartOAuthFlow(string gmail_email_adrress, EmailParserUI.ApiClient.Model.OAuthServiceType service_type)
        {
            return base.Channel.StartOAuthFlow( gmail_email_adrress, service_type );
        }

        public System.Threading.Tasks.Task<string> StartOAuthFlowAsync(string gmail_email_adrress, EmailParserUI.ApiClient.Model.OAuthServiceType service_type)
        {
            return base.Channel.StartOAuthFlowAsync(gmail_email_adrress, service_type);
        }

        public void CancelOAuthWaitingForAuthorization()
        {
            base.Channel.CancelOAuthWaitingForAuthorization();
        }
        
        public System.Threading.Tasks.Task CancelOAuthWaitingForAuthorizationAsync()
        {
            return base.Channel.CancelOAuthWaitingForAuthorizationAsync();
        }

        public int BeginTaskGetOffice365Folders(int source_id)
        {
            return base.Channel.BeginTaskGetOffice365Folders( source_id );
        }

        public System.Threading.Tasks.Task<int> BeginTaskGetOffice365FoldersAsync(int source_id)
        {
            return base.Channel.BeginTaskGetOffice365FoldersAsync(source_id);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfArrayOfOffice365FolderInfo GetTaskResultGetOffice365Folders(int task_id)
        {
            return base.Channel.GetTaskResultGetOffice365Folders( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfOffice365FolderInfo> GetTaskResultGetOffice365FoldersAsync(int task_id)
        {
            return base.Channel.GetTaskResultGetOffice365FoldersAsync(task_id);
        }

        public int BeginTaskGetDriveItems(int action_google_sheets_id)
        {
            return base.Channel.BeginTaskGetDriveItems( action_google_sheets_id );
        }

        public System.Threading.Tasks.Task<int> BeginTaskGetDriveItemsAsync(int action_google_sheets_id)
        {
            return base.Channel.BeginTaskGetDriveItemsAsync(action_google_sheets_id);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfArrayOfGoogleDriveItemInfo GetTaskResultGetDriveItems(int task_id)
        {
            return base.Channel.GetTaskResultGetDriveItems( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfGoogleDriveItemInfo> GetTaskResultGetDriveItemsAsync(int task_id)
        {
            return base.Channel.GetTaskResultGetDriveItemsAsync(task_id);
        }

        public void CreateNewSpreadSheet(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet)
        {
            base.Channel.CreateNewSpreadSheet( action_google_sheet );
        }
        
        public System.Threading.Tasks.Task CreateNewSpreadSheetAsync(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet)
        {
            return base.Channel.CreateNewSpreadSheetAsync(action_google_sheet);
        }

        public void RenameSpreadSheet(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet, string drive_file_id, string new_name)
        {
            base.Channel.RenameSpreadSheet( action_google_sheet, drive_file_id, new_name );
        }
        
        public System.Threading.Tasks.Task RenameSpreadSheetAsync(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet, string drive_file_id, string new_name)
        {
            return base.Channel.RenameSpreadSheetAsync(action_google_sheet, drive_file_id, new_name);
        }

        public void DeleteSpreadSheet(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet, string drive_file_id)
        {
            base.Channel.DeleteSpreadSheet( action_google_sheet, drive_file_id );
        }
        
        public System.Threading.Tasks.Task DeleteSpreadSheetAsync(EmailParserUI.ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet, string drive_file_id)
        {
            return base.Channel.DeleteSpreadSheetAsync(action_google_sheet, drive_file_id);
        }

        public ulong SetGroupList(System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemGroup> groups_list)
        {
            return base.Channel.SetGroupList( groups_list );
        }

        public System.Threading.Tasks.Task<ulong> SetGroupListAsync(System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemGroup> groups_list)
        {
            return base.Channel.SetGroupListAsync(groups_list);
        }

        public System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemGroup> GetGroupsList()
        {
            return base.Channel.GetGroupsList();
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemGroup>> GetGroupsListAsync()
        {
            return base.Channel.GetGroupsListAsync();
        }

        public EmailParserUI.ApiClient.Model.LicenseInfo GetLicenseStatus()
        {
            return base.Channel.GetLicenseStatus();
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.LicenseInfo> GetLicenseStatusAsync()
        {
            return base.Channel.GetLicenseStatusAsync();
        }

        public EmailParserUI.ApiClient.Model.ValidateLicenseKeyResult ValidateLicenseKey(string key)
        {
            return base.Channel.ValidateLicenseKey( key );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.ValidateLicenseKeyResult> ValidateLicenseKeyAsync(string key)
        {
            return base.Channel.ValidateLicenseKeyAsync(key);
        }

        public string GetSettingsPath()
        {
            return base.Channel.GetSettingsPath();
        }

        public System.Threading.Tasks.Task<string> GetSettingsPathAsync()
        {
            return base.Channel.GetSettingsPathAsync();
        }

        public int BeginTaskGetExchangeFolders(int exchange_source_id)
        {
            return base.Channel.BeginTaskGetExchangeFolders( exchange_source_id );
        }

        public System.Threading.Tasks.Task<int> BeginTaskGetExchangeFoldersAsync(int exchange_source_id)
        {
            return base.Channel.BeginTaskGetExchangeFoldersAsync(exchange_source_id);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring GetTaskResultGetExchangeFolders(int task_id)
        {
            return base.Channel.GetTaskResultGetExchangeFolders( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring> GetTaskResultGetExchangeFoldersAsync(int task_id)
        {
            return base.Channel.GetTaskResultGetExchangeFoldersAsync(task_id);
        }

        public void StartEwsUrlAutodiscovery(string email_address)
        {
            base.Channel.StartEwsUrlAutodiscovery( email_address );
        }

        public System.Threading.Tasks.Task StartEwsUrlAutodiscoveryAsync(string email_address)
        {
            return base.Channel.StartEwsUrlAutodiscoveryAsync(email_address);
        }

        public System.Collections.ObjectModel.ObservableCollection<string> GetEwsUrlAutodiscoveryOutput()
        {
            return base.Channel.GetEwsUrlAutodiscoveryOutput();
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<string>> GetEwsUrlAutodiscoveryOutputAsync()
        {
            return base.Channel.GetEwsUrlAutodiscoveryOutputAsync();
        }

        public string RetrieveLastEwsAutodiscoveredUrl()
        {
            return base.Channel.RetrieveLastEwsAutodiscoveredUrl();
        }

        public System.Threading.Tasks.Task<string> RetrieveLastEwsAutodiscoveredUrlAsync()
        {
            return base.Channel.RetrieveLastEwsAutodiscoveredUrlAsync();
        }

        public EmailParserUI.ApiClient.Model.Fields.FieldParsingResults TestField(int field_id)
        {
            return base.Channel.TestField( field_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.Fields.FieldParsingResults> TestFieldAsync(int field_id)
        {
            return base.Channel.TestFieldAsync(field_id);
        }

        public bool IsTestFieldAttachedFileAvailable(string file_checksum)
        {
            return base.Channel.IsTestFieldAttachedFileAvailable( file_checksum );
        }

        public System.Threading.Tasks.Task<bool> IsTestFieldAttachedFileAvailableAsync(string file_checksum)
        {
            return base.Channel.IsTestFieldAttachedFileAvailableAsync(file_checksum);
        }

        public void UploadTestFieldAttachedFile(byte[] data, long offset, long size, long total_size, string file_checksum, string file_extension)
        {
            base.Channel.UploadTestFieldAttachedFile( data, offset, size, total_size, file_checksum, file_extension );
        }
        
        public System.Threading.Tasks.Task UploadTestFieldAttachedFileAsync(byte[] data, long offset, long size, long total_size, string file_checksum, string file_extension)
        {
            return base.Channel.UploadTestFieldAttachedFileAsync(data, offset, size, total_size, file_checksum, file_extension);
        }

        public int BeginTaskGetGmailLabels(int gmail_source_id)
        {
            return base.Channel.BeginTaskGetGmailLabels( gmail_source_id );
        }

        public System.Threading.Tasks.Task<int> BeginTaskGetGmailLabelsAsync(int gmail_source_id)
        {
            return base.Channel.BeginTaskGetGmailLabelsAsync(gmail_source_id);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring GetTaskResultGetGmailLabels(int task_id)
        {
            return base.Channel.GetTaskResultGetGmailLabels( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfstring> GetTaskResultGetGmailLabelsAsync(int task_id)
        {
            return base.Channel.GetTaskResultGetGmailLabelsAsync(task_id);
        }

        public int GetNewId()
        {
            return base.Channel.GetNewId();
        }

        public System.Threading.Tasks.Task<int> GetNewIdAsync()
        {
            return base.Channel.GetNewIdAsync();
        }

        public string GetItemStatus(int item_id)
        {
            return base.Channel.GetItemStatus( item_id );
        }

        public System.Threading.Tasks.Task<string> GetItemStatusAsync(int item_id)
        {
            return base.Channel.GetItemStatusAsync(item_id);
        }

        public System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemIdStatusPair> GetItemsStatus(System.Collections.ObjectModel.ObservableCollection<int> items_id)
        {
            return base.Channel.GetItemsStatus( items_id );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.ItemIdStatusPair>> GetItemsStatusAsync(System.Collections.ObjectModel.ObservableCollection<int> items_id)
        {
            return base.Channel.GetItemsStatusAsync(items_id);
        }

        public System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.FieldNameList> GetFieldNamesGeneratedByPreviousItems(int id)
        {
            return base.Channel.GetFieldNamesGeneratedByPreviousItems( id );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.FieldNameList>> GetFieldNamesGeneratedByPreviousItemsAsync(int id)
        {
            return base.Channel.GetFieldNamesGeneratedByPreviousItemsAsync(id);
        }

        public System.Collections.ObjectModel.ObservableCollection<ulong> AddItems(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> new_items, int position)
        {
            return base.Channel.AddItems( list_type, new_items, position );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> AddItemsAsync(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> new_items, int position)
        {
            return base.Channel.AddItemsAsync(list_type, new_items, position);
        }

        public EmailParserUI.ApiClient.Model.Item GetItem(int id)
        {
            return base.Channel.GetItem( id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.Item> GetItemAsync(int id)
        {
            return base.Channel.GetItemAsync(id);
        }

        public System.Collections.ObjectModel.ObservableCollection<ulong> DeleteItems(System.Collections.ObjectModel.ObservableCollection<int> ids)
        {
            return base.Channel.DeleteItems( ids );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> DeleteItemsAsync(System.Collections.ObjectModel.ObservableCollection<int> ids)
        {
            return base.Channel.DeleteItemsAsync(ids);
        }

        public System.Collections.ObjectModel.ObservableCollection<ulong> ReplaceItems(System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> new_items)
        {
            return base.Channel.ReplaceItems( new_items );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> ReplaceItemsAsync(System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> new_items)
        {
            return base.Channel.ReplaceItemsAsync(new_items);
        }

        public System.Collections.ObjectModel.ObservableCollection<ulong> MoveItems(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.MovePair> moves)
        {
            return base.Channel.MoveItems( list_type, moves );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> MoveItemsAsync(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.MovePair> moves)
        {
            return base.Channel.MoveItemsAsync(list_type, moves);
        }

        public System.Collections.ObjectModel.ObservableCollection<ulong> SwapItems(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.SwapPair> swaps)
        {
            return base.Channel.SwapItems( list_type, swaps );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> SwapItemsAsync(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.SwapPair> swaps)
        {
            return base.Channel.SwapItemsAsync(list_type, swaps);
        }

        public System.Collections.ObjectModel.ObservableCollection<ulong> MoveItems2(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<int> indexes, int new_index)
        {
            return base.Channel.MoveItems2( list_type, indexes, new_index );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<ulong>> MoveItems2Async(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<int> indexes, int new_index)
        {
            return base.Channel.MoveItems2Async(list_type, indexes, new_index);
        }

        public System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> GetList(EmailParserUI.ApiClient.Model.ListType list_type)
        {
            return base.Channel.GetList( list_type );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item>> GetListAsync(EmailParserUI.ApiClient.Model.ListType list_type)
        {
            return base.Channel.GetListAsync(list_type);
        }

        public ulong SetList(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> list)
        {
            return base.Channel.SetList( list_type, list );
        }

        public System.Threading.Tasks.Task<ulong> SetListAsync(EmailParserUI.ApiClient.Model.ListType list_type, System.Collections.ObjectModel.ObservableCollection<EmailParserUI.ApiClient.Model.Item> list)
        {
            return base.Channel.SetListAsync(list_type, list);
        }

        public int CreateLogSnapshot()
        {
            return base.Channel.CreateLogSnapshot();
        }

        public System.Threading.Tasks.Task<int> CreateLogSnapshotAsync()
        {
            return base.Channel.CreateLogSnapshotAsync();
        }

        public EmailParserUI.ApiClient.Model.FileChunk DownloadLogSnapshot(int log_snapshot_id, long offset, long size)
        {
            return base.Channel.DownloadLogSnapshot( log_snapshot_id, offset, size );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.FileChunk> DownloadLogSnapshotAsync(int log_snapshot_id, long offset, long size)
        {
            return base.Channel.DownloadLogSnapshotAsync(log_snapshot_id, offset, size);
        }

        public double GetUpTime()
        {
            return base.Channel.GetUpTime();
        }

        public System.Threading.Tasks.Task<double> GetUpTimeAsync()
        {
            return base.Channel.GetUpTimeAsync();
        }

        public void Exit()
        {
            base.Channel.Exit();
        }

        public System.Threading.Tasks.Task ExitAsync()
        {
            return base.Channel.ExitAsync();
        }

        public int BeginTaskGetEmailUids(string search_query, EmailParserUI.ApiClient.Model.EmailSortOrder sort_order, int email_source_id, int page_number, int emails_per_page)
        {
            return base.Channel.BeginTaskGetEmailUids( search_query, sort_order, email_source_id, page_number, emails_per_page );
        }

        public System.Threading.Tasks.Task<int> BeginTaskGetEmailUidsAsync(string search_query, EmailParserUI.ApiClient.Model.EmailSortOrder sort_order, int email_source_id, int page_number, int emails_per_page)
        {
            return base.Channel.BeginTaskGetEmailUidsAsync(search_query, sort_order, email_source_id, page_number, emails_per_page);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfEmailUidsSubset GetTaskResultGetEmailUids(int task_id)
        {
            return base.Channel.GetTaskResultGetEmailUids( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfEmailUidsSubset> GetTaskResultGetEmailUidsAsync(int task_id)
        {
            return base.Channel.GetTaskResultGetEmailUidsAsync(task_id);
        }

        public int GetEmailPageNumber(int email_source_id, string email_uid, EmailParserUI.ApiClient.Model.EmailSortOrder sort_order)
        {
            return base.Channel.GetEmailPageNumber( email_source_id, email_uid, sort_order );
        }

        public System.Threading.Tasks.Task<int> GetEmailPageNumberAsync(int email_source_id, string email_uid, EmailParserUI.ApiClient.Model.EmailSortOrder sort_order)
        {
            return base.Channel.GetEmailPageNumberAsync(email_source_id, email_uid, sort_order);
        }

        public int BeginTaskGetEmail(int email_source_id, string uid)
        {
            return base.Channel.BeginTaskGetEmail( email_source_id, uid );
        }

        public System.Threading.Tasks.Task<int> BeginTaskGetEmailAsync(int email_source_id, string uid)
        {
            return base.Channel.BeginTaskGetEmailAsync(email_source_id, uid);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfEmail GetTaskResultGetEmail(int task_id)
        {
            return base.Channel.GetTaskResultGetEmail( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfEmail> GetTaskResultGetEmailAsync(int task_id)
        {
            return base.Channel.GetTaskResultGetEmailAsync(task_id);
        }

        public string GetEmailLog(int email_source_id, string uid)
        {
            return base.Channel.GetEmailLog( email_source_id, uid );
        }

        public System.Threading.Tasks.Task<string> GetEmailLogAsync(int email_source_id, string uid)
        {
            return base.Channel.GetEmailLogAsync(email_source_id, uid);
        }

        public bool IsEmailProcessed(int email_source_id, string uid)
        {
            return base.Channel.IsEmailProcessed( email_source_id, uid );
        }

        public System.Threading.Tasks.Task<bool> IsEmailProcessedAsync(int email_source_id, string uid)
        {
            return base.Channel.IsEmailProcessedAsync(email_source_id, uid);
        }

        public int BeginTaskGetListOfBriefEmails(int email_source_id, System.Collections.ObjectModel.ObservableCollection<string> uids)
        {
            return base.Channel.BeginTaskGetListOfBriefEmails( email_source_id, uids );
        }

        public System.Threading.Tasks.Task<int> BeginTaskGetListOfBriefEmailsAsync(int email_source_id, System.Collections.ObjectModel.ObservableCollection<string> uids)
        {
            return base.Channel.BeginTaskGetListOfBriefEmailsAsync(email_source_id, uids);
        }

        public EmailParserUI.ApiClient.Model.TaskResultOfArrayOfBriefEmail GetTaskResultGetListOfBriefEmails(int task_id)
        {
            return base.Channel.GetTaskResultGetListOfBriefEmails( task_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.TaskResultOfArrayOfBriefEmail> GetTaskResultGetListOfBriefEmailsAsync(int task_id)
        {
            return base.Channel.GetTaskResultGetListOfBriefEmailsAsync(task_id);
        }

        public EmailParserUI.ApiClient.Model.FileChunk DownloadEmailFile(string uid, int email_source_id, int offset, int size)
        {
            return base.Channel.DownloadEmailFile( uid, email_source_id, offset, size );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.FileChunk> DownloadEmailFileAsync(string uid, int email_source_id, int offset, int size)
        {
            return base.Channel.DownloadEmailFileAsync(uid, email_source_id, offset, size);
        }

        public EmailParserUI.ApiClient.Model.FileChunk DownloadEmailAttachment(int email_source_id, string uid, int attachment_index, int offset, int size)
        {
            return base.Channel.DownloadEmailAttachment( email_source_id, uid, attachment_index, offset, size );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.FileChunk> DownloadEmailAttachmentAsync(int email_source_id, string uid, int attachment_index, int offset, int size)
        {
            return base.Channel.DownloadEmailAttachmentAsync(email_source_id, uid, attachment_index, offset, size);
        }

        public long GetAttachmentSize(int email_source_id, string uid, int attachment_index)
        {
            return base.Channel.GetAttachmentSize( email_source_id, uid, attachment_index );
        }

        public System.Threading.Tasks.Task<long> GetAttachmentSizeAsync(int email_source_id, string uid, int attachment_index)
        {
            return base.Channel.GetAttachmentSizeAsync(email_source_id, uid, attachment_index);
        }

        public System.Collections.ObjectModel.ObservableCollection<long> GetAttachmentsSize(int email_source_id, string uid)
        {
            return base.Channel.GetAttachmentsSize( email_source_id, uid );
        }

        public System.Threading.Tasks.Task<System.Collections.ObjectModel.ObservableCollection<long>> GetAttachmentsSizeAsync(int email_source_id, string uid)
        {
            return base.Channel.GetAttachmentsSizeAsync(email_source_id, uid);
        }

        public void AddEmailUidsToTheProcessingQueue(System.Collections.ObjectModel.ObservableCollection<string> uids, int email_source_id)
        {
            base.Channel.AddEmailUidsToTheProcessingQueue( uids, email_source_id );
        }
        
        public System.Threading.Tasks.Task AddEmailUidsToTheProcessingQueueAsync(System.Collections.ObjectModel.ObservableCollection<string> uids, int email_source_id)
        {
            return base.Channel.AddEmailUidsToTheProcessingQueueAsync(uids, email_source_id);
        }

        public void ResetSource(int email_source_id)
        {
            base.Channel.ResetSource( email_source_id );
        }
        
        public System.Threading.Tasks.Task ResetSourceAsync(int email_source_id)
        {
            return base.Channel.ResetSourceAsync(email_source_id);
        }

        public EmailParserUI.ApiClient.Model.SourceFeatureSet GetSourceSupportedFeatures(int email_source_id)
        {
            return base.Channel.GetSourceSupportedFeatures( email_source_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.SourceFeatureSet> GetSourceSupportedFeaturesAsync(int email_source_id)
        {
            return base.Channel.GetSourceSupportedFeaturesAsync(email_source_id);
        }

        public EmailParserUI.ApiClient.Api.TupleOfOutputAndEventsLists GetOutputAndEvents(ulong from_events_history_id, ulong from_output_history_id)
        {
            return base.Channel.GetOutputAndEvents( from_events_history_id, from_output_history_id );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Api.TupleOfOutputAndEventsLists> GetOutputAndEventsAsync(ulong from_events_history_id, ulong from_output_history_id)
        {
            return base.Channel.GetOutputAndEventsAsync(from_events_history_id, from_output_history_id);
        }

        public EmailParserUI.ApiClient.Model.PairOfHistoryIds GetOutputAndEventsLastHistoryIds()
        {
            return base.Channel.GetOutputAndEventsLastHistoryIds();
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.PairOfHistoryIds> GetOutputAndEventsLastHistoryIdsAsync()
        {
            return base.Channel.GetOutputAndEventsLastHistoryIdsAsync();
        }
        
        public void SetDebugMode(bool is_enabled)
        {
            base.Channel.SetDebugMode( is_enabled );
        }
        
        public System.Threading.Tasks.Task SetDebugModeAsync(bool is_enabled)
        {
            return base.Channel.SetDebugModeAsync(is_enabled);
        }

        public bool GetDebugMode()
        {
            return base.Channel.GetDebugMode();
        }

        public System.Threading.Tasks.Task<bool> GetDebugModeAsync()
        {
            return base.Channel.GetDebugModeAsync();
        }

        public void UploadSettingsFile(byte[] data, long offset, long size, long total_size)
        {
            base.Channel.UploadSettingsFile( data, offset, size, total_size );
        }
        
        public System.Threading.Tasks.Task UploadSettingsFileAsync(byte[] data, long offset, long size, long total_size)
        {
            return base.Channel.UploadSettingsFileAsync(data, offset, size, total_size);
        }

        public void LoadEPSettingsFile(bool disable_sources)
        {
            base.Channel.LoadEPSettingsFile( disable_sources );
        }
        
        public System.Threading.Tasks.Task LoadEPSettingsFileAsync(bool disable_sources)
        {
            return base.Channel.LoadEPSettingsFileAsync(disable_sources);
        }

        public void SaveToEPSettingsFile()
        {
            base.Channel.SaveToEPSettingsFile();
        }
        
        public System.Threading.Tasks.Task SaveToEPSettingsFileAsync()
        {
            return base.Channel.SaveToEPSettingsFileAsync();
        }

        public EmailParserUI.ApiClient.Model.FileChunk DownloadEPSettingsFile(long offset, long size)
        {
            return base.Channel.DownloadEPSettingsFile( offset, size );
        }

        public System.Threading.Tasks.Task<EmailParserUI.ApiClient.Model.FileChunk> DownloadEPSettingsFileAsync(long offset, long size)
        {
            return base.Channel.DownloadEPSettingsFileAsync(offset, size);
        }
    }
}
