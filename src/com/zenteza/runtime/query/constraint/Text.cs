/*
 * Text comparison on a feature, with an op and optional case sensitivity, serialized as
 * s:flags;feature;op;value[;0]. Unlike the other constraints here, it separates fields with ';'.
 * newInstance accepts four fields, taking the value as case sensitive, or five fields, reading
 * sensitivity from the last.
 */
using com.zenteza.runtime.exception;

namespace com.zenteza.runtime.query.constraint
{
	
	/// <summary>
	/// Text constraint.
	/// 
	/// </summary>
	public class Text:Constraint
	{
		public class StartsWith:Text
		{
			public StartsWith(System.String feature, System.String val):base(feature, val, SUBSTRING_ANCHOR_LEFT, CLIENT)
			{
			}
		}
		public class EndsWith:Text
		{
			public EndsWith(System.String feature, System.String val):base(feature, val, SUBSTRING_ANCHOR_RIGHT, CLIENT)
			{
			}
		}
		public class Contains:Text
		{
			public Contains(System.String feature, System.String val):base(feature, val, SUBSTRING, CLIENT)
			{				
			}
		}
		public class Eq:Text
		{
			public Eq(System.String feature, System.String val):base(feature, val, EQUAL, CLIENT)
			{				
			}
		}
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
			Text t = (Text) c;
			// Sensitivity is part of equality, so the same value and op differ when only one is
			// case-insensitive.
			return val.Equals(t.val) && op.Equals(t.op) && isSensitive == t.isSensitive;
		}
		
		public override System.String ToString()
		{
			// Only the case-insensitive form writes a fifth field, ";0". Sensitive state keeps
			// four fields, which newInstance reads back as sensitive.
			System.String regexOpt = (isSensitive==false)?(SEP+"0"):"";
			return type + ":" + flags + SEP + Tools.escape(id, SEP) + SEP + op + SEP + Tools.escape(val, SEP, ".") + regexOpt;
		}
		
		public override System.String getConstraintSubType()
		{
			return op;
		}
		
		public static Constraint newInstance(System.String state)
		{
			int p = state.IndexOf(':');
			if (p == - 1)
				throw new ArgumentError(state + ": invalid constraint state");
			System.String type = state.Substring(0, p);
			if (!type.Equals(TYPE))
				throw new ArgumentError(state + ": invalid Text constraint state " + "type");
			System.String[] fields = Tools.split(state.Substring(p + 1), SEP);
			if (fields.Length == 4)
				return new Text(fields[1], fields[3], fields[2], Constraint.intValue(fields[0]));
			if (fields.Length == 5)
				return new Text(fields[1], fields[3], fields[2], Constraint.intValue(fields[0]),Constraint.booleanValue(fields[4]));
			else
				throw new ArgumentError(state + ": invalid Text constraint");
		}
		
		/// <summary>
		/// Four-field form, always case sensitive.
		/// </summary>
		protected internal Text(System.String feature, System.String val, System.String op, int flags):base(TYPE, feature, flags)
		{
			this.val = val;
			this.op = op;
			this.isSensitive = true;
		}

		protected internal Text(System.String feature, System.String val, System.String op, int flags, bool isSensitive) : base(TYPE, feature, flags)
		{
			this.val = val;
			this.op = op;
			this.isSensitive = isSensitive;
		}

		protected internal new const System.String TYPE = "s";
		protected internal const System.String SEP = ";";
		protected internal const System.String SUBSTRING_ANCHOR_LEFT = ":ssl";
		/// <summary>
		/// Substring ops are ":ssl" anchored left (StartsWith), ":ssr" anchored right (EndsWith)
		/// and ":ss" unanchored (Contains); ":eq" is used by Eq.
		/// </summary>
		protected internal const System.String SUBSTRING_ANCHOR_RIGHT = ":ssr";
		protected internal const System.String SUBSTRING = ":ss";
		protected internal const System.String EQUAL = ":eq";
	
		protected internal string val;
		protected internal string op;
		protected internal bool isSensitive;
	}
}
