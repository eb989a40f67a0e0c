using System;
using System.Collections;
using Query = com.zenteza.runtime.query.Query;
using Constraint = com.zenteza.runtime.query.constraint.Constraint;
using Conjunction = com.zenteza.runtime.query.constraint.Conjunction;
using Disjunction = com.zenteza.runtime.query.constraint.Disjunction;
using Feature = com.zenteza.runtime.query.result.Feature;
using FeatureMetaData = com.zenteza.runtime.query.result.FeatureMetaData;
using ResultSet = com.zenteza.runtime.query.result.ResultSet;
using TallyFeature = com.zenteza.runtime.query.result.TallyFeature;
using DrillDown = com.zenteza.runtime.query.result.DrillDown;
using DrillSideways = com.zenteza.runtime.query.result.DrillSideways;
using ArgumentError = com.zenteza.runtime.exception.ArgumentError;
using Mentions = com.zenteza.runtime.query.constraint.Mentions;

using log4net;


namespace com.zenteza.onestep.beans
{
	
	/// <summary> This holds one Breadcrumb trail that is equivalent to a conjunction of constraints.  If 
	/// a collection of breadcrumb trails is needed, then use Breadcrumbs and its ArrayList of Breadcrumb
	/// objects. 
	/// </summary>
	public class Breadcrumb
	{
		private System.Collections.ArrayList items;
		
		/// <summary>
		/// Each read builds a new array, so changing the array leaves the internal list as it is.
		/// </summary>
		virtual public Breadcrumb.Item[] Items
		{
			get
			{
				return (Item[])WebLibSupportClass.ArrayListSupport.ToArray(items, new Item[items.Count]);
			}
			
		}
		/// <summary> Breadcrumb represents a trail that is formed by a conjunction of constraints.  Each 
		/// Breadcrumb item is one of the constraints.  The tally feature value that corresponds to 
		/// these constraints and their matching tally values are also added with the following 
		/// exception.  When an item corresponds to an "Other" tallyValue then the constraint itself 
		/// is used to determine what constraint values are available for drill down and refinement.
		/// 
		/// </summary>
		/// <param name="query">the query parse tree with a constraints conjuncts
		/// </param>
		/// <param name="results">The current result set
		/// </param>
		public Breadcrumb(Query query, ResultSet results)
		{
			
			// Created before the early returns, so Items gives an empty array when query, results
			// or constraints are missing.
			items = new System.Collections.ArrayList();
			
			// Exit immediately if one of the parameters is null.
			if (query == null || results == null)
				return;
			
			// Each element is cast to Disjunction below, and every term of every disjunction
			// yields at most one item.
			Conjunction disjuncts = query.Constraints;
			
			// Exit if there are no constraints.
			if (disjuncts == null)
				return;
			
			DrillSideways drillSideways = results.DrillSidewaysPlus;
			
			// A missing drill-sideways result becomes an empty array, so the lookups below simply
			// find nothing.
			TallyFeature[] drillSidewaysFeatures = (drillSideways != null)?drillSideways.TallyFeatures:new TallyFeature[0];
			// Looked up once; constraints on this feature are skipped inside the loops.
			TallyFeature tabFeature = getTabFeature(results.DrillDownPlus);
			
			for (int disjunctIndex = 0; disjunctIndex < disjuncts.Count; disjunctIndex++)
			{
				Disjunction terms = (Disjunction) disjuncts[disjunctIndex];
				for (int constraintIndex = 0; constraintIndex < terms.Count; constraintIndex++)
				{
					Constraint constraint = (Constraint) terms[constraintIndex];
					
					// Hidden constraints produce no item.
					if (constraint.IsHidden)
					{
						continue;
					}
					
					// the Breadcrumb should not show anything for the tab feature (OPS-622)
					if (tabFeature != null && constraint.Id.Equals(tabFeature.Id))
					{
						continue;
					}
					
					// Matching is by constraint; the id lookups below only supply the label when
					// no feature matches.
					TallyFeature matchingFeature = getMatchingTallyFeature(constraint, drillSidewaysFeatures);
					
					// If the matching feature is null, then get the corresponding 
					// drilldown feature.
					string label = "";
					
					// Do not attempt to set the label unless the constraint is NOT 
					// of type Mentions.  Since this would always return null.
					if (!(constraint is Mentions))
					{
						// Label order: the matching feature's label, else a drill-sideways feature
						// with the same id, else a drill-down one, else the constraint id. A
						// Mentions constraint keeps the empty label.
						label = constraint.Id;
						if (matchingFeature != null)
							label = matchingFeature.Label;
						else
						{
							TallyFeature baseDrillDownFeature = getFeatureByID(constraint.Id, drillSidewaysFeatures);
							if (baseDrillDownFeature == null)
							{
								DrillDown drilldown = results.DrillDownPlus;
								TallyFeature[] drillDownTallyFeatures = (drilldown != null)?drilldown.TallyFeatures:new TallyFeature[0];
								baseDrillDownFeature = getFeatureByID(constraint.Id, drillDownTallyFeatures);
							}
							if (baseDrillDownFeature != null)
								label = baseDrillDownFeature.Label;
						}
					}
					
					// The remove-individual-terms flag is passed for every item, but Item keeps it
					// only for Mentions constraints.
					Item item = new Item(label, constraint, matchingFeature, results.IsRemoveIndividualTerms);
					items.Add(item);
				}
			}
		}
		
