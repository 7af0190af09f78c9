using System;
using System.IO.Compression;
using System.Web;

namespace ValvoZa.Mind.Web {
    public static class WebFunctions {

        /// <summary>
        /// The standard reason phrase, e.g. "Not Found" for 404.
        /// </summary>
        public static string GetHttpStatusText(int statusCode) {
            return HttpWorkerRequest.GetStatusDescription(statusCode);
        }

        /// <summary>
        /// Compresses the response body with gzip, or else deflate, when the request's
        /// Accept-Encoding names it; otherwise the response is left as it is.
        /// </summary>
        public static void EnableResponseCompression(HttpRequest request, HttpResponse response) {
            var accept = request.Headers["Accept-Encoding"] ?? "";
            if (accept.IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0) {
                response.Filter = new GZipStream(response.Filter, CompressionMode.Compress);
                response.AppendHeader("Content-Encoding", "gzip");
            }
            else if (accept.IndexOf("deflate", StringComparison.OrdinalIgnoreCase) >= 0) {
                response.Filter = new DeflateStream(response.Filter, CompressionMode.Compress);
                response.AppendHeader("Content-Encoding", "deflate");
            }
        }
    }
}
