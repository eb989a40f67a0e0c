/*
 * A constraint carrying a feature id, a string value and a list of search feature names. It uses
 * type code "qbe" and the separator ';' instead of the "//" used by the other constraints. It
 * serializes as qbe:<flags>;<search features>;<id>;<value>, with the search features placed before
 * the id.
 */
using System;
using System.Collections;

using com.zenteza.runtime.exception;
using com.zenteza.runtime.query.constraint;
using com.zenteza.runtime.query.result;

namespace com.zenteza.runtime.query.constraint
{
    public class Example : Constraint
    {
        protected internal const String TYPE = "qbe";
        protected internal const String SEP = ";";

        protected internal String val;
        protected internal string[] searchFeatures;

        /// <summary>
        /// ToArray throws InvalidCastException if searchFeatures holds a non-string element.
        /// </summary>
        public Example(String feature, String val, ArrayList searchFeatures) 
            : this(feature, val, (String[])searchFeatures.ToArray(typeof(String)))
        {
        }

        public Example(String feature, String val, String[] searchFeatures) : this(feature, val, searchFeatures, CLIENT)
        {
        }

        public override Object Value
        {
            get { return val; }
        }

        public override bool matches(Constraint c) 
        {
            if (base.matches(c)) 
            {
                Example e = (Example) c;
                // Search features compare as comma-joined text, so their order matters, and the
                // values must be equal too.
                return Tools.join(searchFeatures, ",").Equals(Tools.join(e.searchFeatures, ",")) 
                    && val.Equals(e.val);
            }
            return false;
        }

        public override String ToString() 
        {
            String s = Tools.join(searchFeatures, ",");
            return type + ":" + flags + SEP + Tools.escape(s, SEP) + SEP + Tools.escape(id, SEP) + SEP + 
                Tools.escape(val, SEP, ".");
        }

        public override String getConstraintSubType()
        {
            return "";
        }

        public static Constraint newInstance(String state) 
        {
            int indx = state.IndexOf(':');
            if (indx == -1)
                throw new ArgumentError(state + ": invalid constraint state");
            String type = state.Substring(0, indx);
            if (!type.Equals(TYPE))
                throw new ArgumentError(state + ": invalid Example constraint state type");
            // Normally four fields result: flags, search features, id and value. A two-field
            // result whose first field still contains ';' is split again and rebuilt as flags, an
            // empty feature list, id and value.
            String[] f = Tools.split(state.Substring(indx + 1), SEP);
            if (f.Length != 4) 
            {
                if (f.Length != 2 || f[0].IndexOf(";") == -1)
                    throw new ArgumentError(state + ": invalid Example constraint");
                String[] tmp = Tools.split(f[0], ";");
                f = new String[] {tmp[0], "", tmp[1], f[1]};
            }
            String s = f[1];
            // A feature list of "-" means no search features; otherwise the list is split on
            // commas.
            String[] fields = s.Equals("-") ? new String[0] : Tools.split(s, ",");
            // The constructor takes id and value before the feature list and flags, unlike the
            // field order.
            return new Example(f[2], f[3], fields, intValue(f[0]));
        }

        protected internal Example(String feature, String val, String[] searchFeatures, int flags) 
            : base(TYPE, feature, flags)
        {
            this.val = val;
            this.searchFeatures = searchFeatures;
        }
    }
}
