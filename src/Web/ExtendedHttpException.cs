/*
 * An HttpException that also carries a status text. Its constructors fill in the standard reason
 * phrase for a code through WebFunctions.GetHttpStatusText, and factory helpers create 400 and 404
 * errors.
 */
using System;
using System.Web;

namespace ValvoZa.Mind.Web {
    public class ExtendedHttpException : HttpException {
        public string StatusText { get; set; }

        /// <summary>
        /// A null message falls back to the status text, so new ExtendedHttpException(404) gets the
        /// 404 reason phrase as its message.
        /// </summary>
        public ExtendedHttpException(int statusCode, string statusText, string message, Exception innerException) : base(statusCode, message ?? statusText, innerException) {
            this.StatusText = statusText;
        }

        public ExtendedHttpException(int statusCode, string message, Exception innerException) : this(statusCode, WebFunctions.GetHttpStatusText(statusCode), message, innerException) {
        }

        public ExtendedHttpException(int statusCode, string message) : this(statusCode, WebFunctions.GetHttpStatusText(statusCode), message, null) {
        }

        /// <summary>
        /// A message on its own means status 500.
        /// </summary>
        public ExtendedHttpException(string message) : this(500, message) {
        }

        public ExtendedHttpException(int statusCode) : this(statusCode, WebFunctions.GetHttpStatusText(statusCode), null, null) {
        }

        public static ExtendedHttpException BadRequest(string message) {
            return new ExtendedHttpException(400, message);
        }

        public static ExtendedHttpException NotFound(string message) {
            return new ExtendedHttpException(404, message);
        }

    }
}
