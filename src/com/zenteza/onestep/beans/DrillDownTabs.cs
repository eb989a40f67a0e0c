using System;
using com.zenteza.runtime.query.constraint;
using com.zenteza.runtime.query.result;
using ResultSet = com.zenteza.runtime.query.result.ResultSet;
using Query = com.zenteza.runtime.query.Query;
using ArgumentError = com.zenteza.runtime.exception.ArgumentError;

using log4net;


namespace com.zenteza.onestep.beans
{
	
	/// <summary> Class to represent the constraint list 
	/// 
	/// </summary>
	public class DrillDownTabs
	{
		virtual public TallyValueHandler[] Tabs
		{
			get
			{
				// Reorders tabValues on every read, and the new order is kept for ActiveTabValue
				// and later reads. Labels in tabsOrderLabels come first in that order; the
				// remaining tabs follow in their old order. Example: order "b;a" with tabs [a,b,c]
				// gives [b,a,c].
				if (tabsOrderLabels.Length > 0)
				{
					System.Collections.ArrayList newList = new System.Collections.ArrayList();
					WebLibSupportClass.EnsureListCapacity(newList, tabValues.Count);
					
					WebLibSupportClass.Tokenizer tok = new WebLibSupportClass.Tokenizer(tabsOrderLabels, ";");
					while (tok.HasMoreTokens())
					{
						System.String tabLabel = tok.NextToken();
						for (int i = 0; i < tabValues.Count; i++)
						{
							TallyValueHandler tabValue = (TallyValueHandler) tabValues[i];
							Constraint c = tabValue.Constraint;
							System.String s = c.ToString();
							// Substring match on the constraint text, so a short label can match a
							// longer value. The first remaining tab that matches is taken and
							// removed, so no tab is taken twice. A label with no match is ignored.
							if (s.IndexOf(tabLabel, 0) > - 1)
							{
								newList.Add(tabValue);
								tabValues.RemoveAt(i);
								break;
							}
						}
					}
					newList.AddRange(tabValues);
					tabValues = newList;
				}

				TallyValueHandler[] tabArray = new TallyValueHandler[tabValues.Count];
				for (int i = 0; i < tabValues.Count; i++)
					tabArray[i] = (TallyValueHandler) tabValues[i];
				
				return tabArray;
			}
			
		}
		virtual public bool IsAllTabOn
		{
			get
			{
				return allTabOn;
			}
			
		}
		virtual public int AllTabTallyCount
		{
			get
			{
				return allTabTallyCount;
			}
			
		}
		virtual public System.String TabsFeatureId
		{
			get
			{
				return tabsFeatureId;
			}
			
		}
		virtual public System.String TabsOrder
		{
			set
			{
				tabsOrderLabels = value;
			}
			
		}
		virtual public TallyValueHandler ActiveTabValue
		{
			get
			{
				TallyValueHandler activeTab = null;
				// No tab is active while the all tab is on. Otherwise the first tab in the current
				// order that matches the query wins.
				if (allTabOn == false && (tabValues.Count > 0))
				{
					for (int tabIndex = 0; tabIndex < tabValues.Count; tabIndex++)
					{
						TallyValueHandler tab = (TallyValueHandler) tabValues[tabIndex];
						if (tab.MatchesConstraint)
						{
							activeTab = tab;
							break;
						}
					}
				}
				return activeTab;
			}
			
		}
		virtual public int TabsCount
		{
			get
			{
				return tabValues.Count;
			}
			
		}
		
		private bool allTabOn = true;
		private int allTabTallyCount = 0;
		
		private System.String tabsFeatureId = "";
		private System.String tabsOrderLabels = "";
		private System.Collections.ArrayList tabValues;
		private readonly ILog logger = LogManager.GetLogger(typeof(DrillDownTabs));
		
		private void  InitBlock()
		{
			{
				tabValues = new System.Collections.ArrayList();
			}
		}
		
		public DrillDownTabs(ResultSet resultsSet, Query query)
		{
			InitBlock();
			
			// UpdateAllTabProperties sums the tabs that ConfigureTabs adds, so it must run second.
			ConfigureTabs(resultsSet, query);
			// set default properties on all tab
			UpdateAllTabProperties();
			
			// bug 4469: default constraint (summaries) on tab feature. Now we only set the tab feature
			// in drilldown region and not in companion region; hence tally count computation is different
			
			int tabDiff = resultsSet.PageContext != null?resultsSet.PageContext.TotalItems - AllTabTallyCount:0;
			if (tabDiff > 0)
				allTabTallyCount += tabDiff;
		}
		
