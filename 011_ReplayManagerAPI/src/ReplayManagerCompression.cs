/*
 * Packs request text for transport and unpacks replies: Encode turns a string into UTF-8 bytes,
 * gzip-compresses them and returns base64, and Decode reverses the three steps in the opposite
 * order. The two methods share no state.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace ReplayManagerAPI
{
    public static class ReplayManagerCompression
    {
        /// <summary>
        /// Converts a string into an encoded string
        /// </summary>
        /// <param name="data">string to encode</param>
        /// <returns>compressed base64 string</returns>
        public static string Encode(string data)
        {
            try {

                using (MemoryStream memory = new MemoryStream()) {
                    // The true argument leaves the memory stream open after the gzip stream
                    // closes, and closing it first writes out the remaining compressed data so
                    // ToArray sees a complete gzip stream.
                    using (Stream compressStream = new GZipStream(memory, CompressionMode.Compress, true)) {
                        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(data.ToString());
                        compressStream.Write(buffer, 0, buffer.Length);
                        compressStream.Close();
                    }
                    memory.Position = 0;
                    return Convert.ToBase64String(memory.ToArray());
                }

            } catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                // On any exception the message text is returned in place of encoded data, so
                // callers get a string either way.
                return ex.Message;
            }
        }

        /// <summary>
        /// Converts an encoded string into a plain string
        /// </summary>
        /// <param name="data">encodedstring to decompress into plain text</param>
        /// <returns>plaintext of compressed string</returns>
        public static string Decode(string data)
        {
            using (MemoryStream input = new MemoryStream()) {
                // Invalid base64 or data that is not gzip raises an exception here or from Read,
                // and nothing in this method catches it.
                Byte[] bytes = Convert.FromBase64String(data);
                input.Write(bytes, 0, bytes.Length);
                input.Position = 0;

                using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress)) {
                    using (MemoryStream output = new MemoryStream()) {
                        byte[] buffer = new byte[1024];
                        int size;
                        // Reads 1024-byte chunks until Read returns 0, which marks the end of the
                        // decompressed data.
                        while (true) {
                            size = gzip.Read(buffer, 0, buffer.Length);
                            if (size > 0) {
                                output.Write(buffer, 0, size);
                            } else {
                                break;
                            }
                        }
                        gzip.Close();
                        return System.Text.Encoding.UTF8.GetString(output.ToArray());
                    }
                }
            }
        }
    }

}
