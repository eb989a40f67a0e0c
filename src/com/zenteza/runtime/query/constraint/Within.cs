/*
 * Within constraint on a feature with an op, a string value and a bottom flag, serialized as
 * w:flags//feature//op//value//1 or 0; newInstance requires exactly those five fields.
 */
using com.zenteza.runtime.exception;

namespace com.zenteza.runtime.query.constraint
{
	/// <summary>
	/// Within constraint.
	/// 
	/// </summary>
	public class Within:Constraint
	{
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
			Within w = (Within) c;
			// bottom is part of equality alongside value and op.
			return val.Equals(w.val) && op.Equals(w.op) && bottom == w.bottom;
		}
		
		public override System.String ToString()
		{
			return type + ":" + flags + SEP + Tools.escape(id, SEP) + SEP + op + SEP + Tools.escape(val, SEP, ".") + SEP + (bottom?"1":"0");
		}
		
		public override System.String getConstraintSubType()
		{
			return op;
		}
		
		/// <summary>
		/// bottom selects "&gt;=", otherwise "&lt;=".
		/// </summary>
		public override System.String getDisplayPrefix(){
            return this.bottom ? ">=" : "<=";
        }
		
		public static Constraint newInstance(System.String state)
		{
			int p = state.IndexOf(':');
			if (p == - 1)
				throw new ArgumentError(state + ": invalid constraint state");
			System.String type = state.Substring(0, p);
			if (!type.Equals(TYPE))
				throw new ArgumentError(state + ": invalid Within constraint state " + "type");
			System.String[] fields = Tools.split(state.Substring(p + 1), SEP);
			if (fields.Length != 5)
				throw new ArgumentError(state + ": invalid Within constraint");
			// Only the text "1" sets bottom; anything else reads as false.
			return new Within(fields[1], fields[3], fields[2], fields[4].Equals("1"), Constraint.intValue(fields[0]));
		}
		
		
		protected internal Within(System.String feature, System.String val, System.String op, bool bottom, int flags):base(TYPE, feature, flags)
		{
			this.val = val;
			this.op = op;
			this.bottom = bottom;
		}
		protected internal const System.String TYPE = "w";
		protected internal const System.String SEP = "//";
		/// <summary>
		/// Named op values; the class stores whatever op it is given and does not check it against
		/// these.
		/// </summary>
		protected internal const System.String WITHIN_TOPN = "n";
		protected internal const System.String WITHIN_DELTA = "delta";
		protected internal const System.String WITHIN_FRACTION = "fraction";
		protected internal const System.String WITHIN_TOP = "top";
		protected internal const System.String WITHIN_BOTTOM = "bottom";
		protected internal string val;
		protected internal string op;
		protected internal bool bottom;
	}
}
