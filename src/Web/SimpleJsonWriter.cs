/*
 * Streams JSON token by token to an HTTP response or any stream, without building a document in
 * memory. The only state kept between calls is lastNeedsSeperator. Each finished value or closing
 * bracket sets it, and the next array, object, property name or value writes a comma first when it
 * is set. The order of the caller's Begin, Write and End calls alone decides the nesting of the
 * output.
 */
using System;
using System.IO;
using System.Web;

namespace ValvoZa.Mind.Web {
    public class SimpleJsonWriter : IDisposable {

        readonly StreamWriter writer;
        bool disposedValue = false;

        /// <summary>
        /// The content type and compression are set up before any body text goes through the
        /// wrapping writer.
        /// </summary>
        public SimpleJsonWriter(HttpContext context) {
            context.Response.ContentType = "application/json";
            WebFunctions.EnableResponseCompression(context.Request, context.Response);
            writer = new StreamWriter(context.Response.OutputStream);
        }

        public SimpleJsonWriter(Stream stream) {
            writer = new StreamWriter(stream);
        }

        public void BeginArray() {
            if (lastNeedsSeperator)
                writer.Write(",");
            writer.Write("[");
            // An opened container has no element yet, so the first element written inside it takes
            // no comma.
            lastNeedsSeperator = false;
        }

        public void BeginObject() {
            if (lastNeedsSeperator)
                writer.Write(",");
            writer.Write("{");
            lastNeedsSeperator = false;
        }

        public void Close() {
            writer.Close();
        }

        public void EndArray() {
            writer.Write("]");
            // A closed container counts as a finished value, so a sibling written after it gets a
            // comma, as in "[1],[2]".
            lastNeedsSeperator = true;
        }

        public void EndObject() {
            writer.Write("}");
            lastNeedsSeperator = true;
        }

        public void WriteProperty(string key, int? value) {
            // A null number is written as JSON null rather than being left out.
            if (value.HasValue)
                WritePropertyImpl(key, value.ToString());
            else
                WritePropertyNull(key);
        }

        public void WriteProperty(string key, long? value) {
            if (value.HasValue)
                WritePropertyImpl(key, value.ToString());
            else
                WritePropertyNull(key);
        }

        public void WriteProperty(string key, bool value) {
            WritePropertyImpl(key, value ? "true" : "false");
        }

        public void WriteProperty(string key, string value) {
            WritePropertyImpl(key, EncodeValue(value));
        }

        public void WritePropertyName(string key) {
            if (lastNeedsSeperator)
                writer.Write(",");
            writer.Write("\"" + key + "\":");
            // The value that follows the name takes no comma of its own.
            lastNeedsSeperator = false;
        }

        public void WritePropertyNull(string key) {
            WritePropertyName(key);
            writer.Write("null");
            lastNeedsSeperator = true;
        }

        public void WriteValue(string value) {
            if (lastNeedsSeperator)
                writer.Write(",");
            writer.Write(EncodeValue(value));
            lastNeedsSeperator = true;
        }

        string EncodeValue(string value) {
            // Strings are escaped and quoted, so a value containing a quote becomes a quoted
            // string with the quote escaped. A null string becomes the bare literal null.
            if (value != null)
                return HttpUtility.JavaScriptStringEncode(value, addDoubleQuotes: true);
            else
                return "null";
        }

        void WritePropertyImpl(string key, string value) {
            WritePropertyName(key);
            writer.Write(value);
            lastNeedsSeperator = true;
        }

        #region IDisposable Support

        bool lastNeedsSeperator;

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            // A second Dispose call does nothing. Close and Dispose both close the underlying
            // stream through the StreamWriter.
            if (!disposedValue) {
                if (disposing) {
                    writer.Dispose();
                }
                disposedValue = true;
            }
        }
        #endregion
    }
}
