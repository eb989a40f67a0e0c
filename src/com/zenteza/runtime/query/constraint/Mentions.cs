/*
 * Parses a ';'-separated state string into three index-aligned lists (terms, labels and
 * and-markers), so entry n of each list describes the same mention. The constructor does all the
 * parsing. State fields 3 to 6 give a ','-separated label list, a ','-separated search list, a
 * location list, and a space-separated token list whose numbers index the first two.
 * getRemoveIndex walks the same token list again to locate a term. Matching and ToString both work
 * on the raw state string rather than on the parsed lists.
 */
using System;
using System.Collections;
using com.zenteza.runtime.exception;

namespace com.zenteza.runtime.query.constraint
{
	/// <summary>
	/// Mentions constraint.
	/// 
	/// </summary>
	public class Mentions : Constraint
	{		
		public virtual string[] Terms
		{
			get
			{
				return (string[]) termsList.ToArray(typeof(string));
			}
		}
		/// <summary>
		/// Returns empty for index 0 and for any index past isAndedList. Otherwise it returns
		/// andStr when the token that started that entry had a leading '+', and orStr when not. The
		/// first entry never gets an operator, since nothing precedes it.
		/// </summary>
		public virtual string getOperatorByTermIndex(int termIndex, string andStr, string orStr)
		{
			if (termIndex == 0 || isAndedList.Count <= termIndex)
				return "";
			if (((System.Boolean) isAndedList[termIndex]) == true)
				return andStr;
			else
				return orStr;
		}
		/// <summary>
		/// Reads back the trimmed string given to the setter, or userList while none has been set;
		/// the setter casts its value to string before trimming.
		/// </summary>
		public override System.Object Value
		{
			get
			{
				return val != null ? val : userList;
			}
			
			set
			{
				val = ((System.String) value).Trim();
			}
		}
		/// <summary>
		/// Two Mentions match only if the base check passes and their escaped state strings are
		/// equal; the parsed lists are not compared.
		/// </summary>
		public override bool matches(Constraint c)
		{
			if (!base.matches(c))
				return false;
			return this.ToString().Equals(c.ToString());
		}
		
		public override System.String ToString()
		{
			return Tools.escape(state, ".");
		}
		
		public override System.String getConstraintSubType()
		{
			return "";
		}
		
		public static Constraint newInstance(System.String state)
		{
			return new Mentions(state);
		}
		
		public string[] Labels
		{
			get
			{
				return (string[]) labelList.ToArray(typeof(string));
			}
		}
		new protected internal const string TYPE = "i";
        protected internal const string SEP = ";";
		protected internal System.Collections.ArrayList labelList = new System.Collections.ArrayList();
		protected internal System.Collections.ArrayList termsList = new System.Collections.ArrayList();
		protected internal System.Collections.ArrayList isAndedList = new System.Collections.ArrayList();
		protected internal string state;
		protected internal string userList;
		protected internal string srchList;
		protected internal string locnList;
		protected internal string termList;
		protected internal string val;
		
		/// <summary>
		/// A null or empty state leaves all three lists empty. Otherwise the split state must have
		/// at least seven fields, since fields 3 to 6 are read directly.
		/// </summary>
		protected internal Mentions(System.String state):base(TYPE, "", 0)
		{

			this.state = state;
			if (state != null && state.Length > 0)
			{
                System.String[] fields = Tools.split(state, SEP);
				userList = fields[3];
				srchList = fields[4];
				locnList = fields[5];
				termList = fields[6];
				System.String[] slist = Tools.split(srchList, ",");
				System.String[] tlist = Tools.split(termList, " ");
				System.String[] ulist = Tools.split(userList, ",");
				bool lastTermIsAnded = false;
				int i = 0;
				// Each token is one number with optional markers: '_' just before the digits opens
				// a group, '_' at the end closes it, and a leading '+' marks the entry as anded.
				// Tokens inside an open group are folded into the previous label instead of
				// starting a new entry. Example with labels a,b,c and tokens "_0 1 2_": _0 adds
				// term 0 labelled a and opens a group, 1 makes the label "a b", 2_ makes it "a b
				// c" and then quotes it, leaving one entry.
				for (int j = 0; j < tlist.Length; j++)
				{
					System.String term = tlist[j];
					System.Char[] tchars = term.ToCharArray();

					int p0 = - 1;
					int p1 = tchars.Length;
					// Finds the first run of digits: p0 marks its start, and p1 is pulled in to
					// the first non-digit after it, which also ends the loop. "+_12_" gives p0=2,
					// p1=4, x=12. A token with no digit leaves p0 at -1, and Substring then
					// throws.
					for (int k = 0; k < p1; k++)
						if (System.Char.IsDigit(tchars[k]))
						{
							if (p0 == - 1)
								p0 = k;
						}
						else if (p0 != - 1)
							p1 = k;
					int x = System.Convert.ToInt32(term.Substring(p0, p1 - p0));
					// A jump of more than one from the previous number ends any open group, so
					// non-consecutive indexes start a new entry.
					if ((x - i) > 1)
						lastTermIsAnded = false; 
					bool anded = p0 > 0 && tchars[p0 - 1] == '_';
					bool last = tchars.Length > 1 && tchars[tchars.Length - 1] == '_';
					bool isAnded = term.Length > 0 && term[0] == '+';

					if (((termsList.Count == 0 || anded == true) || lastTermIsAnded == false))
					{
						termsList.Add(slist[x]);
						labelList.Add(ulist[x]);
						isAndedList.Add(isAnded);
						// Blanking the consumed label means a later merge of the same index
						// appends nothing.
						ulist[x] = "";
					}
					else
					{
						if (!ulist[x].Equals(""))
						{
							labelList[labelList.Count - 1] = labelList[labelList.Count - 1] + " " + ulist[x];
						}
					}
					if (anded == true || isAnded == true)
						lastTermIsAnded = true;
					if (last == true)
					{
						lastTermIsAnded = false;
						// The closing token wraps the whole merged label in double quotes.
						labelList[labelList.Count - 1] = "\"" + labelList[labelList.Count - 1] + "\"";
					}
					i = x;
				}
			}

		}

		/// <summary>
		/// Replays the token walk and returns the position term would have in a list of the
		/// ungrouped entries, comparing by string value. Tokens inside a '_' group after its opener
		/// are skipped. 0 is returned both for the first entry and when term is absent.
		/// </summary>
		protected internal int getRemoveIndex(System.String term)
		{
			System.String[] slist = Tools.split(srchList, ",");
			System.String[] tlist = Tools.split(termList, " ");
			ArrayList allTerms = new ArrayList();
			bool decision = false;
			for (int j = 0; j < tlist.Length; j++)
			{
				System.String token = tlist[j];
				System.Char[] tchars = token.ToCharArray();
				
				int p0 = - 1;
				int p1 = tchars.Length;
				for (int k = 0; k < p1; k++)
					if (System.Char.IsDigit(tchars[k]))
					{
						if (p0 == - 1)
							p0 = k;
					}
					else if (p0 != - 1)
						p1 = k;
				int x = System.Convert.ToInt32(token.Substring(p0, p1 - p0));
				if (decision == false)
				{
					int index = allTerms.Add(slist[x]);
					if (slist[x] == term)
						return index;
				}
				if (p0 > 0 && tchars[p0 - 1] == '_')
					decision = true;
				if (tchars.Length > 1 && tchars[tchars.Length - 1] == '_')
					decision = false;
			}
			return 0;
		}
		protected internal Mentions():this("")
		{
		}
	}
}
