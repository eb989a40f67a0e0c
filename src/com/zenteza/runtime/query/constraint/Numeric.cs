/*
 * Represents a single numeric comparison on a feature, or a two-sided range built from two such
 * comparisons, and serializes both to '//'-separated state strings. The nested Eq, Neq, Lt, Lte,
 * Gt and Gte classes only fix the op. Range combines two Numerics into one of four type codes.
 * Numeric.newInstance is the parsing entry point: state of type "n" becomes a Numeric, and any
 * other type is handed to Range.newInstance, which accepts only the four range codes.
 */
using com.zenteza.runtime.exception;

namespace com.zenteza.runtime.query.constraint
{
	/// <summary>
	/// Numeric constraint.
	/// 
	/// </summary>
	public class Numeric:Constraint
	{

		public class Eq:Numeric
		{
			public Eq(System.String feature, double val):base(feature, val, EQ, null, CLIENT)
			{				
			}
		}
		public class Neq:Numeric
		{
			public Neq(System.String feature, double val):base(feature, val, NEQ, null, CLIENT)
			{
			}
		}
		public class Lt:Numeric
		{
			public Lt(System.String feature, double val):base(feature, val, LT, null, CLIENT)
			{
			}
		}
		public class Lte:Numeric
		{
			/// <summary>
			/// Lte and Gte use the alternate spellings ":lte" and ":gte"; getConstraintSubType maps
			/// these back to ":&lt;=" and ":&gt;=".
			/// </summary>
			public Lte(System.String feature, double val):base(feature, val, LTE1, null, CLIENT)
			{
			}
		}
		public class Gt:Numeric
		{
			public Gt(System.String feature, double val):base(feature, val, GT, null, CLIENT)
			{
			}
		}
		public class Gte:Numeric
		{
			public Gte(System.String feature, double val):base(feature, val, GTE1, null, CLIENT)
			{
			}
		}
		public class Range:Constraint
		{
			/// <summary>
			/// The code number is 2 when min's op is non-strict, plus 1 when max's op is
			/// non-strict. So n0 is strict on both sides and n3 is inclusive on both.
			/// </summary>
			protected internal const System.String LT_GT = "n0";
			protected internal const System.String LT_GTE = "n1";
			protected internal const System.String LTE_GT = "n2";
			protected internal const System.String LTE_GTE = "n3";
			protected internal double min;
			protected internal double max;
			
			/// <summary>
			/// Both constraints must be on the same feature, and the code is chosen from their ops
			/// in either orientation. (:&lt;, :&gt;) and (:&gt;, :&lt;) both give n0, (:&lt;,
			/// :&gt;=) and (:&gt;, :&lt;=) give n1, and (:&lt;=, :&gt;=) or (:&gt;=, :&lt;=) give
			/// n3. Eq or Neq on either side throws.
			/// </summary>
			public Range(Numeric min, Numeric max):base("", min.id, CLIENT)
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
			public override System.Object Value
			{
				get
				{
					// Returns the bounds as a Summarized.Float, the same type
					// FeatureMetaData.newValue builds for summarized float values.
					return new com.zenteza.runtime.query.result.Summarized.Float(min, max);
				}
				
			}
			
			public override bool matches(Constraint c)
			{
				if (!base.matches(c))
					return false;
				Range r = (Range) c;
				// Bounds are compared with exact double equality.
				return type.Equals(r.type) && (min == r.min) && (max == r.max);
			}
			
			public override System.String ToString()
			{
				// Form is code:flags//feature//min//max, with //label appended only when a label
				// is set.
				System.String s = type + ":" + flags + SEP + Tools.escape(id, SEP) + SEP + Tools.escape(min.ToString(), ".") + SEP + Tools.escape(max.ToString(), ".");
				return label != null?s + SEP + Tools.escape(label, SEP, "."):s;
			}
			
			public override System.String getConstraintSubType()
			{
				return "";
			}
			
