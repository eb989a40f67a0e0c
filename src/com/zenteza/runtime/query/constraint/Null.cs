/*
 * Constraint that a feature is, or is not, null, stored as type "y" or "x" and serialized as
 * type:flags//feature; newInstance parses that form back.
 */
using com.zenteza.runtime.exception;

namespace com.zenteza.runtime.query.constraint
{
	/// <summary>
	/// Null constraint.
	/// 
	/// </summary>
	public class Null:Constraint
	{
		/// <summary>
		/// True selects IS_NULL and false NOT_IS_NULL; flags are set to CLIENT.
		/// </summary>
		public Null(System.String feature, bool val):this(val?IS_NULL:NOT_IS_NULL, feature, CLIENT)
		{		
		}
		/// <summary>
		/// Yields true only for the IS_NULL type.
		/// </summary>
		public override System.Object Value
		{
			get
			{
				return type.Equals(IS_NULL);
			}
		}
		
		public override System.String ToString()
		{
			return type + ":" + flags + SEP + Tools.escape(id, SEP);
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
			if (!type.Equals(NOT_IS_NULL) && !type.Equals(IS_NULL))
				throw new ArgumentError(state + ": invalid Null constraint state " + "type");
			System.String[] fields = Tools.split(state.Substring(p + 1), SEP);
			// After the type, exactly two '//' fields must remain, flags then feature, the same
			// order ToString writes.
			if (fields.Length != 2)
				throw new ArgumentError(state + ": invalid Null constraint");
			return new Null(type, fields[1], Constraint.intValue(fields[0]));
		}
		
		protected internal Null(System.String type, System.String feature, int flags):base(type, feature, flags)
		{
		}
		protected internal const System.String NOT_IS_NULL = "x";
		protected internal const System.String IS_NULL = "y";
        protected internal const System.String SEP = "//";
	}
}
