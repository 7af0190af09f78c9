/*
 * Tests for the web helpers: SimpleJsonWriter writing JSON to an HTTP response or to a stream, and
 * ExtendedHttpException. WorkerRequest plays the web server inside the test process, so an
 * HttpContext can be built without hosting. WriteJson drives one request through the writer and
 * returns what the server would have sent, and the tests check that output in gzip and plain form.
 */
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Hosting;
using ValvoZa.Mind.Web;
using Xunit;

namespace ValvoZa.Mind.Tests
{
	public class WebTests
	{
		/// <summary>
		/// Stands in for the web server: one request with the given Accept-Encoding, and the
		/// response's headers and body as they are sent.
		/// </summary>
		private class WorkerRequest : SimpleWorkerRequest
		{
			/// <summary>
			/// The value to report as Accept-Encoding; null means the client sent none.
			/// </summary>
			private readonly string acceptEncoding;
			public readonly MemoryStream Body = new MemoryStream();
			public string ContentEncoding;

			/// <summary>
			/// Virtual root '/', the temp folder as physical path and a page name; the text writer
			/// takes the output the base class would write.
			/// </summary>
			public WorkerRequest(string acceptEncoding) : base("/", Path.GetTempPath(), "data.json", "", new StringWriter())
			{
				this.acceptEncoding = acceptEncoding;
			}

			public override string GetKnownRequestHeader(int index)
			{
				return index == HeaderAcceptEncoding ? acceptEncoding : base.GetKnownRequestHeader(index);
			}

			public override void SendKnownResponseHeader(int index, string value)
			{
				// Only Content-Encoding is kept; every other header is dropped.
				if (index == HeaderContentEncoding)
					ContentEncoding = value;
			}

			/// <summary>
			/// Body bytes arrive here, compressed when the writer chose gzip.
			/// </summary>
			public override void SendResponseFromMemory(byte[] data, int length)
			{
				Body.Write(data, 0, length);
			}
		}

		private static WorkerRequest WriteJson(string acceptEncoding)
		{
			var request = new WorkerRequest(acceptEncoding);
			var context = new HttpContext(request);
			using (var writer = new SimpleJsonWriter(context))
			{
				writer.BeginObject();
				writer.WriteProperty("a", "x");
				writer.EndObject();
			}
			// The end of the request, as the server closes it: the final flush.
			typeof(HttpResponse).GetMethod("Flush", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(context.Response, new object[] { true });
			Assert.Equal("application/json", context.Response.ContentType);
			return request;
		}

		[Fact]
		public void SimpleJsonWriterCompressesForAClientThatAcceptsGzip()
		{
			// For 'gzip, deflate' the header names gzip and the body decompresses to the JSON;
			// with no header no encoding is sent and the body is plain UTF-8.
			var request = WriteJson("gzip, deflate");
			Assert.Equal("gzip", request.ContentEncoding);
			var body = new GZipStream(new MemoryStream(request.Body.ToArray()), CompressionMode.Decompress);
			Assert.Equal("{\"a\":\"x\"}", new StreamReader(body).ReadToEnd());

			request = WriteJson(null);
			Assert.Null(request.ContentEncoding);
			Assert.Equal("{\"a\":\"x\"}", Encoding.UTF8.GetString(request.Body.ToArray()));
		}

		[Fact]
		public void SimpleJsonWriterSeparatesNestedValues()
		{
			var stream = new MemoryStream();
			using (var w = new SimpleJsonWriter(stream))
			{
				// Commas go only between siblings at the same level, never right after an opening
				// brace or bracket, and a null long is written as null.
				w.BeginObject();
				w.WriteProperty("a", 1);
				w.WritePropertyName("b");
				w.BeginObject();
				w.WriteProperty("c", "x");
				w.EndObject();
				w.WritePropertyName("d");
				w.BeginArray();
				w.WriteValue("p");
				w.BeginArray();
				w.WriteValue("q");
				w.EndArray();
				w.EndArray();
				w.WriteProperty("e", (long?)null);
				w.WriteProperty("f", true);
				w.EndObject();
			}
			Assert.Equal("{\"a\":1,\"b\":{\"c\":\"x\"},\"d\":[\"p\",[\"q\"]],\"e\":null,\"f\":true}", Encoding.UTF8.GetString(stream.ToArray()));
		}

		[Fact]
		public void ExtendedHttpExceptionCarriesTheStatusText()
		{
			// The status text follows from the code and also serves as the message when none is
			// given.
			var ex = new ExtendedHttpException(404);
			Assert.Equal(404, ex.GetHttpCode());
			Assert.Equal("Not Found", ex.StatusText);
			Assert.Equal("Not Found", ex.Message);

			// BadRequest gives 'Bad Request' as StatusText but uses the given text as the message.
			ex = ExtendedHttpException.BadRequest("no id");
			Assert.Equal("Bad Request", ex.StatusText);
			Assert.Equal("no id", ex.Message);
		}
	}
}