			public static Constraint newInstance(System.String state)
			{
				int p = state.IndexOf(':');
				if (p == - 1)
					throw new ArgumentError(state + ": invalid constraint state");
				System.String type = state.Substring(0, p);
				if (!type.Equals(LT_GT) && !type.Equals(LT_GTE) && !type.Equals(LTE_GT) && !type.Equals(LTE_GTE))
					throw new ArgumentError(state + ": invalid Numeric constraint state " + "type");
				System.String[] fields = Tools.split(state.Substring(p + 1), SEP);
				// Four fields plus an optional label: flags, feature, min, max.
				if (fields.Length < 4 || fields.Length > 5)
					throw new ArgumentError(state + ": invalid Numeric.Range constraint");
				System.String label = fields.Length > 4?fields[4]:null; 
				return new Range(fields[1], type, Constraint.doubleValue(fields[2]), Constraint.doubleValue(fields[3]), label, Constraint.intValue(fields[0]));
			}
			
			protected internal Range(System.String feature, System.String type, double min, double max,System.String label, int flags):base(type, feature, flags)
			{
				this.min = min;
				this.max = max;
				this.label = label;
			}
		}
		new protected internal const System.String TYPE = "n";
        protected internal const System.String SEP = "//";
        /// <summary>
        /// Op strings keep their leading ':' inside the state. newInstance locates only the first
        /// ':', so the colon in an op does not disturb the type prefix.
        /// </summary>
        protected internal const System.String EQ = ":eq";
		protected internal const System.String NEQ = ":neq";
		protected internal const System.String LT = ":<";
		protected internal const System.String LTE = ":<=";
		protected internal const System.String LTE1 = ":lte";
		protected internal const System.String GT = ":>";
		protected internal const System.String GTE = ":>=";
		protected internal const System.String GTE1 = ":gte";	
		protected internal double val;
		protected internal System.String op;
		public override System.Object Value
		{
			get
			{
				return val;
			}
		}
		public override bool matches(Constraint c)
		{
			if (!base.matches(c))
				return false;
			Numeric n = (Numeric) c;
			// Equal only when both value and op string match, so ":lte" and ":<=" do not match
			// even though they report the same subtype.
			return (val == n.val) && op.Equals(n.op);
		}
		
		public override System.String getConstraintSubType()
		{
			if (op.Equals(LTE1))
				return LTE;
			if (op.Equals(GTE1))
				return GTE;
			return op;
		}
		
		public override System.String ToString()
		{
			// Form is n:flags//feature//op//value, plus //label when set.
			System.String r = type + ":" + flags + SEP + Tools.escape(id, SEP) + SEP + op + SEP + Tools.escape(val.ToString(), ".");
			return label != null?r + SEP + Tools.escape(label, SEP, "."):r;
		}
		
		public static Constraint newInstance(System.String state)
		{
			int p = state.IndexOf(':');
			if (p == - 1)
				throw new ArgumentError(state + ": invalid constraint state");
			System.String type = state.Substring(0, p);
			// Any prefix other than "n" is assumed to be a range code and is validated by
			// Range.newInstance.
			if (!type.Equals(TYPE))
				return Range.newInstance(state);
			System.String[] fields = Tools.split(state.Substring(p + 1), SEP);
			if (fields.Length < 4 || fields.Length > 5)
				throw new ArgumentError(state + ": invalid Numeric constraint");
			System.String label = fields.Length > 4 ? fields[4] : null;
			// Fields are flags, feature, op, value and an optional label.
			return new Numeric(fields[1], Constraint.doubleValue(fields[3]), fields[2], label, Constraint.intValue(fields[0]));
		}
		
		
		protected internal Numeric(System.String feature, double val, System.String op, System.String label, int flags):base(TYPE, feature, flags)
		{
			this.val = val;
			this.op = op;
			this.label = label;
		}
	}
}
