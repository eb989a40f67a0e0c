/*
 * Date constraints on a feature. DateTime holds one Calendar and an operator, serialized as
 * dt:<flags>//<id>//<op>//<date>[//<label>], with the date written as dot-separated integers by
 * format and read back by parse. Range holds min and max Calendars under one of four codes, dt0 to
 * dt3, with no operator field. The two matches methods each convert the other kind first, so a dt3
 * range with equal bounds and a point DateTime can match.
 */
using System;
using System.Text;

using com.zenteza.runtime.exception;
using com.zenteza.runtime.query.constraint;
using com.zenteza.runtime.query.result;

namespace com.zenteza.runtime.query.constraint
{
    public class DateTime : Constraint 
    {
        protected internal const String TYPE = "dt";
        protected internal const String SEP = "//";

        /// <summary>
        /// ":lte" and ":gte" are alternate spellings that getConstraintSubType reports as ":&lt;="
        /// and ":&gt;=".
        /// </summary>
        protected internal const String EQ = ":eq";
        protected internal const String NEQ = ":neq";
        protected internal const String LT = ":<";
        protected internal const String LTE = ":<=";
        protected internal const String LTE1 = ":lte";
        protected internal const String GT = ":>";
        protected internal const String GTE = ":>=";
        protected internal const String GTE1 = ":gte";

        protected internal Calendar val;
        protected internal string op;

        public override Object Value
        {
            get 
            {
                // A label, when present, is returned instead of the date.
                return null == label ? (Object)val : (Object)label;
            }
        }

        public override bool matches(Constraint c) 
        {
            // A dt3 Range with equal bounds is first turned into an :eq point; any other range
            // fails the type check in base.matches.
            if (c.type.Equals("dt3")) 
            {
                DateTime.Range r = (DateTime.Range) c;
                if (r.min.Equals(r.max))
                    c = new DateTime(r.Id, r.min, EQ, r.label, 0);
            }
            if (base.matches(c)) 
            {
                DateTime d = (DateTime) c;
                // Operators are compared literally, so ":lte" does not match ":<=". Without
                // labels, dates compare by formatted text, that is, by the fields that are set. A
                // label on only one side means no match.
                if (!op.Equals(d.op))
                    return false;
                else if (null == label && null == d.label)
                    return format(val).Equals(format(d.val));
                else if ((null == label) != (null == d.label))
                    return false;
                else 
                    return label.Equals(d.label);
            }
            return false;
        }

        /// <summary>
        /// The inverse of format: "a.b.c" becomes the integers a, b and c, passed to
        /// Tools.newCalendar in that order. A part that is not an integer raises ArgumentError
        /// through intValue.
        /// </summary>
        protected internal static Calendar parse(String val) 
        {
            String[] s = Tools.split(val, ".");
            int[] i = new int[s.Length];
            for (int j = 0 ; j < i.Length ; j++)
                i[j] = intValue(s[j]);
            return Tools.newCalendar(i);
        }

        /// <summary>
        /// Works from seconds up to year, inserting each set field and a dot at the front. The text
        /// therefore reads year.month.day.hour.minute.second, with unset fields skipped; only year,
        /// month and day set gives three parts. Without YEAR, the text starts with a dot.
        /// </summary>
        protected internal static String format(Calendar calendar)
        {
            StringBuilder sb = new StringBuilder();
            if (calendar.IsSet(Calendar.SECOND)) 
            {
                sb.Insert(0, calendar.Get(Calendar.SECOND));
                sb.Insert(0, ".");
            }
            if (calendar.IsSet(Calendar.MINUTE)) 
            {
                sb.Insert(0, calendar.Get(Calendar.MINUTE));
                sb.Insert(0, ".");
            }
            if (calendar.IsSet(Calendar.HOUR_OF_DAY)) 
            {
                sb.Insert(0, calendar.Get(Calendar.HOUR_OF_DAY));
                sb.Insert(0, ".");
            }
            if (calendar.IsSet(Calendar.DAY_OF_MONTH))
            {
                sb.Insert(0, calendar.Get(Calendar.DAY_OF_MONTH));
                sb.Insert(0, ".");
            }
            if (calendar.IsSet(Calendar.MONTH))
            {
                sb.Insert(0, calendar.Get(Calendar.MONTH));
                sb.Insert(0, ".");
            }
            if (calendar.IsSet(Calendar.YEAR))
                sb.Insert(0, calendar.Get(Calendar.YEAR));
            return sb.ToString();
        }

