/*
 * Collects what a search page reports back to the user: the query history, the constraints that
 * were changed or relaxed, and the paging, sorting and view settings kept as plain fields.
 * setConstraints stores the changed and relaxed lists. The YouChanged and YouRelaxed getters turn
 * the visible constraints into Item objects, each with a ValueHandler and a label looked up in the
 * feature list given to the constructor.
 */
using System;
using System.Collections;
namespace com.zenteza.onestep.beans
{
	
	using Constraint = com.zenteza.runtime.query.constraint.Constraint;
	using TallyFeature = com.zenteza.runtime.query.result.TallyFeature;
	
	public class VoiceOver
	{
		virtual public string YouAsked
		{
			get
			{
				string last = "";
				// The newest query is the last history entry; with history [a, b, c] this returns
				// c.
				if (youAskedHistory.Count > 0)
					last = (string) youAskedHistory[youAskedHistory.Count - 1];
				return last;
			}
			
		}
		/// <summary>
		/// Returns every history entry except the newest: with [a, b, c] it returns [a, b], and an
		/// empty history gives an empty array.
		/// </summary>
		virtual public string[] YouAskedWithin
		{
			get
			{
				string[] within = new string[0];
				if (youAskedHistory.Count > 0)
				{
					within = new string[youAskedHistory.Count - 1];
					for (int i = 0; i < youAskedHistory.Count - 1; i++)
						within[i] = (string) youAskedHistory[i];
				}
				return within;
			}
			
		}
		virtual public Item[] YouChanged
		{
			get
			{
				// Hidden constraints are left out, and a new Item array is built on every read.
				System.Collections.ArrayList items = new System.Collections.ArrayList();
				for (int i = 0; i < youChanged.Count; i++)
				{
					Constraint c = (Constraint) youChanged[i];
					if (!c.IsHidden)
						items.Add(new Item(c, features));
				}
				Item[] rslt = new Item[items.Count];
				for (int i = 0; i < items.Count; i++)
					rslt[i] = (Item) items[i];
				return rslt;
			}
			
		}
		virtual public Item[] YouRelaxed
		{
			get
			{
				System.Collections.ArrayList items = new System.Collections.ArrayList();
				for (int i = 0; i < youRelaxed.Count; i++)
				{
					Constraint c = (Constraint) youRelaxed[i];
					// Also skips the constraint whose id equals the tabs feature id.
					if (!c.IsHidden && !c.Id.Equals(tabsFeatureId))
						items.Add(new Item(c, features));
				}
				Item[] rslt = new Item[items.Count];
				for (int i = 0; i < items.Count; i++)
					rslt[i] = (Item) items[i];
				return rslt;
			}
			
		}
		virtual public string[] YouAskedHistory
		{
			set
			{
				// Copies the entries into the existing list, so later changes to the caller's
				// array are not seen; a null array throws.
				youAskedHistory.Clear();
				for (int i = 0; i < value.Length; i++)
					youAskedHistory.Add(value[i]);
			}
			
		}
		virtual public string YouRemoved
		{
			get
			{
				return textRemoveTerm;
			}
			
			set
			{
				this.textRemoveTerm = value;
			}
			
		}
		virtual public string Page
		{
			get
			{
				return page;
			}
			
			set
			{
				this.page = value;
			}
			
		}
		virtual public string PerPage
		{
			get
			{
				return perPage;
			}
			
			set
			{
				this.perPage = value;
			}
			
		}
		virtual public string SortBy
		{
			get
			{
				return sortBy;
			}
			
			set
			{
				this.sortBy = value;
			}
			
		}
		virtual public int DirectSortBy
		{
			get
			{
				return directSortBy;
			}
			
			set
			{
				this.directSortBy = value;
			}
			
		}
		virtual public string ViewBy
		{
			get
			{
				return viewBy;
			}
			
			set
			{
				this.viewBy = value;
			}
			
		}
		// state of system
		private System.Collections.ArrayList youAskedHistory;
		private System.Collections.ArrayList youChanged;
		private System.Collections.ArrayList youRelaxed;
		/// <summary>
		/// TallyFeature objects whose ids map constraint ids to display labels.
		/// </summary>
		private System.Collections.ArrayList features;
		
		// other voiceover state
		private string tabsFeatureId = "";
		private string textRemoveTerm = null;
		private string perPage = null;
		private string page = null;
		private string viewBy = null;
		private string sortBy = null;
		private int directSortBy = 0;
		
		public class Item
		{
			virtual public ValueHandler ValueHandler
			{
				get
				{
					return handler;
				}
				
			}
			virtual public string Label
			{
				get
				{
					return label;
				}
				
			}
			virtual public string Id
			{
				get
				{
					return id;
				}
				
			}
			private string label;
			private string id;
			private ValueHandler handler;
			
			/// <summary>
			/// The label defaults to the constraint id and is replaced by the label of the first
			/// feature with the same id. The handler's type is inferred from the constraint value.
			/// </summary>
			public Item(Constraint constr, System.Collections.ArrayList features)
			{
				handler = new ValueHandler(constr.Value);
				handler.InitConstraint(constr, false);
				label = constr.Id;
				id = constr.Id;
				for (int i = 0; i < features.Count; i++)
				{
					TallyFeature feat = (TallyFeature) features[i];
					if (feat.Id.Equals(constr.Id))
					{
						label = feat.Label;
						break;
					}
				}
			}
		}
		
		public VoiceOver(System.Collections.ArrayList features, string tabsFeatureId)
		{
			// InitBlock must run first, because it also resets features and would otherwise
			// replace the list passed in.
			InitBlock();
			this.features = features;
			this.tabsFeatureId = tabsFeatureId;
		}
		
		private void  InitBlock()
		{
			youAskedHistory = new System.Collections.ArrayList();
			youChanged = new System.Collections.ArrayList();
			youRelaxed = new System.Collections.ArrayList();
			features = new System.Collections.ArrayList();
		}
		
		/// <summary>
		/// Keeps the caller's lists by reference, so later changes to them show up in YouChanged
		/// and YouRelaxed. Both lists must hold Constraint objects, and a null list makes those
		/// getters throw.
		/// </summary>
		public virtual void  setConstraints(System.Collections.ArrayList relaxedConstraints, System.Collections.ArrayList newConstraints)
		{
			youRelaxed = relaxedConstraints;
			youChanged = newConstraints;
		}
	}
}
