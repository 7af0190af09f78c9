namespace ValvoZa.Mind.Licensing {
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class LicenseFile : Lockable {
        
        private string licenseIdField;
        
        private LicenseType[] licenseField = new LicenseType[0];
        
        /// <remarks/>
        public string LicenseId {
            get {
                return this.licenseIdField;
            }
            set {
                this.licenseIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("License")]
        public LicenseType[] License {
            get {
                return this.licenseField;
            }
            set {
                this.licenseField = value;
            }
        }

        public LicenseType[] GetLicensesFor(string application, string module, string version) {
            return License.Where(l => l.IsLicenseFor(application, module, version)).ToArray();
        }

        public bool HasValidLicenseFor(string application, string module, string version) {
            return Applies && GetLicensesFor(application, module, version).Any(l => l.Applies);
        }

        protected override bool CheckApplies() {
            return License.Any(l => l.Applies);
        }

        protected override void RefreshSubApplies() {
            foreach (var l in License)
                l.RefreshApplies();
        }

        /// <summary>
        /// Only a file whose enveloped XML signature verifies against the RSA public key is read;
        /// an unsigned or altered file gives null. Each licence gets its position as Id.
        /// </summary>
        public static LicenseFile ReadFromStream(Stream stream, string publicKeyXml) {
            var doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.Load(stream);

            var signatures = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1)
                return null;
            var signedXml = new SignedXml(doc);
            signedXml.LoadXml((XmlElement)signatures[0]);
            using (var rsa = new RSACryptoServiceProvider()) {
                rsa.FromXmlString(publicKeyXml);
                if (!signedXml.CheckSignature(rsa))
                    return null;
            }

            LicenseFile lf;
            using (var reader = new IgnoreNamespaceXmlTextReader(new StringReader(doc.OuterXml)))
                lf = (LicenseFile)new XmlSerializer(typeof(LicenseFile)).Deserialize(reader);
            for (int i = 0; i < lf.License.Length; i++)
                lf.License[i].Id = i;
            return lf;
        }
    }
}
