/*
 * Holds a norm name that is fixed at construction and gives it a display form: ToString swaps
 * three exact internal names for display texts and returns any other name as passed.
 */
using System;

namespace SC_Controller.ViewObjects {
    public class ViewReportNorm {

       private String normNameInternal = "";

        public ViewReportNorm(String normNameInternal) {
            this.normNameInternal = normNameInternal;
        }

        public String NormNameInternal
        {
            get { return normNameInternal; }
        }

        /// <summary>
        /// Matching is case-sensitive, so "user_defined" is returned unchanged; a null name throws
        /// here.
        /// </summary>
        public override string ToString() {
            if (this.normNameInternal.Equals("EIFS 2011 UNDER 1KV")) {
                return "EIFS 2013 <1kV";
            }
            if (this.normNameInternal.Equals("USER_DEFINED")) {
                return AppTexts_SC.USER_DEFINED_SETTINGS_NO_REPORTS;
            }

            if (this.normNameInternal.Equals("FOL_2014_230V_35KV"))
            {
                return "FoL 230V-35kV";
            }

            return normNameInternal;
        }
    }
}
