/*
 * Tests for the licensing library: reading signed license files, the process-wide module
 * configuration, lock blocks bound to expiry and host, matching licenses to application, module
 * and version, and the designer metadata of lock blocks. Where a test needs a signed file, Sign
 * signs the constant document with a throwaway RSA key, and the public half of that key is then
 * passed to ReadFromStream. The configuration test changes static state shared by the whole
 * process and puts the user's list back afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using ValvoZa.Mind.Licensing;
using Xunit;

namespace ValvoZa.Mind.Tests
{
	public class LicensingTests
	{
		/// <summary>
		/// Two licenses, the first with a count and a module, the second single-instance for the
		/// application only; ReadFromStream is expected to number them 0 and 1 in this order.
		/// </summary>
		private const string LicenseXml =
			"<LicenseFile xmlns=\"urn:any\"><LicenseId>T-1</LicenseId>" +
			"<License Count=\"2\"><Application>App</Application><Module>Mod</Module></License>" +
			"<License IsSingleInstance=\"true\"><Application>App</Application></License></LicenseFile>";

		/// <summary>
		/// Upper-cased to match the form the tests expect the library to use for this computer's
		/// name.
		/// </summary>
		private static string ThisComputer { get { return SystemInformation.ComputerName.ToUpper(); } }

		/// <summary>
		/// Signs the document with a key made for this test alone; the library's own key has no
		/// private half.
		/// </summary>
		private static byte[] Sign(string xml, RSA key)
		{
			// Whitespace is kept so the text that is signed is exactly the text that is later
			// written out and read back.
			var doc = new XmlDocument { PreserveWhitespace = true };
			doc.LoadXml(xml);
			var signed = new SignedXml(doc) { SigningKey = key };
			// An empty URI references the whole document; the enveloped transform leaves the
			// Signature element out of the digest, so appending it after ComputeSignature does not
			// change what was signed.
			var reference = new Reference("");
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			signed.AddReference(reference);
			signed.ComputeSignature();
			// The signature is imported and placed as the last child of the root element; only the
			// returned bytes carry it.
			doc.DocumentElement.AppendChild(doc.ImportNode(signed.GetXml(), true));
			return Encoding.UTF8.GetBytes(doc.OuterXml);
		}

		[Fact]
		public void ReadFromStreamReadsOnlyAFileWhoseSignatureVerifies()
		{
			// A fresh 1024-bit key pair per run; only its public half, in XML form, reaches the
			// reader.
			using (var key = new RSACryptoServiceProvider(1024))
			{
				var publicKey = key.ToXmlString(false);
				var signed = Sign(LicenseXml, key);

				var lf = LicenseFile.ReadFromStream(new MemoryStream(signed), publicKey);
				Assert.Equal("T-1", lf.LicenseId);
				Assert.Equal(new[] { 0, 1 }, lf.License.Select(l => l.Id));
				Assert.Equal(2, lf.License[0].Count);
				Assert.True(lf.License[1].IsSingleInstance);

				// Changing the count after signing alters the digested content, so verification
				// must fail and the reader must return null.
				var altered = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(signed).Replace("Count=\"2\"", "Count=\"-1\""));
				Assert.Null(LicenseFile.ReadFromStream(new MemoryStream(altered), publicKey));
				// The same content with no signature at all is refused too.
				Assert.Null(LicenseFile.ReadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(LicenseXml)), publicKey));
				// The library's built-in public key belongs to a different pair, so a correctly
				// signed file still fails against it.
				Assert.Null(LicenseFile.ReadFromStream(new MemoryStream(signed), ModuleConfiguration.PublicKey));
			}
		}

		[Fact]
		public void ModuleConfigurationRefusesAnUnsignedLicenseFile()
		{
			// ModuleConfiguration is static, so the user's current list is saved first and
			// restored in finally.
			var file = Path.GetTempFileName();
			var before = ModuleConfiguration.GetLicenseFilesForUser();
			try
			{
				File.WriteAllText(file, LicenseXml);
				// The unsigned file is taken into the list of files, as the next assert shows, but
				// it grants no license.
				ModuleConfiguration.SetLicenseFiles(new[] { file }, null);
				ModuleConfiguration.ReloadLicenses();
				Assert.Contains(file, ModuleConfiguration.GetLicenseFiles());

				// Every query answers as if no license existed: no module check, checkout or
				// checkin succeeds, and both counts are zero.
				Assert.False(ModuleConfiguration.CheckModule("App", "Mod", "1"));
				Assert.False(ModuleConfiguration.CheckOutLicense("App", "Mod", "1", "guid"));
				Assert.Equal(0, ModuleConfiguration.GetLicenseCount("App", "Mod", "1"));
				Assert.Equal(0, ModuleConfiguration.GetAvailableLicenseCount("App", "Mod", "1"));
				Assert.False(ModuleConfiguration.CheckInLicense("App", "Mod", "1", "guid"));
			}
			finally
			{
				ModuleConfiguration.SetLicenseFiles(before, null);
				File.Delete(file);
			}
			// Restoring must give back exactly the list read before the test.
			Assert.Equal(before, ModuleConfiguration.GetLicenseFilesForUser());
		}

		[Fact]
		public void LockBlockAppliesByExpiryAndHost()
		{
			// A block with neither expiry nor host applies; one that expired yesterday does not,
			// while one expiring two days ahead does.
			Assert.True(new LockBlockType().Applies);
			Assert.False(new LockBlockType { ExpiryDate = DateTime.Today.AddDays(-1) }.Applies);
			Assert.True(new LockBlockType { ExpiryDate = DateTime.Today.AddDays(2) }.Applies);
			// Hosts take wildcards: this computer's first letter plus '*' matches, and one
			// matching entry is enough even next to 'NOPE'. The full name plus '?' needs one more
			// character, so it fails.
			Assert.True(new LockBlockType { Host = new[] { "NOPE", ThisComputer.Substring(0, 1) + "*" } }.Applies);
			Assert.False(new LockBlockType { Host = new[] { ThisComputer + "?" } }.Applies);

			var block = new LockBlockType { ExpiryDate = DateTime.Today.AddDays(-1) };
			var license = new LicenseType { LockBlock = block };
			Assert.False(license.Applies);
			// Turning off the expiry flag does not change the license's cached Applies; only
			// RefreshApplies recomputes it, after which the license applies.
			block.ExpiryDateSpecified = false;
			Assert.False(license.Applies);
			license.RefreshApplies();
			Assert.True(license.Applies);
		}

		[Fact]
		public void CombineWithAddsTheComputerAndDropsEntriesAWildcardCovers()
		{
			// The existing 'PC*' covers 'PC1', so only 'XY' is appended; a VMware computer turns
			// on use in a VM, and no MAC address is added when the info has none.
			var block = new LockBlockType { Host = new[] { "PC*" }, CanBeUsedInVM = false };
			block.CombineWith(new LicenseInfo { ComputerName = new[] { "PC1", "XY" }, IsVMware = true });
			Assert.Equal(new[] { "PC*", "XY" }, block.Host);
			Assert.True(block.CanBeUsedInVM);
			Assert.Null(block.MacAddress);
		}

		[Fact]
		public void LicenseInfoOfThisComputerIsWrittenAsXml()
		{
			// The serialized form must name this machine in upper case, and the session type read
			// here is 0.
			var info = new LicenseInfo();
			info.CreateFromCurrentComputer();
			var writer = new StringWriter();
			new XmlSerializer(typeof(LicenseInfo)).Serialize(writer, info);
			Assert.Contains("<ComputerName>" + ThisComputer + "</ComputerName>", writer.ToString());
			Assert.Equal(0, info.SessionType);
		}

		[Fact]
		public void LicenseTypeMatchesApplicationModuleAndVersion()
		{
			// Four licenses from broad to narrow: application only, plus module, plus version
			// wildcard, plus exact version.
			var any = new LicenseType { Application = "App" };
			var module = new LicenseType { Application = "App", Module = "Mod" };
			var wildcard = new LicenseType { Application = "App", Module = "Mod", Version = "2.*" };
			var exact = new LicenseType { Application = "App", Module = "Mod", Version = "2.1" };

			// An application-only license matches any module and version; '2.*' matches 2.5 but
			// not 3.0; a different application never matches.
			Assert.True(any.IsLicenseFor("App", "Other", "9"));
			Assert.True(wildcard.IsLicenseFor("App", "Mod", "2.5"));
			Assert.False(wildcard.IsLicenseFor("App", "Mod", "3.0"));
			Assert.False(module.IsLicenseFor("Other", "Mod", null));

			// Exact matching needs the module to be named, so the application-only license is not
			// exact for Mod.
			Assert.True(wildcard.IsExactLicenseFor("App", "Mod", "2.5"));
			Assert.True(module.IsExactLicenseFor("App", "Mod", null));
			Assert.False(any.IsExactLicenseFor("App", "Mod", null));

			// Specificity runs exact version, wildcard version, module, application only; the
			// reverse comparison is false.
			Assert.True(exact.IsMoreSpecific(wildcard));
			Assert.True(wildcard.IsMoreSpecific(module));
			Assert.True(module.IsMoreSpecific(any));
			Assert.False(any.IsMoreSpecific(module));
		}

		[Fact]
		public void LicenseFileFindsTheLicensesForAModule()
		{
			var expired = new LicenseType { Application = "App", Module = "Mod", LockBlock = new LockBlockType { ExpiryDate = DateTime.Today.AddDays(-1) } };
			var other = new LicenseType { Application = "Other" };
			var lf = new LicenseFile { LicenseId = "T-2", License = new[] { expired, other } };

			// GetLicensesFor returns matching licenses even when expired, while HasValidLicenseFor
			// also needs them to apply; the file as a whole still applies.
			Assert.Equal(new[] { expired }, lf.GetLicensesFor("App", "Mod", "1"));
			Assert.False(lf.HasValidLicenseFor("App", "Mod", "1"));
			Assert.True(lf.HasValidLicenseFor("Other", null, null));
			Assert.True(lf.Applies);
		}

		[Fact]
		public void HostDescriptionComesFromTheResources()
		{
			// Read through TypeDescriptor, the way a property grid sees it, so the description
			// must come from the resource text.
			var host = TypeDescriptor.GetProperties(typeof(LockBlockType))["Host"];
			Assert.StartsWith("Computer names the license is bound to", host.Description);
		}
	}
}