		/// <returns>Returns the tab feature contained in the drilldown, if none exist returns null
		/// </returns>
		internal static TallyFeature getTabFeature(DrillDown drillDown)
		{
			// The first tab feature in array order wins; a null drill-down or feature array gives
			// null.
			TallyFeature tabFeature = null;
			if (drillDown != null)
			{
				TallyFeature[] tallyFeatures = drillDown.TallyFeatures;
				if (tallyFeatures != null)
				{
					for (int i = 0; i < tallyFeatures.Length; i++)
					{
						if (tallyFeatures[i].IsTabFeature)
						{
							tabFeature = tallyFeatures[i];
							break;
						}
					}
				}
			}
			return tabFeature;
		}	
		
		/// <summary> Get TallyFeature object that has the corresponding featureId, given an array
		/// of TallyFeatures
		/// </summary>
		/// <param name="featureId">the id of the feature
		/// </param>
		/// <param name="tallyFeatures">array of TallyFeature objects
		/// </param>
		/// <returns> TallyFeature object if one is present that corresponds to the featureId otherwise null 
		/// </returns>
		internal static TallyFeature getFeatureByID(System.String featureId, TallyFeature[] tallyFeatures)
		{
			// Assume not found.
			TallyFeature matchingFeature = null;
			
			// Search through all the TallyFeatures to find one that has the
			// given featureId.
			for (int featureIndex = 0; featureIndex < tallyFeatures.Length; featureIndex++)
			{
				TallyFeature feature = tallyFeatures[featureIndex];
				// tallyFeatures must not be null and every feature needs a non-null Id. The first
				// match in array order wins.
				if (feature.Id.Equals(featureId))
				{
					matchingFeature = feature;
					break;
				}
			}
			return matchingFeature;
		}
		
		/// <summary> Get a TallyFeature object that has a ConstrainedValue whose constraint matches the the
		/// given constraint, if none exists,  return null.
		/// </summary>
		/// <param name="constraint">the constraint object
		/// </param>
		/// <param name="tallyFeatures">Array of TallyFeature objects
		/// </param>
		/// <returns> TallyFeature object if present otherwise, null
		/// </returns>
		internal static TallyFeature getMatchingTallyFeature(Constraint constraint, TallyFeature[] tallyFeatures)
		{
			try
			{
				// An ArgumentError from any feature ends the whole search with null, even when a
				// later feature would match.
				for (int featureIndex = 0; featureIndex < tallyFeatures.Length; featureIndex++)
				{
					TallyFeature feature = tallyFeatures[featureIndex];
					TallyFeature.Value constrainedValue = feature.ConstrainedValue;
					// Only a feature with a constrained value can match.
					if (constrainedValue != null)
					{
						Constraint testConstraint = constrainedValue.getConstraint(feature.Id);
						if (testConstraint.matches(constraint))
							return feature;
					}
				}
			}
			catch (ArgumentError)
			{
			}
			
			return null;
		}
		
