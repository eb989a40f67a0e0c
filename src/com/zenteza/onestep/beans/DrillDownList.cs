/*
 * Flattens a tally feature's value tree into an array of TallyValueHandler objects, one per
 * visited value, in depth-first pre-order. The constructor stores the query, the feature and the
 * recursive flag, then walks the tree into the handlers list and copies that list into the array
 * that Values and Count read. Each handler records its depth and whether the query's constraints
 * match that value's constraint. When recursive is false, only the top-level values are taken.
 */
using System.Collections;
using com.zenteza.runtime.query;
using com.zenteza.runtime.query.constraint;
using com.zenteza.runtime.query.result;
using com.zenteza.runtime.exception;

using log4net;

namespace com.zenteza.onestep.beans
{
	/// <summary> Purpose: take drilldown, get relevant constraint info &amp; form constraintValues
	/// </summary>
	public class DrillDownList
	{
		virtual public TallyValueHandler[] Values
		{
			get
			{
				return tallyValues;
			}
			
		}
		virtual public int Count
		{
			get
			{
				return size();
			}
			
		}
		private System.Collections.ArrayList handlers;
		private TallyValueHandler[] tallyValues;
		private Query query = null;
		private TallyFeature tallyFeature = null;
		private bool recursive = true;

		private readonly ILog logger = LogManager.GetLogger(typeof(DrillDownList));
		
		private void  InitBlock()
		{
			{
				tallyValues = new TallyValueHandler[0];
			}
			handlers = new System.Collections.ArrayList();
		}
		
		public DrillDownList(Query query, TallyFeature tallyFeature, bool recursive)
		{
			InitBlock();
			this.query = query;
			this.tallyFeature = tallyFeature;
			this.recursive = recursive;
			
			// The traversal has to run before the copy, since handlers stays empty until then;
			// tallyFeature and its Values must be non-null here.
			traverseDrillDownTree(this.tallyFeature.Values, 0);
			tallyValues = new TallyValueHandler[handlers.Count];
			for (int i = 0; i < handlers.Count; i++)
				tallyValues[i] = (TallyValueHandler) handlers[i];
		}
		
		/// <returns> the number of elements in this tallyFeature
		/// </returns>
		public virtual int size()
		{
			return tallyValues.Length;
		}
		
		/// <summary> Method to traverse the drilldown tree 
		/// </summary>
		protected internal virtual void  traverseDrillDownTree(TallyFeature.Value[] values, int recursionLevel)
		{
			/*
			* If no values then just exit.
			*/
			if (values.Length == 0)
				return ;
			for (int valueIndex = 0; valueIndex < values.Length; ++valueIndex)
			{
				TallyFeature.Value tallyValue = values[valueIndex];
				int flags = tallyValue.getFlags(tallyFeature);
				TallyValueHandler handler = new TallyValueHandler(tallyValue.FeatureValue, tallyFeature.BaseType, FeatureMetaData.isSummarized(flags), recursionLevel, tallyValue.TallyCount, tallyFeature.Id, tallyFeature.IsLogClickThrough, tallyValue.ConstraintLabel);
				handler.IsRefineShowCounts = tallyFeature.IsRefineShowCounts;
				//Bug # 3149
				try
				{
					// If getConstraint throws ArgumentError, the error is logged and the handler
					// is still added, but InitConstraint is never called on it.
					Constraint cons = tallyValue.getConstraint(tallyFeature.Id);
					bool cnstrMatched = query.Constraints.matches(cons);
					
					handler.InitConstraint(cons, cnstrMatched);
				}
				catch (ArgumentError e)
				{
					logger.Error("Failed to initialize constraint", e);
				}
				handlers.Add(handler);
				// Children get recursionLevel + 1, so a child of a top-level value gets level 1
				// and a grandchild gets level 2.
				if (recursive)
					traverseDrillDownTree(tallyValue.Children, recursionLevel + 1);
			}
		}
	}
}
