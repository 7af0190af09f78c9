/*
 * Base for license parts whose Applies result is computed by the overridable CheckApplies and
 * cached until RefreshApplies clears it. IsSetAndMatches gives subclasses a shared rule for
 * comparing a license field with an application value, either exactly or loosely.
 */
namespace ValvoZa.Mind.Licensing {
    using System;
    using System.ComponentModel;
    
    [Serializable()]
	public abstract class Lockable {

        private readonly object oApplies = new object();

	    protected virtual bool CheckApplies() {
		    return true;
	    }

        protected static bool IsSetAndMatches(string attributeLic, string attributeApp, bool exact) {
            if (!exact)
            {
                // if one is empty, always match
                if ((string.IsNullOrEmpty(attributeLic)) || (string.IsNullOrEmpty(attributeApp)))
                    return true;
            }

            // if lic attribute set, check if it applies
            if (attributeLic == attributeApp)
                return true;
            // A license value containing wildcards is matched as a pattern against the application
            // value. In exact mode, an empty license value passes only when both sides are equal.
            if ((attributeApp != null) && (attributeLic != null) && (Functions.ContainsWildcards(attributeLic)) && (Functions.MatchesUsingWildcards(attributeApp, attributeLic)))
                return true;

            return false;
        }

        protected virtual void RefreshSubApplies() {
        }

        #region Public Properties

        private bool? applies = null;
        [Browsable(false)]
        public bool Applies {
            get {
                // The lock makes check-and-store one step, so concurrent readers share a single
                // CheckApplies result until the next refresh.
                lock (oApplies) {
                    if (!applies.HasValue)
                        applies = CheckApplies();
                    return applies.Value;
                }
            }
        }

        public void RefreshApplies() {
            lock (oApplies) {
                applies = null;
            }
            // Child parts are refreshed after this part's cache is cleared, so the next Applies
            // read recomputes against refreshed children.
            RefreshSubApplies();
        }

        #endregion Public Properties

    }
}