		/// <summary>
		/// One breadcrumb entry. The handler for the constraint itself comes first, then the other
		/// values of its feature.
		/// </summary>
		public class Item
		{
			virtual public System.String Label
			{
				get
				{
					return label;
				}
				
			}
			virtual public System.String Id
			{
				get
				{
					return id;
				}
				
			}
			virtual public TallyValueHandler[] Values
			{
				get
				{
					return valueHandlers;
				}
				
			}
			virtual public int Size
			{
				get
				{
					return valueHandlers.Length;
				}
				
			}
			virtual public bool RemoveIndividualTerms
			{
				get
				{
					return isRemoveIndividualTerms;
				}
				
			}
			virtual public bool IsRemoveIndividualTerms
			{
				get
				{
					return RemoveIndividualTerms;
				}
				
			}
			virtual public bool Required
			{
				get
				{
					return isRequired;
				}
				
			}
			virtual public bool IsRequired
			{
				get
				{
					return Required;
				}
				
			}
			private System.String label = "";
			private System.String id = "";
			private TallyValueHandler[] valueHandlers;
			private bool isRemoveIndividualTerms = false;
			private bool isRequired = false;
			/// <summary>
			/// Log output goes under the Query logger name.
			/// </summary>
			private readonly ILog logger = LogManager.GetLogger(typeof(Query));
			
			private void  InitBlock()
			{
				{
					// Keeps Values and Size usable before the constructor assigns the handlers.
					valueHandlers = new TallyValueHandler[0];
				}
			}
			public Item(System.String label, Constraint constraint, TallyFeature tallyFeature, bool isRemoveIndividualTerms)
			{
				InitBlock();
				
				ArrayList tallyValues = new ArrayList();
				
				this.label = label;
				id = constraint.Id;
				
				// Only a Mentions constraint can be in remove-individual-terms mode, which is what
				// makes the cast below valid.
				this.isRemoveIndividualTerms = (constraint is Mentions) ? isRemoveIndividualTerms : false;
				this.isRequired = constraint.IsRequired;
				
				// if there is no tall feature is supplied
				// check if remove individual terms mode is active, if so
				// then create separate tallyvalues for each term in Mentions (OPS-591)
				
				if (tallyFeature == null)
				{
					if (this.isRemoveIndividualTerms)
					{
						Mentions subConstraint = (Mentions) constraint;
						System.String[] terms = subConstraint.Terms;
						// One handler per term, so each term can be removed on its own; no terms
						// means no handlers.
						foreach (System.String term in terms)
						{
							TallyValueHandler individualTallyValue = new TallyValueHandler(term);
							individualTallyValue.InitConstraint(constraint, true);
							tallyValues.Add(individualTallyValue);
						}
					}
					else
					{
						System.Object featureValue = constraint.Value;
						TallyValueHandler tallyValue = new TallyValueHandler(featureValue);
						tallyValue.InitConstraint(constraint, true);
						tallyValues.Add(tallyValue);
					}
				}
				else
				{
					TallyFeature.Value constrainedValue = tallyFeature.ConstrainedValue;
					
					// Breadcrumb passes only features from getMatchingTallyFeature, and those
					// always have a constrained value.
					int flags = constrainedValue.getFlags(tallyFeature);
					
					System.Object featureValue = constrainedValue.FeatureValue;
					TallyValueHandler handler = new TallyValueHandler(featureValue, tallyFeature.BaseType, FeatureMetaData.isSummarized(flags), 0, constrainedValue.TallyCount, tallyFeature.Id, tallyFeature.IsLogClickThrough, constrainedValue.ConstraintLabel);
					handler.IsRefineShowCounts = tallyFeature.IsRefineShowCounts;
					// Only this handler is marked as matching; the values added below are passed
					// false.
					handler.InitConstraint(constraint, true);
					tallyValues.Add(handler);
					
					Object[] constrainedComps = constrainedValue.Components;
					TallyFeature.Value[] featureValues = tallyFeature.Values;
					for (int valueIndex = 0; valueIndex < featureValues.Length; valueIndex++)
					{
						// Date-time features list every value at every depth. Other features list
						// the values at the constrained value's depth under the same parent path,
						// and the constrained value itself is among them.
						if (tallyFeature.BaseType == FeatureMetaData.BaseTypes.DATE_TIME)
							PopulateOtherDateTimeValues(featureValues[valueIndex], tallyFeature, tallyValues);
						else
							PopulateOtherValues(featureValues[valueIndex], constrainedComps, tallyFeature, tallyValues);
					}
				}
				
				valueHandlers = (TallyValueHandler[]) WebLibSupportClass.ArrayListSupport.ToArray(tallyValues, new TallyValueHandler[tallyValues.Count]);
			}
			
