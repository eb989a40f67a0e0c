/*
 * A ValueHandler variant for tallied values: it reports IsTallied as true, keeps its own recursion
 * level and constraint label, and sets the inherited tally count directly.
 */
using System;
namespace com.zenteza.onestep.beans
{
	
	public class TallyValueHandler:ValueHandler
	{
		private int recursionLevel;
		private string constraintLabel;
		/// <summary>
		/// Declared virtual rather than override, so this hides the base ConstraintLabel: code
		/// holding a ValueHandler reference gets the constraint-derived label, not this stored one.
		/// </summary>
		virtual public string ConstraintLabel
		{
			get
			{
				return constraintLabel;
			}
		}
		virtual public int RecursionLevel
		{
			get
			{
				return recursionLevel;
			}
		}
		public override bool IsTallied
		{
			get
			{
				return true;
			}
		}
		public bool IsRefineShowCounts
		{
			get
			{
				return isRefineShowCounts;
			}
			
			set
			{
				this.isRefineShowCounts = value;
			}
			
		}
		private bool isRefineShowCounts = true;
		
		public TallyValueHandler(System.Object obj, int type, bool summarized, int recursionLevel, int tallyCount, string featureID, bool logClickThrough):this(obj, type, summarized, recursionLevel, tallyCount, featureID, logClickThrough, null)
		{
		}
		public TallyValueHandler(System.Object obj, int type, bool summarized, int recursionLevel, int tallyCount, string featureID, bool logClickThrough, string constraintLabel):base(obj, type, summarized, featureID, logClickThrough)
		{
			this.constraintLabel = constraintLabel;
			this.recursionLevel = recursionLevel;
			this.tallyCount = tallyCount;
		}
		/// <summary>
		/// The base constructor infers the type from obj; the tally count stays 0 and the
		/// constraint label stays null.
		/// </summary>
		public TallyValueHandler(System.Object obj):base(obj)
		{
			recursionLevel = 0;
		}
	}
}