        /// <summary>
        /// Reports the long-form operators in symbolic form; every other operator is returned
        /// unchanged.
        /// </summary>
        public override String getConstraintSubType()
        {
            if (op.Equals(LTE1))
                return LTE;
            else if (op.Equals(GTE1))
                return GTE;
            else
                return op;
        }

        public override String ToString() 
        {
            // The date and label go through Tools.escape with "." because Disjunction splits its
            // serialized form on single dots.
            String ret = type + ":" + flags + SEP + Tools.escape(id, SEP) + SEP + op + SEP 
                + Tools.escape(format(val), ".");
            return null == label ? ret : ret + SEP + Tools.escape(label, SEP, ".");
        }

        /// <summary>
        /// Only the exact code "dt" is parsed here; any other prefix goes to Range.newInstance,
        /// which rejects unknown codes. The fields are flags, id, operator, date and an optional
        /// label, four or five in all.
        /// </summary>
        public static Constraint newInstance(String state)
        {
            int indx = state.IndexOf(':');
            if (indx == -1)
                throw new ArgumentError(state + ": invalid constraint state");
            String type = state.Substring(0, indx);
            if (!type.Equals(TYPE))
                return Range.newInstance(state);
            String[] f = Tools.split(state.Substring(indx + 1), SEP);
            if (f.Length < 4 || f.Length > 5) 
                throw new ArgumentError(state + ": invalid DateTime constraint");
            String lbl = f.Length > 4 ? f[4] : null;
            return new DateTime(f[1], parse(f[3]), f[2], lbl, intValue(f[0]));
        }

        protected internal DateTime(String feature, Calendar val, string op, string label, int flags) : 
            base(DateTime.TYPE, feature, flags)
        {
            this.val = val;
            this.op = op;
            this.label = label;
        }

        /// <summary>
        /// Each convenience subclass uses CLIENT flags and no label; Lte and Gte store the
        /// long-form operators.
        /// </summary>
        public class Eq : DateTime
        {
            public Eq(String feature, Calendar date) : base(feature, date, EQ, null, CLIENT) {}
        }

        public class Neq : DateTime
        {
            public Neq(String feature, Calendar date) : base(feature, date, NEQ, null, CLIENT) {}
        }

        public class Lt : DateTime
        {
            public Lt(String feature, Calendar date) : base(feature, date, LT, null, CLIENT) {}
        }

        public class Lte : DateTime
        {
            public Lte(String feature, Calendar date) : base(feature, date, LTE1, null, CLIENT) {}
        }

        public class Gt : DateTime
        {
            public Gt(String feature, Calendar date) : base(feature, date, GT, null, CLIENT) {}
        }

        public class Gte : DateTime
        {
            public Gte(String feature, Calendar date) : base(feature, date, GTE1, null, CLIENT) {}
        }

        /// <summary>
        /// Holds two Calendars and, as its type, one of LT_GT, LT_GTE, LTE_GT or LTE_GTE.
        /// </summary>
        public class Range : Constraint 
        {
            protected internal const String LT_GT = "dt0";
            protected internal const String LT_GTE = "dt1";
            protected internal const String LTE_GT = "dt2";
            protected internal const String LTE_GTE= "dt3";

            protected internal Calendar min;
            protected internal Calendar max;
            