			// 
			//21-07-2006 Below method is to all get other values except which has constraint
			//
			protected internal virtual void  PopulateOtherValues(TallyFeature.Value tallyValue, System.Object[] constrainedComps, TallyFeature tallyFeature, System.Collections.ArrayList values)
			{
				System.Object[] comps = tallyValue.Components;
				// Example: constrained components ["A","B"]. Value ["A"] is a prefix, so its
				// children ["A","B"] and ["A","C"] are added; ["D"] is skipped. A value at least
				// as deep as the constrained one is added without visiting its children.
				if (comps.Length < constrainedComps.Length)
				{
					if (isSubset(comps, constrainedComps))
					{
						TallyFeature.Value[] featureValues = tallyValue.Children;
						for (int valueIndex = 0; valueIndex < featureValues.Length; valueIndex++)
						{
							PopulateOtherValues(featureValues[valueIndex], constrainedComps, tallyFeature, values);
						}
					}
				}
				else
				{
					addBreadcrumbValue(tallyValue, tallyFeature, values);
				}
			}
			protected internal virtual void  PopulateOtherDateTimeValues(TallyFeature.Value tallyValue, TallyFeature tallyFeature, System.Collections.ArrayList values)
			{
				// Parent before children, so the list is in depth-first pre-order.
				addBreadcrumbValue(tallyValue, tallyFeature, values);
				// Call method recursively for children tallyValues
				TallyFeature.Value[] children = tallyValue.Children;
				for (int i = 0; i < children.Length; i++)
				{
					PopulateOtherDateTimeValues(children[i], tallyFeature, values);
				}
			}
			
			// 
			//21-07-2006 This is an internal method to add the tallyValues to the breadcrumbs values
			//
			private void  addBreadcrumbValue(TallyFeature.Value tallyValue, TallyFeature tallyFeature, System.Collections.ArrayList values)
			{
				try
				{
					// A value whose constraint cannot be built is logged and left out; the
					// remaining values are still added.
					Constraint testConstraint1 = tallyValue.getConstraint(tallyFeature.Id);
					int tallyValueFlags = tallyValue.getFlags(tallyFeature);
					System.Object tallyValueFeatureValue = tallyValue.FeatureValue;
					TallyValueHandler handler = new TallyValueHandler(tallyValueFeatureValue, tallyFeature.BaseType, FeatureMetaData.isSummarized(tallyValueFlags), 0, tallyValue.TallyCount, tallyFeature.Id, tallyFeature.IsLogClickThrough, tallyValue.ConstraintLabel);
					handler.IsRefineShowCounts = tallyFeature.IsRefineShowCounts;
					handler.InitConstraint(testConstraint1, false);
					values.Add(handler);
				}
				catch (ArgumentError e1)
				{
					logger.Error("Failed to add breadcrumb value", e1);
				}
			}
			
			protected internal virtual bool isSubset(System.Object[] a, System.Object[] b)
			{
				// Prefix test: every element of a must equal the element at the same index in b.
				// Callers pass the shorter array as a. An empty a gives true.
				for (int i = 0; i < a.Length; i++)
				{
					if (!a[i].Equals(b[i]))
						return false;
				}
				return true;
			}
		}
	}
}
