/*
 * A boolean constraint on a feature. It serializes to a type-prefixed string and parses that
 * string back through newInstance. It matches another Bool only when both the feature id and the
 * value agree.
 */
using System;

using com.zenteza.runtime.exception;

namespace com.zenteza.runtime.query.constraint
{
    public class Bool : Constraint
    {
        protected internal const String TYPE = "b";
        protected internal const String SEP = "//";

        protected internal bool val;

        /// <summary>
        /// The public constructor uses CLIENT flags, which are 1|2|8 = 11.
        /// </summary>
        public Bool(String feature, bool val) : this(feature, val, CLIENT) {}

        public override Object Value
        {
            get { return val; }
        }

        public override bool matches(Constraint c)
        {
            if (base.matches(c)) {
                // The base check has already required c.type to be "b" as well.
                Bool b = (Bool)c;
                return (val == b.val);
            }
            return false;
        }

        public override String ToString()
        {
            // The layout is b:<flags>//<escaped id>//1 or 0, so CLIENT flags with true give a
            // string that starts b:11// and ends //1.
            return type + ":" + flags + SEP + Tools.escape(id, SEP) + SEP + (val ? "1" : "0");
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
                throw new ArgumentError(state + ": invalid Bool constraint state type");
            // After the type prefix, exactly three fields must remain: flags, feature id and
            // value, with the value read by Tools.isTrue through booleanValue.
            String[] f = Tools.split(state.Substring(indx + 1), SEP);
            if (f.Length != 3) 
                throw new ArgumentError(state + ": invalid Bool constraint state");
            return new Bool(f[1], booleanValue(f[2]), intValue(f[0]));
        }

        protected internal Bool(String feature, bool val, int flags) : base(TYPE, feature, flags)
        {
            this.val = val;
        }
    }
}