            /// <summary>
            /// Both points must share a feature id. The code is set by the strictness of min's
            /// operator, then max's: strict and strict gives dt0, strict then inclusive gives dt1,
            /// inclusive then strict gives dt2, and inclusive and inclusive gives dt3. min may use
            /// a &lt; or &gt; operator as long as max uses the other direction, so min :&gt;= with
            /// max :&lt; gives dt2. Equality operators and same-direction pairs throw
            /// ArgumentError.
            /// </summary>
            public Range(DateTime min, DateTime max) : base("", min.id, CLIENT) 
            {
                if (!min.id.Equals(max.id))
                    throw new ArgumentError("Feature ids " + min.id + " != " + max.id);

                this.min = min.val;
                this.max = max.val;

                if (min.op.Equals(LT)) 
                    if (max.op.Equals(GT))
                        type = LT_GT; 
                    else if (max.op.Equals(GTE) || max.op.Equals(GTE1))
                        type = LT_GTE; 
                    else
                        throw new ArgumentError("Bad max constraint op " + max.op);
                else if (min.op.Equals(LTE) || min.op.Equals(LTE1))
                    if (max.op.Equals(GT))
                        type = LTE_GT;
                    else if (max.op.Equals(GTE) || max.op.Equals(GTE1))
                        type = LTE_GTE; 
                    else
                        throw new ArgumentError("Bad max constraint op " + max.op);
                else if (min.op.Equals(GT))
                    if (max.op.Equals(LT))
                        type = LT_GT; 
                    else if (max.op.Equals(LTE) || max.op.Equals(LTE1))
                        type = LT_GTE; 
                    else
                        throw new ArgumentError("Bad max constraint op " + max.op);
                else if (min.op.Equals(GTE) || min.op.Equals(GTE1))
                    if (max.op.Equals(LT))
                        type = LTE_GT;
                    else if (max.op.Equals(LTE) || max.op.Equals(LTE1))
                        type = LTE_GTE; 
                    else
                        throw new ArgumentError("Bad max constraint op " + max.op);
                else
                    throw new ArgumentError("Bad min constraint op " + min.op);
            }

            public override String getConstraintSubType()
            {
                return "";
            }

            public override Object Value
            {
                get 
                {
                    // Without a label, this builds a new summary from min and max.
                    return null == label ? (Object) new result.Summarized.DateTime(min, max) : (Object) label;
                }
            }

            public override bool matches(Constraint c) 
            {
                // A point DateTime is recast as a dt3 range with min and max both set to its date.
                // Its operator is not consulted, so any point on the same feature and date can
                // match a dt3 range with equal bounds.
                if (c.type.Equals(DateTime.TYPE)) 
                {
                    DateTime d = (DateTime) c;
                    c = new DateTime.Range(d.id, LTE_GTE, d.val, d.val, d.label, 0);
                }
                if (base.matches(c)) 
                {
                    DateTime.Range r = (DateTime.Range) c;
                    // Codes must be identical. Without labels, both bounds compare by formatted
                    // text; a label on only one side means no match.
                    if (!type.Equals(r.type))
                        return false;
                    else if (null == label && null == r.label)
                        return format(min).Equals(format(r.min)) && format(max).Equals(format(r.max));
                    else if ((null == label) != (null == r.label))
                        return false;
                    else
                        return label.Equals(r.label);
                }
                return false;
            }

            public override String ToString() 
            {
                // The layout is <code>:<flags>//<id>//<min>//<max>[//<label>], and the code alone
                // records the strictness of each bound.
                String ret = type + ":" + flags + SEP + Tools.escape(id, SEP) + SEP + Tools.escape(format(min), ".")
                    + SEP + Tools.escape(format(max), ".");
                return null == label ? ret : ret + SEP + Tools.escape(label, SEP, ".");
            }

            /// <summary>
            /// Accepts only the four range codes, with four or five fields: flags, id, min, max and
            /// an optional label.
            /// </summary>
            public static Constraint newInstance(String state)
            {
                int indx = state.IndexOf(':');
                if (indx == -1)
                    throw new ArgumentError(state + ": invalid constraint state");
                String type = state.Substring(0, indx);
                if (!type.Equals(LT_GT) && !type.Equals(LT_GTE) && !type.Equals(LTE_GT) && !type.Equals(LTE_GTE)) 
                    throw new ArgumentError(state + ": invalid DateTime constraint state type");
                String[] f = Tools.split(state.Substring(indx + 1), SEP);
                if (f.Length < 4 || f.Length > 5) 
                    throw new ArgumentError(state + ": invalid DateTime.Range constraint");
                String lbl = f.Length > 4 ? f[4] : null;
                return new DateTime.Range(f[1], type, parse(f[2]), parse(f[3]), lbl, intValue(f[0]));
            }

            /// <summary>
            /// Used by the factories; the type code is stored as given, without checking.
            /// </summary>
            protected internal Range(String feature, String type, Calendar min, Calendar max, String label, int flags)
                : base(type, feature, flags) 
            {
                this.min = min;
                this.max = max;
                this.label = label;
            }
        }
    }
}
