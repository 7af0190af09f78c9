namespace ValvoZa.Mind.Licensing {
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using ValvoZa.Mind.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LockBlockType : Lockable {
        
        private string[] hostField = new string[0];
        
        private System.Collections.Generic.List<int> portField = new System.Collections.Generic.List<int>();

        private string[] macAddressField = new string[0];

        private string[] windowsUserField;

        private string[] cPUIDField = new string[0];

        private string[] companyIDField = new string[0];

        private System.DateTime expiryDateField;

        private bool expiryDateFieldSpecified;

        private string refreshNeededField;

        private bool activationNeededField;

        private bool canBeUsedInRemoteSessionField;

        private bool canBeUsedInVMField;

        private bool serverBasedField;

        private bool canBeCheckedOutField;
        
        public LockBlockType() {
            this.activationNeededField = false;
            this.canBeUsedInRemoteSessionField = false;
            this.canBeUsedInVMField = true;
            this.serverBasedField = false;
            this.canBeCheckedOutField = false;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Host")]
        [System.ComponentModel.DefaultValueAttribute(typeof(string[]), null)]
        [System.ComponentModel.TypeConverterAttribute(typeof(StringListConverter))]
        [LocalizedDescriptionAttribute("descHost")]
        public string[] Host {
            get {
                return this.hostField;
            }
            set {
                this.hostField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Port")]
        [System.ComponentModel.TypeConverterAttribute(typeof(IntListConverter))]
        [System.ComponentModel.EditorAttribute("System.Windows.Forms.Design.IntegerCollectionEditor, System.Design, Version=2" +
            ".0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.BrowsableAttribute(false)]
        [LocalizedDescriptionAttribute("descPort")]
        public System.Collections.Generic.List<int> Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MacAddress")]
        [System.ComponentModel.DefaultValueAttribute(typeof(string[]),null)]
        [System.ComponentModel.TypeConverterAttribute(typeof(StringListConverter))]
        [LocalizedDescriptionAttribute("descMacAddress")]
        public string[] MacAddress {
            get {
                return this.macAddressField;
            }
            set {
                this.macAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("WindowsUser")]
        [System.ComponentModel.DefaultValueAttribute(typeof(string[]),null)]
        [System.ComponentModel.TypeConverterAttribute(typeof(StringListConverter))]
        [LocalizedDescriptionAttribute("descWindowsUser")]
        public string[] WindowsUser {
            get {
                return this.windowsUserField;
            }
            set {
                this.windowsUserField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CPUID")]
        [System.ComponentModel.DefaultValueAttribute(typeof(string[]),null)]
        [System.ComponentModel.TypeConverterAttribute(typeof(StringListConverter))]
        [LocalizedDescriptionAttribute("descCPUID")]
        public string[] CPUID {
            get {
                return this.cPUIDField;
            }
            set {
                this.cPUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CompanyID")]
        [System.ComponentModel.DefaultValueAttribute(typeof(string[]),null)]
        [System.ComponentModel.TypeConverterAttribute(typeof(StringListConverter))]
        [System.ComponentModel.BrowsableAttribute(false)]
        public string[] CompanyID {
            get {
                return this.companyIDField;
            }
            set {
                this.companyIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="date")]
        [System.ComponentModel.DefaultValueAttribute(typeof(System.DateTime),null)]
        [LocalizedDescriptionAttribute("descExpiryDate")]
        public System.DateTime ExpiryDate {
            get {
                return this.expiryDateField;
            }
            set {
                this.expiryDateField = value;
                this.expiryDateFieldSpecified = (value != DateTime.MinValue);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.BrowsableAttribute(false)]
        public bool ExpiryDateSpecified {
            get {
                return this.expiryDateFieldSpecified;
            }
            set {
                this.expiryDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="duration")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public string RefreshNeeded {
            get {
                return this.refreshNeededField;
            }
            set {
                this.refreshNeededField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.ComponentModel.BrowsableAttribute(false)]
        public bool ActivationNeeded {
            get {
                return this.activationNeededField;
            }
            set {
                this.activationNeededField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        [LocalizedDescriptionAttribute("descCanBeUsedInRemoteSession")]
        public bool CanBeUsedInRemoteSession {
            get {
                return this.canBeUsedInRemoteSessionField;
            }
            set {
                this.canBeUsedInRemoteSessionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        [LocalizedDescriptionAttribute("descCanBeUsedInVM")]
        public bool CanBeUsedInVM {
            get {
                return this.canBeUsedInVMField;
            }
            set {
                this.canBeUsedInVMField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.ComponentModel.BrowsableAttribute(false)]
        public bool ServerBased {
            get {
                return this.serverBasedField;
            }
            set {
                this.serverBasedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.ComponentModel.BrowsableAttribute(false)]
        public bool CanBeCheckedOut {
            get {
                return this.canBeCheckedOutField;
            }
            set {
                this.canBeCheckedOutField = value;
            }
        }

        protected override bool CheckApplies()
        {
            // Check expiry
            if (ExpiryDateSpecified)
            {
                var now = DateTime.Now;
                if (now.CompareTo(ExpiryDate) >= 0)
                    return false;
            }

            if (Functions.ArrayIsNullOrEmpty(Host) == false)
            {
                var cn = SystemInformation.ComputerName.ToUpper();
                if (Host.Where(h => Functions.MatchesUsingWildcards(cn, h)).Any() == false)
                    return false;
            }

            if (Functions.ArrayIsNullOrEmpty(MacAddress) == false)
            {
                var anyMac = false;
                foreach (var ma in Functions.GetMacAddresses())
                {
                    if (MacAddress.Where(a => Functions.MatchesUsingWildcards(ma, a)).Any())
                    {
                        anyMac = true;
                        break;
                    }
                }
                if (anyMac == false)
                    return false;
            }

            if (Functions.ArrayIsNullOrEmpty(WindowsUser) == false)
            {
                var un = System.Security.Principal.WindowsIdentity.GetCurrent().Name.ToUpper();
                if (WindowsUser.Where(u => Functions.MatchesUsingWildcards(un, u)).Any() == false)
                    return false;
            }

            if (Functions.ArrayIsNullOrEmpty(CPUID) == false)
            {
                bool anyPid = false;
                foreach (var pid in Functions.GetProcessorIDs())
                {
                    if (CPUID.Where(a => Functions.MatchesUsingWildcards(pid, a)).Any())
                    {
                        anyPid = true;
                        break;
                    }
                }
                if (anyPid == false)
                    return false;
            }

            if (!CanBeUsedInVM && Functions.IsVMware())
                return false;

            if (!CanBeUsedInRemoteSession && Functions.GetRemoteSessionType() > 0)
                return false;

            return true;
        }

        public void CombineWith(LicenseInfo li)
        {
            CPUID = Functions.AggregateArrayUsingWildcards(Functions.CombineArrays(CPUID, li.CPUID));
            Host = Functions.AggregateArrayUsingWildcards(Functions.CombineArrays(Host, li.ComputerName));
            MacAddress = Functions.AggregateArrayUsingWildcards(Functions.CombineArrays(MacAddress, li.MacAddress));
            WindowsUser = Functions.AggregateArrayUsingWildcards(Functions.CombineArrays(WindowsUser, li.WindowsUser));
            CanBeUsedInVM = CanBeUsedInVM || li.IsVMware;
            CanBeUsedInRemoteSession = CanBeUsedInRemoteSession || li.SessionType > 0;
        }
    }
}
