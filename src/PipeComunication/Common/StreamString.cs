/*
 * Frames UTF-8 strings with a two-byte big-endian length prefix over any stream, and reads and
 * writes the same format. On any failure it disposes the underlying stream before rethrowing, so a
 * framing error ends the connection.
 */
using System;
using System.IO;
using System.Text;

namespace PipeComunication.Common
{
    public class StreamString
    {
        private Stream ioStream;
        private UTF8Encoding streamEncoding;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new UTF8Encoding();
        }

        public string ReadString()
        {
            try
            {
                int len = 0;

                // The high byte comes first: bytes 1 and 44 give 1*256+44 = 300 bytes to read.
                len = ioStream.ReadByte() * 256;
                len += ioStream.ReadByte();
                var inBuffer = new byte[len];
                // Read may return fewer bytes than asked for, so this loops until the whole body
                // arrives; a return of zero means the peer closed mid-message.
                for (int read = 0; read < len; )
                {
                    int count = ioStream.Read(inBuffer, read, len - read);
                    if (count == 0)
                        throw new EndOfStreamException();
                    read += count;
                }

                return streamEncoding.GetString(inBuffer);
            }
            catch (Exception ex)
            {
                ioStream.Dispose();
                throw ex;
            }
        }

        public int WriteString(string outString)
        {
            try
            {
                byte[] outBuffer = streamEncoding.GetBytes(outString);
                int len = outBuffer.Length;
                // The prefix holds at most 65535, so longer payloads are cut to that many bytes.
                if (len > UInt16.MaxValue)
                {
                    len = (int)UInt16.MaxValue;
                }

                ioStream.WriteByte((byte)(len / 256));
                ioStream.WriteByte((byte)(len & 255));
                ioStream.Write(outBuffer, 0, len);
                ioStream.Flush();

                return outBuffer.Length + 2;
            }
            catch (Exception ex)
            {
                ioStream.Dispose();
                throw ex;
            }
        }
    }
}
