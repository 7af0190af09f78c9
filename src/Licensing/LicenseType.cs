namespace ValvoZa.Mind.Licensing {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LicenseType : Lockable
    {
        
        private LockBlockType lockBlockField;
        
        private string applicationField;
        
        private string moduleField;
        
        private string versionField;
        
        private int countField;
        
        private bool isSingleInstanceField;
        
        public const int UNLIMITED_COUNT = -1;

        [System.NonSerializedAttribute()]
        [XmlIgnore()]
        public int Id;

        [System.NonSerializedAttribute()]
        [XmlIgnore()]
        public ValvoZa.Mind.Limiter.SimpleLimiter Limiter;

        [System.NonSerializedAttribute()]
        [XmlIgnore()]
        public ValvoZa.Mind.Limiter.MutexLock Lock;

        public LicenseType() {
            this.countField = 1;
            this.isSingleInstanceField = false;
        }
        
        /// <remarks/>
        public LockBlockType LockBlock {
            get {
                return this.lockBlockField;
            }
            set {
                this.lockBlockField = value;
            }
        }
        
        /// <remarks/>
        public string Application {
            get {
                return this.applicationField;
            }
            set {
                this.applicationField = value;
            }
        }
        
        /// <remarks/>
        public string Module {
            get {
                return this.moduleField;
            }
            set {
                this.moduleField = value;
            }
        }
        
        /// <remarks/>
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValue(1)]
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(false)]
        public bool IsSingleInstance {
            get {
                return this.isSingleInstanceField;
            }
            set {
                this.isSingleInstanceField = value;
            }
        }

        protected override bool CheckApplies() {
            return (LockBlock == null) || (LockBlock.Applies);
        }

        public bool IsLicenseFor(string application, string module, string version) {
            return IsSetAndMatches(Application, application, false) &&
                IsSetAndMatches(Module, module, false) && IsSetAndMatches(Version, version, false);
        }

        public bool IsExactLicenseFor(string application, string module, string version) {
            if (!IsSetAndMatches(Application, application, true))
                return false;
            if ((module != null) && (!IsSetAndMatches(Module, module, true)))
                return false;
            if ((version != null) && (!IsSetAndMatches(Version, version, true)))
                return false;
            return true;
        }
        
        public bool IsMoreSpecific(LicenseType lt) {
            if (Version != null)
            {
                if (((lt.Version == null) || ((!Functions.ContainsWildcards(Version))
                    && (Functions.ContainsWildcards(lt.Version)))))
                        return true;
            }
            else if (lt.Version != null)
                return false;

            if (Module != null)
            {
                if (((lt.Module == null) || ((!Functions.ContainsWildcards(Module))
                    && (Functions.ContainsWildcards(lt.Module)))))
                        return true;
            }
            else if (lt.Module != null)
                return false;

            if (Application != null)
            {
                if (((lt.Application == null) || ((!Functions.ContainsWildcards(Application))
                    && (Functions.ContainsWildcards(lt.Application)))))
                        return true;
            }

            return false;
        }

        protected override void RefreshSubApplies() {
            if (LockBlock != null)
                LockBlock.RefreshApplies();
        }
    }
}
