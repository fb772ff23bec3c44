/*
 * Rebuilds attachment files that arrive in chunks as temporary files keyed by their MD5 checksum.
 * A chunk at offset 0 starts a new file and replaces any earlier entry with the same checksum;
 * later chunks are written at their offsets into that file. GetAttachmentPath recomputes the MD5
 * and returns the path only when it matches, so an incomplete file is rejected. The mapping is a
 * plain List shared by all callers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace EmailParserBackend.Static
{
    /// <summary>
    /// This class manages access to attachments that are being processed.
    /// </summary>
    public static class TestingAttachmentsFileStore
    {
        private class ChecksumNPathPair
        {
            public string checksum;
            public string path;
        }

        /// <summary>
        /// Entries are removed only when the same checksum starts again at offset 0.
        /// </summary>
        private static List<ChecksumNPathPair> cnp_list = new List<ChecksumNPathPair>();

        public static bool IsFileAvailable(string checksum)
        {
            // True once the first chunk has been received, even if the file is not yet complete.
            return cnp_list.Exists(x => x.checksum.Equals(checksum));
        }

        /// <summary>
        /// Returns the path of the file with the given checksum assuming that the file has arrived. Throws an exception if the file has not been stored or has been corrupted somehow.
        /// </summary>
        /// <param name="checksum"></param>
        /// <returns></returns>
        public static string GetAttachmentPath(string checksum)
        {
            var match = cnp_list.FirstOrDefault(x => x.checksum.Equals(checksum));
            if (match == null)
                throw new Exception("File with checksum " + checksum + " has not been stored.");
            string path = match.path;
            
            if (!File.Exists(path))
                throw new Exception("File " + path + " does not exist.");

            string currentSum = GetMD5Checksum(path);
            // The comparison is case-sensitive, so the checksum must be lowercase hex without
            // dashes, as GetMD5Checksum produces.
            if (!currentSum.Equals(checksum))
                throw new Exception("File checksum not equal to MD5 checksum.");
            return path;

        }

        public static void StoreAttachment(byte[] data, long offset, long size, long total_size, string file_checksum, string file_extension)
        {
            if (offset == 0)
            {
                int count_removed = cnp_list.RemoveAll(x => x.checksum.Equals(file_checksum));
                // Random file name with the given extension, placed in the system temp folder.
                string path = Path.GetRandomFileName();
                path = Path.ChangeExtension(path, file_extension);
                path = Path.Combine(Path.GetTempPath(), path);
                var match = new ChecksumNPathPair() { checksum = file_checksum, path = path };
                cnp_list.Add(match);

                using (FileStream fo = new FileStream(path, FileMode.Create, System.IO.FileAccess.Write))
                {
                    // Pre-sizes the file to total_size so later chunks can seek anywhere. Bytes
                    // not yet written read as zeros until their chunk arrives.
                    fo.SetLength(total_size);
                    // offset is a position in the file, not in data. The chunk is always read from
                    // the start of data. A size above int.MaxValue makes Convert.ToInt32 throw.
                    fo.Write(data, 0, Convert.ToInt32(size));
                    fo.Close();
                }
            }
            else
            {
                // A later chunk with no recorded first chunk is refused, and the sender must start
                // again at offset 0.
                if (!cnp_list.Exists(x => x.checksum.Equals(file_checksum)))
                    throw new Exception("Received data out of sync for file " + file_checksum + ". You should send the file again from the start.");
                string current_path = cnp_list.FirstOrDefault(x => x.checksum.Equals(file_checksum)).path;

                using (FileStream fo = new FileStream(current_path, FileMode.Open, System.IO.FileAccess.Write))
                {
                    fo.Seek(offset, SeekOrigin.Begin);
                    fo.Write(data, 0, Convert.ToInt32(size));
                    fo.Close();
                }
            }
        }

        private static string GetMD5Checksum(string path)
        {
            using (MD5 md5 = MD5.Create())
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    // The hash bytes are formatted as hex pairs, dashes removed, then lowercased.
                    // For example, bytes AB 01 give "AB-01" and then "ab01".
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
            }
        }
    }
}
