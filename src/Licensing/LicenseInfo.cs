namespace ValvoZa.Mind.Licensing {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class LicenseInfo {
        
        private string[] computerNameField;
        
        private string[] macAddressField;
        
        private string[] windowsUserField;
        
        private string[] cPUIDField;
        
        private bool isVMwareField;
        
        private int sessionTypeField;

        public void CreateFromCurrentComputer() {
            ComputerName = new[] { System.Windows.Forms.SystemInformation.ComputerName.ToUpper() };
            MacAddress = Functions.NullOnEmptyArray(Functions.GetMacAddresses().ToArray());
            WindowsUser = new[] { System.Security.Principal.WindowsIdentity.GetCurrent().Name.ToUpper() };
            CPUID = Functions.NullOnEmptyArray(Functions.GetProcessorIDs().ToArray());
            IsVMware = Functions.IsVMware();
            SessionType = Functions.GetRemoteSessionType();
        }

        public void CombineWith(LicenseInfo li) {
            ComputerName = Functions.CombineArrays(ComputerName, li.ComputerName);
            MacAddress = Functions.CombineArrays(MacAddress, li.MacAddress);
            WindowsUser = Functions.CombineArrays(WindowsUser, li.WindowsUser);
            CPUID = Functions.CombineArrays(CPUID, li.CPUID);
            IsVMware = IsVMware || li.IsVMware;
            SessionType = System.Math.Max(SessionType, li.SessionType);
        }
        
        public LicenseInfo() {
            this.isVMwareField = false;
            this.sessionTypeField = 0;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ComputerName")]
        public string[] ComputerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MacAddress")]
        public string[] MacAddress {
            get {
                return this.macAddressField;
            }
            set {
                this.macAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("WindowsUser")]
        public string[] WindowsUser {
            get {
                return this.windowsUserField;
            }
            set {
                this.windowsUserField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CPUID")]
        public string[] CPUID {
            get {
                return this.cPUIDField;
            }
            set {
                this.cPUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IsVMware")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IsVMware {
            get {
                return this.isVMwareField;
            }
            set {
                this.isVMwareField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("SessionType")]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int SessionType {
            get {
                return this.sessionTypeField;
            }
            set {
                this.sessionTypeField = value;
            }
        }
    }
}