		protected internal virtual void  ConfigureTabs(ResultSet resultsSet, Query query)
		{
			TallyFeature tabFeature = LookupTabsTallyFeature(resultsSet.DrillDownPlus);
			if (tabFeature != null)
			{
				tabsFeatureId = tabFeature.Id;
				
				TallyFeature.Value[] features = tabFeature.Values;
				if (features != null)
				{
					for (int i = 0; i < features.Length; i++)
					{
						int flags = features[i].getFlags(tabFeature);
						
						TallyValueHandler tabValue = new TallyValueHandler(features[i].FeatureValue, tabFeature.BaseType, FeatureMetaData.isSummarized(flags), 0, features[i].TallyCount, tabFeature.Id, tabFeature.IsLogClickThrough);
						tabValue.IsRefineShowCounts = tabFeature.IsRefineShowCounts;
						try
						{
							// A tab is active when it or any descendant value matches the query's
							// constraints. Otherwise it gets its own constraint and is not
							// matching.
							Constraint testConstraint = getMatchingConstraint(features[i], query.Constraints);
							if (testConstraint != null)
								tabValue.InitConstraint(testConstraint, true);
							else
							{
								testConstraint = features[i].getConstraint(tabsFeatureId);
								tabValue.InitConstraint(testConstraint, false);
							}
						}
						catch (ArgumentError e)
						{
							// The tab is still added, but InitConstraint is not called for it.
							logger.Error("Failed to get constraint of " + features[i], e);
						}
						tabValues.Add(tabValue);
					}
				}
			}
		}
		
		/// <summary> Recursive method to get a tallyValue that matches the constraint that
		/// corresponds to the tab constraint if any.  If none exists, then null is returned. 
		/// This is used for lists with forced containment.  
		/// 
		/// </summary>
		/// <returns> Constraint object
		/// </returns>
		protected internal virtual Constraint getMatchingConstraint(TallyFeature.Value tallyValue, Conjunction conjunction)
		{
			Constraint testConstraint = null;
			// check if the actual queried constraint feature is present
			try
			{
				// The parent is tested before its children, and the first match found depth-first
				// is returned.
				testConstraint = tallyValue.getConstraint(tabsFeatureId);
				if (conjunction.matches(testConstraint))
					return testConstraint;
			}
			catch (ArgumentError e)
			{
				// The failure is only logged, so the children are still searched.
				logger.Error("Failed to get constraint of " + tallyValue, e);
			}
			// recursively check if the queried constraint feature is present
			TallyFeature.Value[] children = tallyValue.Children;
			if (children != null)
			{
				for (int array_index = 0; array_index < children.Length; array_index++)
				{
					testConstraint = getMatchingConstraint(children[array_index], conjunction);
					if (testConstraint != null)
						return testConstraint;
				}
			}
			return null;
		}
		
		/// <summary> Iterate through all the tabs and update allTabOn and allTabTallyCount. Note: this
		/// operation needs to be done only once, on initialization
		/// </summary>
		protected internal virtual void  UpdateAllTabProperties()
		{
			// Reset first, so repeated calls do not add the counts twice.
			allTabOn = true;
			allTabTallyCount = 0;
			for (int i = 0; i < tabValues.Count; i++)
			{
				TallyValueHandler tallyValue = (TallyValueHandler) tabValues[i];
				allTabTallyCount += tallyValue.TallyCount;
				if (tallyValue.MatchesConstraint == true)
				{
					allTabOn = false; // there is an active (i.e. true) tab
				}
			}
		}
		
		/// <summary> This is a helper method that goes through the drilldown tallyFeatures to find the tally feature
		/// that has the metadata tag. 
		/// 
		/// </summary>
		/// <returns> TallyFeature
		/// </returns>
		public static TallyFeature LookupTabsTallyFeature(DrillDown drillDown)
		{
			TallyFeature tabTallyFeature = null;
			if (drillDown != null)
			{
				TallyFeature[] tallyFeatures = drillDown.TallyFeatures;
				// When drillDown is present, its TallyFeatures must not be null.
				for (int i = 0; i < tallyFeatures.Length; i++)
				{
					if ((tallyFeatures[i]).IsTabFeature)
					{
						tabTallyFeature = tallyFeatures[i];
						break;
					}
				}
			}
			return tabTallyFeature;
		}
	}
}
