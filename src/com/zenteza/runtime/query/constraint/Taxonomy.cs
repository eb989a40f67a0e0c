/*
 * Constraint on a taxonomy feature: a path of components plus a substring-style op, serialized as
 * t:flags//op//feature//path. join and split convert between the component array and a single
 * ':'-led path string, and escape protects any ':' inside a component. The four nested classes
 * only fix op, and matching compares the joined path together with op.
 */
using com.zenteza.runtime.exception;
using com.zenteza.runtime.query.constraint;

namespace com.zenteza.runtime.query.constraint
{
	/// <summary>
	/// Taxonomy constraint.
	/// 
	/// </summary>
	public class Taxonomy:Constraint
	{
		public override System.Object Value
		{
			get
			{
				return new com.zenteza.runtime.query.result.Taxonomy(comps);
			}
		}
		public override bool matches(Constraint c)
		{
			if (!base.matches(c))
				return false;
			Taxonomy t = (Taxonomy) c;
			// Paths are compared in joined form, so arrays with equal components compare equal.
			return join(comps).Equals(join(t.comps)) && op.Equals(t.op);
		}
		
		public override System.String ToString()
		{
			System.String r = join(comps);
			// Here op precedes the feature id, unlike Text and Numeric; newInstance reads the
			// fields in this same order.
			return type + ":" + flags + SEP + op + SEP + Tools.escape(id, SEP) + SEP + Tools.escape(r, SEP, ".");
		}
		
		public override System.String getConstraintSubType()
		{
			return op;
		}

        /// <summary>
        /// When the base prefix is "ssl" it is shown as empty; any other prefix passes through.
        /// </summary>
        public override System.String getDisplayPrefix()
        {
            string tempOp = base.getDisplayPrefix();
            if (tempOp.Equals("ssl")) 
                tempOp = "";
            return tempOp;
        }


		public static Constraint newInstance(System.String state)
		{
			int p = state.IndexOf(':');
			if (p == - 1)
				throw new ArgumentError(state + ": invalid constraint state");
			System.String type = state.Substring(0, p);
			if (!type.Equals(TYPE))
				throw new ArgumentError(state + ": invalid Taxonomy constraint state " + "type");
			System.String[] fields = Tools.split(state.Substring(p + 1), SEP);
			// Exactly four fields: flags, op, feature and the joined path.
			if (fields.Length != 4)
				throw new ArgumentError(state + ": invalid Taxonomy constraint");
			return new Taxonomy(fields[2], split(fields[3]), fields[1], Constraint.intValue(fields[0]));
		}
		
		
		protected internal Taxonomy(System.String feature, System.String[] comps, System.String op, int flags):base(TYPE, feature, flags)
		{
			this.comps = comps;
			this.op = op;
		}
		
		/// <summary>
		/// Inverse of join. A leading ':' is dropped, and a lone ':' gives an empty array, matching
		/// join of an empty array. A trailing ':' is dropped unless a backslash precedes it. s must
		/// be non-empty, since s[0] is read first.
		/// </summary>
		protected internal static System.String[] split(System.String s)
		{
			char delim = ':';
			if (s[0] == delim)
			{
				s = s.Substring(1);
				if (s.Length == 0)
					return new System.String[0];
			}
			int endIndex = s.Length - 1;
			if (s[endIndex] == delim && (endIndex == 0 || s[endIndex - 1] != '\\'))
				s = s.Substring(0, endIndex);
			
			// Unescape delim: \\<delim> -> <delim><delim>
			// "::" denotes an actual comp with a delim
			// exception is delim:delim is not an empty comp
			
			
			return Tools.split(s.Replace("\\:", "::"), delim.ToString());
		}
		
		/// <summary>
		/// Prefixes the path with ':' and separates escaped components with ':'. {"a","b:c"}
		/// becomes ":a:b\:c", an empty array becomes ":", and null stays null.
		/// </summary>
		protected internal static System.String join(System.String[] array)
		{
			if (array == null)
				return null;
			char delim = ':';
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				if (i > 0)
					sb.Append(delim);
				sb.Append(escape(array[i], delim));
			}
			return delim + sb.ToString();
		}
		
		/// <summary>
		/// Puts a backslash before each delim; strings without one are returned as given.
		/// </summary>
		protected internal static System.String escape(System.String s, char delim)
		{
			if (s == null || s.Length == 0 || s.IndexOf(delim) == - 1)
				return s;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			char[] schars = s.ToCharArray();
			for (int i = 0; i < schars.Length; i++)
			{
				if (schars[i] == delim)
					sb.Append("\\");
				sb.Append(schars[i]);
			}
			return sb.ToString();
		}
		
		public class StartsWith:Taxonomy
		{
			public StartsWith(System.String feature, System.String[] comps):base(feature, comps, SUBSTRING_ANCHOR_LEFT, CLIENT)
			{				
			}
		}
		
		public class Contains:Taxonomy
		{
			public Contains(System.String feature, System.String[] comps):base(feature, comps, SUBSTRING_ANCHOR_RIGHT, CLIENT)
			{				
			}
		}
		
		public class NotStartsWith:Taxonomy
		{
			public NotStartsWith(System.String feature, System.String[] comps):base(feature, comps, SUBSTRING_NOT_ANCHOR_LEFT, CLIENT)
			{				
			}
		}
		
		public class NotContains:Taxonomy
		{
			public NotContains(System.String feature, System.String[] comps):base(feature, comps, SUBSTRING_NOT_ANCHOR_RIGHT, CLIENT)
			{				
			}
		}
        protected internal const System.String TYPE = "t";
        protected internal const System.String SEP = "//";
        /// <summary>
        /// Op codes for the nested classes: ":ssl" for StartsWith and ":ss" for Contains, with the
        /// "n" forms used by their negations.
        /// </summary>
        protected internal const System.String SUBSTRING_ANCHOR_LEFT = ":ssl";
        protected internal const System.String SUBSTRING_ANCHOR_RIGHT = ":ss";
        protected internal const System.String SUBSTRING_NOT_ANCHOR_LEFT = ":nssl";
        protected internal const System.String SUBSTRING_NOT_ANCHOR_RIGHT = ":nss";

		protected internal string[] comps;
		protected internal string op;
	}
}
