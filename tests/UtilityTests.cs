/*
 * Tests for small helpers: logging to files, two-way maps, scoped flags and counters, delayed
 * commands, namespace-free XML reading, a fixed-size byte ring and the converters a property grid
 * uses for list properties. Tests that touch process-wide state, such as the cross-thread flag or
 * temporary files, restore it in finally blocks. Timing tests rely on sleeps and, for the Forms
 * timer, on pumping messages by hand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using ValvoZa.Mind.Licensing;
using Xunit;

namespace ValvoZa.Mind.Tests
{
	public class UtilityTests
	{
		[Fact]
		public void LogfileCountsErrorsAndWritesItsLines()
		{
			// One file receives the lines written after Open, the other WriteToFile's full copy;
			// both are deleted in finally.
			var file = Path.GetTempFileName();
			var opened = Path.GetTempFileName();
			try
			{
				using (var log = new Logfile("Head"))
				{
					log.Open(opened);
					log.WriteLine("line");
					// The underline is as long as the previous line, so 'line' gives four '='.
					log.UnderlineLastLine('=');
					// The error line joins the text and the exception's message, and
					// NumberOfErrors goes up by one.
					log.WriteError("failed", new InvalidOperationException("why"));
					log.Close();
					Assert.Equal(1, log.NumberOfErrors);
					Assert.True(log.HasErrors);
					// WriteToFile writes the header and a blank line before the lines, while the
					// file given to Open gets only the lines written after it was opened.
					log.WriteToFile(file);

					// Listing the log while lines are written goes on over the lines it started with.
					foreach (var entry in log)
						log.WriteLine("again");
					// Five entries existed when the loop started, so it runs five times and adds
					// five lines, giving ten; none of them reaches either file, since both were
					// written or closed before.
					Assert.Equal(10, log.Count());
				}
				Assert.Equal(new[] { "Head", "", "line", "====", "failed why" }, File.ReadAllLines(file));
				Assert.Equal(new[] { "line", "====", "failed why" }, File.ReadAllLines(opened));
			}
			finally
			{
				File.Delete(file);
				File.Delete(opened);
			}
		}

		[Fact]
		public void MappingMapsBothWays()
		{
			// PutDefault supplies the answer for anything not mapped: key 3 gives 'none', value
			// 'three' gives 0.
			var m = new Mapping<int, string>();
			m.PutMapping(1, "one");
			m.Add(2, "two");
			m.PutDefault(0, "none");
			Assert.Equal("two", m.MapKey(2));
			Assert.Equal(1, m.MapValue("one"));
			Assert.Equal("none", m.MapKey(3));
			Assert.Equal(0, m.MapValue("three"));
			// Removing a key also removes its reverse entry, so 'one' falls back to the default.
			Assert.True(m.Remove(1));
			Assert.Equal(0, m.MapValue("one"));
			// A value already mapped cannot be added under another key, and the refused key is not
			// left half-added.
			Assert.Throws<ArgumentException>(() => m.Add(3, "two"));
			Assert.False(m.ContainsKey(3));

			// A refused change leaves both directions as they were.
			m.Add(4, "four");
			// The indexer works from either side; each assignment would take a value or key held
			// by another pair, so both are refused.
			Assert.Throws<ArgumentException>(() => m[4] = "two");
			Assert.Throws<ArgumentException>(() => m["four"] = 2);
			Assert.Equal("four", m.MapKey(4));
			Assert.Equal(4, m.MapValue("four"));
			Assert.Equal("two", m.MapKey(2));
			Assert.Equal(2, m.MapValue("two"));
		}

		[Fact]
		public void NonUserChangeBlockerCountsNestedScopes()
		{
			var blocker = new NonUserChangeBlocker();
			// Each NonUserChange scope counts one level; disposing the inner scope a second time
			// must not release the outer one, so changes stay non-user until the outer using ends.
			using (blocker.NonUserChange())
			{
				var inner = blocker.NonUserChange();
				inner.Dispose();
				inner.Dispose();
				Assert.False(blocker.IsUserChange);
			}
			Assert.True(blocker.IsUserChange);
		}

		[Fact]
		public void AtomicBooleanCompareAndSetOnlyFromTheExpectedValue()
		{
			var b = new AtomicBoolean();
			// Setting succeeds only from the expected value, and GetAndSet returns the old value.
			Assert.True(b.CompareAndSet(false, true));
			Assert.False(b.CompareAndSet(false, true));
			Assert.True(b.Value);
			Assert.True(b.GetAndSet(false));
			Assert.False(b.Value);
		}

		[Fact]
		public void AggregatedScheduledCommandRunsOnceForABurst()
		{
			int runs = 0;
			// Three requests 30 ms apart, each with a 400 ms delay, must not run the command while
			// the burst lasts, and must run it exactly once within the next second.
			using (var helper = new AggregatedScheduledCommandHelper(() => Interlocked.Increment(ref runs)))
			{
				for (int i = 0; i < 3; i++)
				{
					helper.ScheduleDelayed(400);
					Thread.Sleep(30);
				}
				Assert.Equal(0, runs);
				Thread.Sleep(1000);
				Assert.Equal(1, runs);
			}

			// Disposed while the caller's Forms timer is running, the command does not run.
			using (var uiTimer = new System.Windows.Forms.Timer())
			{
				var helper = new AggregatedScheduledCommandHelper(uiTimer, () => runs++);
				helper.ScheduleDelayed(10);
				helper.Dispose();
				var watch = System.Diagnostics.Stopwatch.StartNew();
				while (watch.ElapsedMilliseconds < 300)
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
				Assert.Equal(1, runs);
			}
		}

		[Fact]
		public void CrossThreadCallEnablerRestoresTheFlag()
		{
			var original = Control.CheckForIllegalCrossThreadCalls;
			try
			{
				// The flag is static for all controls: inside the scope it is off, and afterwards
				// the previous value, true, is back.
				Control.CheckForIllegalCrossThreadCalls = true;
				using (new CrossThreadCallEnabler())
					Assert.False(Control.CheckForIllegalCrossThreadCalls);
				Assert.True(Control.CheckForIllegalCrossThreadCalls);
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = original;
			}
		}

		[Fact]
		public void IgnoreNamespaceReaderReadsElementsUnderAnyXmlns()
		{
			// The element lives in a namespace the serializer does not expect; the reader ignores
			// it, so both fields are read, ComputerName as a one-entry array.
			var xml = "<LicenseInfo xmlns=\"urn:other\"><ComputerName>PC1</ComputerName><SessionType>2</SessionType></LicenseInfo>";
			var info = (LicenseInfo)new XmlSerializer(typeof(LicenseInfo)).Deserialize(new IgnoreNamespaceXmlTextReader(new StringReader(xml)));
			Assert.Equal(new[] { "PC1" }, info.ComputerName);
			Assert.Equal(2, info.SessionType);
		}

		[Fact]
		public void RingByteBufferAddAllEndsAsAddWould()
		{
			// AddAll must leave the same content as adding each byte in turn, both into an empty
			// buffer and after single adds.
			var b = new RingByteBuffer(10);
			b.AddAll(new byte[] { 1, 2, 3 });
			Assert.Equal(new byte[] { 1, 2, 3 }, b.ToArray());

			b = new RingByteBuffer(10);
			b.Add(1);
			b.Add(2);
			b.AddAll(new byte[] { 3, 4 });
			Assert.Equal(new byte[] { 1, 2, 3, 4 }, b.ToArray());

			// Capacity 4 with five bytes added: the oldest byte, 1, is dropped and the buffer is
			// full, so nothing is available.
			b = new RingByteBuffer(4);
			b.AddAll(new byte[] { 1, 2, 3 });
			b.AddAll(new byte[] { 4, 5 });
			Assert.Equal(new byte[] { 2, 3, 4, 5 }, b.ToArray());
			Assert.Equal(0, b.Available());
		}

		[Fact]
		public void RingByteBufferCopiesWrappedContent()
		{
			// Six bytes into capacity 4 drop 1 and 2 and leave the content wrapped; CopyFrom must
			// give them oldest first: 3, 4, 5, 6.
			var source = new RingByteBuffer(4);
			for (byte i = 1; i <= 6; i++)
				source.Add(i);
			var target = new RingByteBuffer(4);
			target.CopyFrom(source);
			Assert.Equal(new byte[] { 3, 4, 5, 6 }, target.ToArray());
		}

		[Fact]
		public void RingByteBufferReadFullyWritesRoundTheEnd()
		{
			// Eleven bytes into capacity 10 keep 2 to 11; removing the first seven leaves 9, 10,
			// 11.
			var b = new RingByteBuffer(10);
			for (byte i = 1; i <= 11; i++)
				b.Add(i);
			b.RemoveFirst(7);
			Assert.Equal(new byte[] { 9, 10, 11 }, b.ToArray());

			// ReadFully returns the number of bytes read; both fit after the three held.
			Assert.Equal(2, b.ReadFully(new MemoryStream(new byte[] { 20, 21 }), 2));
			Assert.Equal(new byte[] { 9, 10, 11, 20, 21 }, b.ToArray());

			// Eight more make 13 bytes for 10 places, so the three oldest, 9, 10 and 11, are
			// dropped.
			Assert.Equal(8, b.ReadFully(new MemoryStream(new byte[] { 30, 31, 32, 33, 34, 35, 36, 37 }), 8));
			Assert.Equal(new byte[] { 20, 21, 30, 31, 32, 33, 34, 35, 36, 37 }, b.ToArray());
		}

		/// <summary>
		/// The context a property grid hands a converter: the property being edited.
		/// </summary>
		private class PropertyContext : ITypeDescriptorContext
		{
			/// <summary>
			/// Only the property is given; container, instance and services are null, and change
			/// notifications do nothing.
			/// </summary>
			public PropertyContext(PropertyDescriptor property) { PropertyDescriptor = property; }
			public PropertyDescriptor PropertyDescriptor { get; private set; }
			public IContainer Container { get { return null; } }
			public object Instance { get { return null; } }
			public void OnComponentChanged() { }
			public bool OnComponentChanging() { return true; }
			public object GetService(Type serviceType) { return null; }
		}

		[Fact]
		public void ListConvertersConvertBothWaysForTheirProperty()
		{
			var properties = TypeDescriptor.GetProperties(typeof(LockBlockType));
			var host = properties["Host"];
			var port = properties["Port"];

			// Lists are joined with '; ' and an empty list gives null; parsing splits at ';' and
			// trims each part.
			Assert.Equal("A; B", host.Converter.ConvertToString(new PropertyContext(host), new[] { "A", "B" }));
			Assert.Null(host.Converter.ConvertToString(new PropertyContext(host), new string[0]));
			Assert.Equal(new[] { "A", "B", "C" }, host.Converter.ConvertFrom(new PropertyContext(host), null, "A ; B;C"));
			// In the Port list, a part that is not a number becomes 0.
			Assert.Equal(new List<int> { 1, 2, 0 }, port.Converter.ConvertFrom(new PropertyContext(port), null, "1; 2 ;x"));
			Assert.Equal("80; 443", port.Converter.ConvertToString(new PropertyContext(port), new List<int> { 80, 443 }));
		}
	}
}
