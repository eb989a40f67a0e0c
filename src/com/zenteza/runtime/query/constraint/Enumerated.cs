/*
 * A constraint that a feature equals, differs from, is in or is not in a set of string values, as
 * chosen by op. The values are kept as an array and used comma-joined, both in the serialized
 * state e:<flags>//<id>//<op>//<values> and when matching. The value-based factory in Constraint
 * and newInstance here both end in the protected constructor.
 */
using System;
using System.Collections;

using com.zenteza.runtime.exception;
using com.zenteza.runtime.query.constraint;
using com.zenteza.runtime.query.result;

namespace com.zenteza.runtime.query.constraint
{
    public class Enumerated : Constraint 
    {
        protected internal const String TYPE = "e";
        protected internal const String SEP = "//";

        protected internal const String EQUAL = ":eq";
        protected internal const String NOT_EQUAL = ":neq";
        protected internal const String IN_LIST = ":in";
        protected internal const String NOT_IN_LIST = ":nin";

        protected internal string[] values;
        protected internal string op;

        /// <summary>
        /// Each convenience subclass fixes the operator and uses CLIENT flags.
        /// </summary>
        public class Eq : Enumerated
        {
            public Eq(String feature, String val) : base(feature, new String[] { val }, EQUAL, CLIENT) {}
        }

        public class NotEquals : Enumerated
        {
            public NotEquals(String feature, String val) : base(feature, new String[] { val }, NOT_EQUAL, CLIENT) {}
        }

        public class InList : Enumerated
        {
            /// <summary>
            /// ToArray(typeof(String)) throws InvalidCastException if the list holds a non-string
            /// element.
            /// </summary>
            public InList(String feature, ArrayList values) : this(feature, (String[])values.ToArray(typeof(String)))
                {}
            public InList(String feature, String[] values) : base(feature, values, IN_LIST, CLIENT) {}
        }

        public class NotInList : Enumerated
        {
            public NotInList(String feature, ArrayList values) : this(feature, (String[])values.ToArray(typeof(String)))
                {}
            public NotInList(String feature, String[] values) : base(feature, values, NOT_IN_LIST, CLIENT) {}
        }

        public override Object Value
        {
            // Wraps the values in a Summarized.Text, the type that Constraint's value-based
            // factory unpacks for 'e'.
            get { return new result.Summarized.Text(values); }
        }

        public override bool matches(Constraint c) 
        {
            if (base.matches(c)) 
            {
                Enumerated e = (Enumerated) c;
                // Values are compared as comma-joined text, so order matters: {a,b} does not match
                // {b,a}. The operator must also be identical.
                return Tools.join(values, ",").Equals(Tools.join(e.values, ",")) && op.Equals(e.op);
            }
            return false;
        }

        public override String ToString() 
        {
            String s = Tools.join(values, ",");
            // The values are joined with commas before Tools.escape with SEP and ".".
            return type + ":" + flags + SEP + Tools.escape(id, SEP) + SEP + op + SEP 
                + Tools.escape(s, SEP, ".");
        }

        public override String getConstraintSubType()
        {
            return op;
        }

        /// <summary>
        /// Requires the exact code "e" and exactly four fields: flags, id, operator and the
        /// comma-separated values.
        /// </summary>
        public static Constraint newInstance(String state) 
        {
            int indx = state.IndexOf(':');
            if (indx == -1)
                throw new ArgumentError(state + ": invalid constraint state");
            String type = state.Substring(0, indx);
            if (!type.Equals(TYPE))
                throw new ArgumentError(state + ": invalid Enumerated constraint state type");
            String[] f = Tools.split(state.Substring(indx + 1), SEP);
            if (f.Length != 4) 
                throw new ArgumentError(state + ": invalid Enumerated constraint");
            String[] vals = Tools.split(f[3], ",");
            return new Enumerated(f[1], vals, f[2], intValue(f[0]));
        }

        protected internal Enumerated(String feature, String[] values, String op, int flags) : base(TYPE, feature, flags)
            
        {
            this.values = values;
            this.op = op;
        }
    }
}
