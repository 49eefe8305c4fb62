// Replaces BestHTTP's HTTPResponse: status line and body of a finished request.
using System.Text;

namespace BestHTTP
{
    /// <summary>
    /// Holds only the status and body. BestHTTP's response also carries the headers.
    /// </summary>
    public class HTTPResponse
    {
        string text;

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data ?? new byte[0];
        }

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public string DataAsText { get { return text ?? (text = Encoding.UTF8.GetString(Data)); } }
    }
}
