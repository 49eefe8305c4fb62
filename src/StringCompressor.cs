/*
 * Extension methods that turn a string into Base64 text holding its gzip-compressed UTF-8 bytes,
 * and back. The payload starts with four bytes giving the uncompressed byte length in BitConverter
 * order, followed by the gzip stream; DecompressString relies on that prefix to size its output
 * buffer.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class StringCompressor
{
    public static string CompressString(this string text)
    {
        byte[] buffer = Encoding.UTF8.GetBytes(text);
        MemoryStream ms = new MemoryStream();
        // leaveOpen is true so ms survives the GZipStream's disposal, which flushes the last
        // compressed block; reading ms before that would miss data.
        using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
        {
            zip.Write(buffer, 0, buffer.Length);
        }

        ms.Position = 0;

        byte[] compressed = new byte[ms.Length];
        ms.Read(compressed, 0, compressed.Length);

        byte[] gzBuffer = new byte[compressed.Length + 4];
        System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
        System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
        return Convert.ToBase64String(gzBuffer);
    }

    public static string DecompressString(this string compressedText)
    {
        byte[] gzBuffer = Convert.FromBase64String(compressedText);
        using (MemoryStream ms = new MemoryStream())
        {
            int msgLength = BitConverter.ToInt32(gzBuffer, 0);
            ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

            byte[] buffer = new byte[msgLength];

            ms.Position = 0;
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
            {
                // The whole output is copied into the buffer, however many reads it takes.
                zip.CopyTo(new MemoryStream(buffer));
            }

            return Encoding.UTF8.GetString(buffer);
        }
    }
}
