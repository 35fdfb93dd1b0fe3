using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Properties;
using Elvizo.ESD.SAL;
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implements a HTTP chunked upload stream
    /// </summary>
    public class ChunkedUploadStream : Stream
    {
        private bool isSecuredConnection;
        private SslStream sslStream;
        private Stream netStream;
        /// <summary>
        /// CRLF closes every chunk's data. "0\r\n" is the zero-length size line and the CRLF after it
        /// the empty line that ends the body. Flush writes both after any buffered data, so calling
        /// Flush ends the chunked body rather than only pushing bytes out.
        /// </summary>
        private byte[] CRLF = System.Text.Encoding.UTF8.GetBytes("\r\n");
        private byte[] LAST_CHUNK = System.Text.Encoding.UTF8.GetBytes("0\r\n\r\n");

        //This is the internal buffer that will be flushed when it's filled in
        private const int INNER_BUFFER_SIZE = 4096;
        /// <summary>
        /// Holds bytes until a full chunk is ready. innerBufferPoint is the count held and stays
        /// between 0 and INNER_BUFFER_SIZE.
        /// </summary>
        private byte[] innerBuffer = new byte[INNER_BUFFER_SIZE];
        private int innerBufferPoint = 0;

        #region Properties

        /// <summary>
        /// Gets a value that indicates whether the current stream supports reading.
        /// </summary>
        public override bool CanRead
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value that indicates whether the current stream supports seeking.
        /// </summary>
        public override bool CanSeek
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value that indicates whether the current stream supports writing.
        /// </summary>
        public override bool CanWrite
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ChunkedUploadStream class
        /// </summary>
        /// <param name="host">The host name of the enterprise server</param>
        /// <param name="port">The hosts port number</param>
        /// <param name="path">The file path relative to the execution context</param>
        public ChunkedUploadStream(string host, int port, string path)
        {
            // Headers end with a blank line after Transfer-Encoding. The body therefore has no
            // Content-Length and must be sent as size-prefixed chunks. The authorization and
            // cookie strings are each followed by CRLF, so they must not carry their own line
            // ending.
            StringBuilder sb = new StringBuilder();
            sb.Append("POST ");
            sb.Append(path);
            sb.Append(" HTTP/1.1\r\n");
            sb.Append("Host: ");
            sb.Append(host);
            sb.Append(":" + port);
            sb.Append("\r\n");
            sb.Append(ServiceFacade.Instance.Connection.GetAuthorizationHeaderString());
            sb.Append("\r\n");
            sb.Append(ServiceFacade.Instance.Connection.GetCookieHeaderString());
            sb.Append("\r\n");
            sb.Append("Content-Type: application/octet-stream\r\n");
            sb.Append("Transfer-Encoding: chunked\r\n\r\n");

            byte[] headerBytes = System.Text.Encoding.UTF8.GetBytes(sb.ToString());

            // The constructor connects and sends the request headers. A failed connection or TLS
            // handshake throws out of construction.
            TcpClient tcpCli = new TcpClient(host, port);
            netStream = tcpCli.GetStream();

            isSecuredConnection = ServiceFacade.Instance.Connection.SecureConnection;

            if (isSecuredConnection)
            {
                // In secured mode every write goes through sslStream, and netStream is only
                // written directly for plain connections. The handshake must finish before the
                // headers are written.
                sslStream = new SslStream(netStream, false, ValidateServerCertificate);
                sslStream.AuthenticateAsClient(host);
                WriteHeader(sslStream, headerBytes);
            }
            else  // Not a secured connection
            {
                WriteHeader(netStream, headerBytes);
            }
        }

        /// <summary>
        /// Writes the request header to the given stream
        /// </summary>
        private void WriteHeader(Stream theStream, byte[] headerBytes)
        {
            theStream.Write(headerBytes, 0, headerBytes.Length);
        }

        /// <summary>
        /// The following method is invoked by the RemoteCertificateValidationDelegate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the server certificate only when the platform reported no policy errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }


        /// <summary>
        /// Flushes the content to the server
        /// </summary>
        public override void Flush()
        {
            // A partly filled buffer goes out as a final short chunk before the terminating size
            // line.
            if(innerBufferPoint > 0)
            {
                FlushInnerBuffer();
            }
            Flush(isSecuredConnection ? sslStream : netStream);
        }

        /// <summary>
        /// Flushes the stream specified in the input parameters.  
        /// If the stream is a SSL stream, an authenticated stream will flush.  Otherwise, a regular stream will flush.
        /// </summary>
        /// <param name="theStream"></param>
        private void Flush(Stream theStream)
        {
            theStream.Write(LAST_CHUNK, 0, LAST_CHUNK.Length);
            theStream.Flush();
        }

        /// <summary>
        /// Gets the stream length
        /// </summary>
        public override long Length
        {
            // Length is always 0. Write does not advance Position.
            get { return 0; }
        }

        /// <summary>
        /// Gets or sets the current stream position
        /// </summary>
        public override long Position { get; set;}

        /// <summary>
        /// Not implemented
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new Exception(Resources.MethodNotImplementedMsg);
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new Exception(Resources.MethodNotImplementedMsg);
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public override void SetLength(long value)
        {
            throw new Exception(Resources.MethodNotImplementedMsg);
        }

        /// <summary>
        /// Writes chunked data to the current stream
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // Copies byte by byte and sends a chunk each time the buffer fills. For example,
            // writing 10000 bytes sends two 4096-byte chunks and leaves 1808 bytes buffered until
            // Flush.
            for(int i=offset; i<offset+count; i++)
            {
                innerBuffer[innerBufferPoint] = buffer[i];
                innerBufferPoint++;
                if(innerBufferPoint == INNER_BUFFER_SIZE)
                {
                    FlushInnerBuffer();
                }
            }
        }

        private void FlushInnerBuffer()
        {
            // The size line is the byte count in uppercase hex, so 4096 gives "1000\r\n" and 1808
            // gives "710\r\n".
            byte[] chunkSize = System.Text.Encoding.ASCII.GetBytes(string.Format("{0:X}\r\n", innerBufferPoint));
            WriteBlockData(chunkSize, isSecuredConnection ? sslStream : netStream);
            // The reset must follow WriteBlockData, which uses innerBufferPoint as the data
            // length.
            innerBufferPoint = 0;
        }

        /// <summary>
        /// Writes a block of data to a stream.  Writes from the inner buffer.
        /// </summary>
        /// <param name="chunkSize"></param>
        /// <param name="theStream"></param>
        private void WriteBlockData(byte[] chunkSize, Stream theStream)
        {
            theStream.Write(chunkSize, 0, chunkSize.Length);
            theStream.Write(innerBuffer, 0, innerBufferPoint);
            theStream.Write(CRLF, 0, CRLF.Length);
        }

        /// <summary>
        /// Closes the internal streams
        /// </summary>
        public override void Close()
        {
            // Close does not call Flush, so buffered bytes and the terminating size line are sent
            // only if Flush ran first.
            base.Close();
            if(isSecuredConnection)
            {
                sslStream.Close();
            }
            netStream.Close();
        }
    }
}
