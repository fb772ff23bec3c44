using System.ServiceModel;
using EmailParserBackend.Parsers;
using EmailParserBackend.Static;

namespace EmailParserBackend
{
    public partial class Service
    {
        /// <summary>
        /// Runs a field of the settings on its own test input, as its editing panel shows it. With no email being
        /// processed, an attachment-reader field reads the file uploaded under its test_file_checksum.
        /// </summary>
        [OperationContract]
        public FieldParsingResults TestField(int field_id)
        {
            Field field = Settings.GetItemFromId(field_id) as Field;
            if (field == null)
                return new FieldParsingResults() { result_type = FieldParsingResults.ResultType.Error, error_message = "field_not_found:" + field_id };
            try
            {
                return field.Parse(field.test_input_text);
            }
            catch (System.Exception e)
            {
                return new FieldParsingResults() { result_type = FieldParsingResults.ResultType.Error, error_message = e.Message };
            }
        }

        [OperationContract]
        public bool IsTestFieldAttachedFileAvailable(string file_checksum)
        {
            return TestingAttachmentsFileStore.IsFileAvailable(file_checksum);
        }

        [OperationContract]
        public void UploadTestFieldAttachedFile(byte[] data, long offset, long size, long total_size, string file_checksum, string file_extension)
        {
            TestingAttachmentsFileStore.StoreAttachment(data, offset, size, total_size, file_checksum, file_extension);
        }
    }
}
