using System;
using System.Collections;
using System.Text;

using log4net;

using com.zenteza.runtime.exception;
using dc = com.zenteza.runtime.query.constraint;

namespace com.zenteza.runtime.query
{
   /// <summary>
   /// A Query defines a single state of the SSI. It consists of a list
   /// of constraints and a list of parameters that define the output of the SSI --
   /// the page being viewed by the user -- which results in a specific
   /// ResultSet.
   /// </summary>
   /// <remarks>
   /// The Query processing on the SSI server proceeds in several phases. The
   /// user-controlled parameters are listed in the table below. The first
   /// phase retrieves all Contents matching the Constraints. At this point,
   /// the parameters related to Auto-Summarize and Filter by Tag are processed.
   /// In addition Constraints may be added or deleted, causing another
   /// intermediate search result to be created, before the final search. The
   /// next stage is to Group and Sort the Search Results, including the
   /// addition of any user-defined changes. Finally the Results are shown,
   /// using any user-specified pagination and truncation.
   /// </remarks>
   public class Query
   {
      private readonly ILog logger = LogManager.GetLogger(typeof(Query));

      /// <summary>
      /// Separates sub-fields inside one parameter value, such as "feature//count". Tools.join
      /// doubles it inside elements, and Tools.split undoes the doubling.
      /// </summary>
      protected internal const string SEP = "//";

      protected internal const string CLIENT_IP = "clientIp";
      protected internal const string COOKIE = "cookie";
      protected internal const string REFERER_URL = "refererUrl";
      protected internal const string USER_AGENT = "userAgent";

      /// <summary>
      /// ToString appends mcmode=test unless the state already carries an mcmode parameter.
      /// </summary>
      protected internal const string MCMODE_KEY   = "mcmode";
      protected internal const string MCMODE_VALUE = "test";

      protected internal Connector connector;
      protected internal string initialState;
      /// <summary>
      /// Raw state key/value pairs. Keys routed by store into fields or constraints are not kept
      /// here.
      /// </summary>
      protected internal Hashtable parameters;
      /// <summary>
      /// The latest change per command, sent as dv. It is keyed by command, so a second change to
      /// the same command replaces the first.
      /// </summary>
      protected internal Hashtable changes;
      protected internal dc.Conjunction conjunction;
      protected internal string clientIp;
      protected internal string cookie;
      protected internal string refererUrl;
      protected internal string userAgent;
      protected internal int logNrow;
      protected internal string logFeatureId;
      protected internal string logHref;

      // -----------------------------------------------------------------------

      /// <summary>
      /// Create a Query using Connector and state
      /// </summary>
      /// <param name="state">a query string</param>
      public Query(Connector connector, string state)
      {
         // Init must run first, because the State setter clears parameters and store writes into
         // Constraints. changes is created only after State is parsed, and nothing on that path
         // touches it.
         Init();
         this.connector = connector;
         State = state;
         changes      = new Hashtable();
         // Kept as given and sent back as dq by ToString.
         initialState = state;
      }

      /// <summary>
      /// Create a Query from an array of key/value pairs.
      /// </summary>
      /// <param name="pairs">a list of key/value pairs</param>
      public Query(com.zenteza.www._2003._11.oneStep.encodedTypes.KeyValPair[] pairs)
      {
         // This constructor leaves initialState null, so ToString emits no dq. An ArgumentError
         // from store is rewrapped with the offending key and value.
         Init();
         if (pairs != null)
         {
            for (int i = 0; i < pairs.Length; i++)
            {
               com.zenteza.www._2003._11.oneStep.encodedTypes.KeyValPair pair = pairs[i];
               try
               {
                  store(pair.key, pair.value);
               }
               catch (com.zenteza.runtime.exception.ArgumentError e)
               {
                  throw new com.zenteza.runtime.exception.WebServiceError(
                     "Bad query state pair: key=" + pair.key + ", val=" + pair.value, e);
               }
            }
         }
         changes = new Hashtable();
         resolveMentionsValues();
      }

      protected internal virtual void Init()
      {
         parameters = new Hashtable();
         conjunction = new dc.Conjunction(); // by default, there are no constraints.
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Mentions constraints may have their value defined in a separate
      /// query parameter. These look like (say in query state) ...&amp;k1.1=phrase,also&amp;...
      /// <p/>
      /// This method will look for any such query parameters, and update the
      /// corresponding constraint with the value defined in the query state.
      /// </summary>
      protected internal virtual void resolveMentionsValues()
      {
         // Only keys shaped k<disjunction>.<constraint> are used; "k1.2" sets constraint 2 of
         // disjunction 1. The keys also stay in parameters and are still serialized.
         foreach (DictionaryEntry entry in parameters)
         {
            string key = entry.Key.ToString();
            if (key[0] == 'k')
            {
               string[] indices = Tools.split(key.Substring(1), ".");
               if (indices.Length == 2)
               {
                  // A non-numeric index, a constraint that is not a Mentions, or an index out of
                  // range is logged and skipped rather than thrown, so one bad key does not stop
                  // the others.
                  try
                  {
                     int disjunction_index = int.Parse(indices[0]);
                     int constraint_index  = int.Parse(indices[1]);
            
                     dc.Conjunction constraints = 
                        Constraints; // server constraints
                     dc.Disjunction disjunction = 
                        (dc.Disjunction)constraints[disjunction_index];
                     dc.Mentions mentions = 
                        (dc.Mentions)disjunction[constraint_index];
                     mentions.Value = entry.Value.ToString();
                  }
                  catch (FormatException ex)
                  {
                     logger.Warn("Failed to resolve mentions values for " + key, ex);
                  }
                  catch (InvalidCastException ex)
                  {
                     logger.Warn("Failed to resolve mentions values for " + key, ex);
                  }
                  catch (ArgumentOutOfRangeException ex)
                  {
                     logger.Warn("Failed to resolve mentions values", ex);
                  }
               }
            }
         }
      }

      // -----------------------------------------------------------------------
      // Text parameters
      // -----------------------------------------------------------------------

      /// <seealso cref="Text"/>
      public virtual string Text
      {
         get
         {
            object command = parameters["command"];
            if (command != null && command.Equals("text"))
            {
               return (string)(parameters["attr1"]);
            }
            else
               return null;
         }
         set
         {
            // command, attr1 and attr2 are shared by Text, ExpandDrillDownFeature and removeValue,
            // so setting one replaces the others, and each getter returns null when command
            // belongs to another.
            parameters["command"] = "text";   // for Text, we always use "command=text&attr1=searchterm"
            parameters["attr1"] = value;
            parameters["attr2"] = "";
            LogChange("text", value, "");
         }
      }

      /// <seealso cref="Text"/>
      public virtual string[] TextHistory
      {
         get
         {
            // Stored as v0, v1, ... up to the first missing index.
            return getParamArray("v");
         }
         set
         {
            setParamArray("v", value);
         }
      }

      // -----------------------------------------------------------------------

      /// <seealso cref="setTextRemoveTerm"/>
      public virtual string ExpandDrillDownFeature
      {
         get
         {
            object command = parameters["command"];
            if (command != null && command.Equals("expandDrillDown"))
            {
               return (string)(parameters["attr1"]);
            }
            else
               return null;
         }
         set
         {
            parameters["command"] = "expandDrillDown";
            parameters["attr1"] = value;
            parameters["attr2"] = "0";
            LogChange("expandDrillDown", value, "0");
         }
      }

      /// <summary>
      /// Removes a term from a Mentions constraint.
      /// <p/>
      /// Each query may contain a constraint where 'mentions' a word, or words. In addition to this
      /// a query (typically a query instigated from the expandDrillDownFeature (like a facet)) may also ask the server to
      /// explicitly remove a term from a mentions constraint.
      /// </summary>
      /// <exception cref="ArgumentError">if the constraint has not been declared or if the constraint does not contain the term already</exception>
      public virtual void setTextRemoveTerm(dc.Mentions mentions, string term)
      {
         // Both lookups throw before anything is written, so a failed call leaves the state
         // unchanged.
         int disjunction_index = getDisjunctionIndex(mentions);
         if (disjunction_index == -1)
            throw new ArgumentError("Mentions constraint for " + mentions.Value + " does not exist");

         int term_index_to_remove = mentions.getRemoveIndex(term);
         if (term_index_to_remove == -1)
            throw new ArgumentError("Mentions constraint for " + mentions.Value + " does not contain term \"" + term + "\"");

         string strDisjunction_index    = Convert.ToString(disjunction_index);
         string strTerm_index_to_remove = Convert.ToString(term_index_to_remove);

         // The indices are stored as decimal strings.
         parameters["command"] = "removeValue"; // for setTextRemoveTerm, we always use "command=removeValue&attr1=index1&attr2=index2"
         parameters["attr1"] = strDisjunction_index;
         parameters["attr2"] = strTerm_index_to_remove;
         LogChange("removeValue", strDisjunction_index, strTerm_index_to_remove);
      }

      /// <summary>
      /// Returns a term that has been removed from a Mentions constraint
      /// </summary>
      public virtual string getTextRemoveTerm(dc.Mentions mentions)
      {
         object command = parameters["command"];

         if (command != null && command.Equals("removeValue"))
         {
            int disjunction_hint = getDisjunctionIndex(mentions);
            if (disjunction_hint == -1)
               throw new ArgumentError("Mentions constraint for " + mentions.Value + " does not exist");

            // attr1 must equal the current index of this constraint, so reordering Constraints
            // after the removal was recorded makes this throw.
            if (disjunction_hint != Convert.ToInt32((string)parameters["attr1"]))
               throw new ArgumentError("Mentions constraint for " + mentions.Value + " does not match");

            string[] mentionsTerms = mentions.Terms;

            int toRemove = Convert.ToInt32((string)(parameters["attr2"]));

            // attr2 is range-checked against the current terms, because the state may come from an
            // external query string.
            if (toRemove < 0 || toRemove >= mentionsTerms.Length)
            {
               throw new ArgumentError(
                  "Mentions constraint for " + mentions.Value +
                     " does not contain term indexed by " + toRemove);
            }

            return mentionsTerms[toRemove];
         }
         else
            return null;
      }


      // -----------------------------------------------------------------------

      protected internal virtual int getDisjunctionIndex(dc.Constraint c)
      {
         // Returns the first matching index. Every element of Constraints must be a Disjunction,
         // or the cast throws.
         dc.Conjunction constraints = Constraints;
         for (int i = 0, n = constraints.Count; i < n; i++)
         {
            if (((dc.Disjunction)constraints[i]).matches(c))
               return i;
         }
         return -1;
      }

      // -----------------------------------------------------------------------

      protected internal virtual int getArrayIndex(object[] array, object o)
      {
         for (int i = 0, n = array.Length; i < n; i++)
         {
            // Elements must not be null, or Equals throws.
            if (array[i].Equals(o))
               return i;
         }
         return -1;
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Get a boolean 'withinCustomerScope' state parameter
      /// </summary>
      public virtual bool EnableSearchWithin
      {
         get
         {
            object o = parameters["w"];
            return o != null ? Tools.isTrue(o.ToString()) : false;
         }
         set
         {
            // Stored as "on"/"off". "off" reads back false through Tools.isTrue. ToString drops it
            // when there is no text.
            string val = value ? "on" : "off";
            parameters["w"] = val;
            LogChange("w", val);
         }
      }

      // -----------------------------------------------------------------------

      /// <deprecated>v7.4   use <code>SearchByFeatures</code> instead</deprecated>
      public virtual string[] SearchFeatures
      {
         get
         {
            return SearchByFeatures;
         }
         set
         {
            SearchByFeatures = value;
         }
      }

      /// <summary>
      /// Set the global "search by these features only" list.
      /// </summary>
      /// <seealso cref="Text"/>
      public virtual string[] SearchByFeatures
      {
         get
         {
            object o = parameters["sf"];
            return o != null ? Tools.split(o.ToString(), Query.SEP) : new string[0];
         }
         set
         {
            // Null or empty removes the parameter and logs no change. {"a", "b"} is stored as
            // "a//b".
            if (value == null || value.Length == 0)
               parameters.Remove("sf");
            else
            {
               string val = Tools.join(value, Query.SEP);
               parameters["sf"] = val;
               LogChange("sf", val);
            }
         }
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Set the maximum number of entries to be retrieved for each query result page.
      /// </summary>
      public virtual int RowsPerPage
      {
         get
         {
            object o = parameters["q"];
            // A missing value reads as 0. A non-numeric value throws, and since the setter reads
            // the old value first, the setter throws too.
            return o != null ? int.Parse(o.ToString()) : 0;
         }
         set
         {
            // The old value is captured before overwriting, so the change log carries new and old,
            // e.g. ("q", "20", "10").
            string val = RowsPerPage.ToString();
            string nval = value.ToString();
            parameters["q"] = nval;
            LogChange("q", nval, val);
         }
      }

      /// <summary>
      /// Set the query result page number. Page numbers are 1-based.
      /// </summary>
      public virtual int PageNumber
      {
         get
         {
            object o = parameters["p"];
            return o != null ? int.Parse(o.ToString()) : 0;
         }
         set
         {
            // Same scheme as RowsPerPage: the old page goes into the change log, and a missing
            // value reads as 0.
            string val = PageNumber.ToString();
            string nval = value.ToString();
            parameters["p"] = nval;
            LogChange("p", nval, val);
         }
      }


      /// <summary>
      /// Set the feature to use to group results. A Query sent to OneStep
      /// can contain the request to "group" or "view" the results by a given
      /// feature. If this is specified then the CGIQuery will ask OneStep 
      /// to reduce the number of results by that feature.
      /// <p>
      /// There are some restrictions, however. Since Group by Feature is
      /// based on Distinct Values, it is limited to DISTINCT VALUE features.
      /// In addition, at this time, only one Distinct Value feature can be
      /// used at a time, which means that it cannot be combined with Tag by
      /// Feature or Associative Expansion or Search Within, for example. In
      /// order to handle this feature as part of the existing API, the Query
      /// object assumes that if a AddColumn parameter has been specified
      /// the intent was to Tag by Features, and if a SortBy Feature has been
      /// specified that the intent was to Group by Results. As these two
      /// parameters are mutually exclusive, and as these two API methods
      /// were not already being used together, this seemed to be an acceptable
      /// solution.
      /// </p>
      /// <p>
      /// As an example of this capability, consider searching a large case
      /// matter with many documents, where it might be useful to only see one
      /// result from each document, even if that document contained many 
      /// results. Grouping by the feature DocID allows this to happen.
      /// </p>
      /// <p>
      /// As an additional note it should be pointed out that this API call
      /// sets one state parameter by itself, but it needs to be used in
      /// conjunction with certain other state parameters as well. Specifically,
      /// since the purpose of this capability is to reduce the number of
      /// results by collapsing them into a few distinct values, only the top
      /// scoring result (or excerpt) is often of use. Thus it will be 
      /// critically important to combine this API call with truncation at or
      /// near 1, using the <see cref="setTruncation(string,int)"/> call. Once those state flags
      /// are set, the RelBubble Component for Search Flash should be adequate
      /// for displaying the grouped results as one would expect.
      /// </p>
      /// </summary>
      /// <seealso cref="ViewByFeature"/>
      public virtual string GroupByFeature
      {
         get
         {
            return (string)parameters["g"];
         }
         set
         {
            // Null or empty removes "g" and logs no change.
            if (value == null || value.Length == 0)
               parameters.Remove("g");
            else
            {
               parameters["g"] = value;
               LogChange("g", value);
            }
         }
      }

      /// <seealso cref="GroupByFeature"/>
      public virtual string ViewByFeature
      {
         get
         {
            return GroupByFeature;
         }
         set
         {
            GroupByFeature = value;
         }
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Specify the Features for which to compute distinct-value summaries.
      /// The summaries take the form of a list of distinct values (aka docFilter)
      /// and the count of results for this feature of the query.
      /// The summaries are returned in the nugget Result labeled DocFilters.
      /// </summary>
      /// <remarks>
      /// Multiple constraints may be specified. Each may be a long or double
      /// feature, or a DISTINCT-VALUE or LONG tag enum.
      /// </remarks>
      public virtual string[] SummarizeByFeatures
      {
         get
         {
            return getParamArray("m");
         }
         set
         {
            setParamArray("m", value);
         }
      }

      // -----------------------------------------------------------------------

      /// <seealso cref="AutoSummarizeSoftLimit"/>
      /// <seealso cref="AutoSummarizeHardLimit"/>
      public virtual bool EnableAutoSummarize
      {
         get
         {
            object o = parameters["as"];
            return o != null ? Tools.isTrue(o.ToString()) : false;
         }
         set
         {
            string val = value ? "1" : "0";
            parameters["as"] = val;
            LogChange("as", val);
         }
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Set the soft limit for automatically summarizing features.
      /// </summary>
      /// <remarks>
      /// The limit is only applied if autoSummarizing is non-zero (0). Only
      /// features whose number of distinct values is less than or equal to
      /// the limit will be included in the summary. Default is
      /// "Result Set Size"/10.
      /// </remarks>
      /// <seealso cref="SummarizeByFeatures"/>
      /// <seealso cref="EnableAutoSummarize"/>
      public virtual int AutoSummarizeSoftLimit
      {
         get
         {
            throw new NotSupportedException("AutoSummarizeSoftLimit.get is not yet implemented");
         }
         set
         {
            throw new NotSupportedException("AutoSummarizeSoftLimit.set is not yet implemented");
         }
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Set the hard limit for automatically summarizing features.
      /// </summary>
      /// <remarks>
      /// The limit is only applied if autoSummarizing is non-zero (0). Only
      /// features whose number of distinct values is less than or equal to
      /// the limit will be included in the summary. Default is no limit.
      /// </remarks>
      /// <seealso cref="SummarizeByFeatures"/>
      /// <seealso cref="EnableAutoSummarize"/>
      public virtual int AutoSummarizeHardLimit
      {
         get
         {
            throw new NotSupportedException("AutoSummarizeHardLimit.get is not yet implemented");
         }
         set
         {
            throw new NotSupportedException("AutoSummarizeHardLimit.set is not yet implemented");
         }
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Specify the features should be included in the results, or "tagged".
      /// </summary>
      /// <remarks>
      /// Multiple features may be specified.
      /// </remarks>
      public virtual string[] AddColumnFeatures
      {
         get
         {
            // Each column is stored with a SEP suffix. The getter returns the text before the
            // first separator, so "title//v:2" reads back as "title".
            string[] cols = getParamArray("a");
            for (int i = 0; i < cols.Length; i++)
               cols[i] = Tools.split(cols[i], Query.SEP)[0];
            return cols;
         }
         set
         {
            int TAG_DEFAULT_ITEMS = 2;
            // Every column is stored as "<feature>//v:2".
            setParamArray("a", value, Query.SEP + "v:" + TAG_DEFAULT_ITEMS);
         }
      }

      // -----------------------------------------------------------------------     

      /// <summary>
      /// Set the Features by which to include in the results sorting. The
      /// resulting order is specifiable per feature. Also, multiple features
      /// may be specified. The features will sort results in order, from
      /// lowest precedence to highest precedence.
      /// </summary>
      public virtual SortFeature[] SortByFeatures
      {
         get
         {
            throw new NotSupportedException("SortByFeatures.get is not yet implemented");
         }
         set
         {
            throw new NotSupportedException("SortByFeatures.set is not yet implemented");
         }
      }

      /// <summary>
      /// Sort by a single feature. If the feature has already been specified as a
      /// SortFeature for this query, then the order of the sort will be reversed.
      /// </summary>
      public virtual SortFeature PrimarySortByFeature
      {
         get
         {
            // in order to wrap this up we return null if s0 doesnt exist
            object o = parameters["s0"];
            if (o == null)
               return null;

            string sval = o.ToString();
            // Limit 2 keeps everything after the first separator as the direction. Anything other
            // than two pieces is rejected.
            string[] el = Tools.split(sval, Query.SEP, 2);
            if (el.Length != 2)
               throw new ArgumentError(sval + ": invalid primary sort feature");
            return new SortFeature(el[0], int.Parse(el[1]));
         }
         set
         {
            // A null value throws here.
            string featureId = value.Id;       // NB: could be a fqn which may have arbitrary chars
            int descending = value.DirectionValue;

            // Read before demoteSortByFeatures, which deletes s0.
            SortFeature old = PrimarySortByFeature;
            // if this feature is already being sorted by, then reverse its order
            if (old != null)
            {
               if (featureId.Equals(old.Id))
               {
                  // Re-selecting the current primary feature toggles its direction and ignores the
                  // requested one: nonzero becomes 0, and 0 becomes 1.
                  descending = old.DirectionValue != 0 ? 0 : 1;
               }
               else
               {
                  // OneStep CGIHandler only allows the primary sort feature to have
                  // an explicit order. If we write a new primary sort feature
                  // (regardless of whether this is a new or pre-existing sort
                  // feature) then any pre-existing sort features become
                  // secondary sort features. These secondary sort features
                  // sort whichever direction they were set at, which is the
                  // opposite direction to the new primary sort feature being set.

                  demoteSortByFeatures(featureId);
               }
            }
            // -1 means unspecified. It inherits the previous primary's direction, or 1 when there
            // was none.
            if (descending == -1) // if theres no direction specified
               descending = (old == null ? 1 : old.DirectionValue);

            parameters["s0"] = featureId + Query.SEP + descending;
            LogChange("s0", featureId, descending.ToString());
         }
      }

      /// <summary>
      /// Removes the contiguous run s0, s1, ... up to the first gap. The other features are
      /// rewritten from s1 in their old order, each with its stored direction, and s0 is left for
      /// the caller. With s0="a//1", s1="b//0" and primary "b", the result is s1="a//1".
      /// </summary>
      protected internal virtual void demoteSortByFeatures(string primaryId)
      {
         IList secondarySortFeatures = new ArrayList();

         // The count is taken before removal. Since the keys are contiguous from s0, it bounds the
         // run.
         for (int i = 0, count = parameters.Count; i < count; i++)
         {
            string key = "s" + i;
            object val = parameters[key];
            if (val == null)
               break;
            parameters.Remove(key);

            string sval = val.ToString();
            string[] el = Tools.split(sval, Query.SEP);
            if (!el[0].Equals(primaryId))
               secondarySortFeatures.Add(sval);
         }

         for (int i = 0, n = secondarySortFeatures.Count; i < n; i++)
            parameters["s" + (i+1)] = secondarySortFeatures[i];
      }

      // --------------------------------------------------------------------------

      /// <summary>
      /// Specify a secondary sort, within the primary sort. The secondary sort
      /// features will sort results in order, from
      /// lowest precedence to highest precedence.
      /// </summary>
      /// <seealso cref="SortByFeatures"/>
      public virtual void setGroupBySort(SortFeature sort, bool isByTally)
      {
         // format is sortfeature//direction//byTally
         string sval = sort.Id + Query.SEP + sort.DirectionValue + Query.SEP + (isByTally ? "1" : "0");
         // Replaces any earlier group sort. There is only one "gs" entry.
         parameters["gs"] = sval;
         LogChange("gs", sval);
      }

      public virtual SortFeature getGroupBySortFeature()
      {
         object o = parameters["gs"];
         if (o == null)
            return null;
         string sval = o.ToString();
         string[] el = Tools.split(sval, Query.SEP);
         // Expects at least two pieces. The third, the by-tally flag, is read by
         // getGroupBySortIsByTally.
         return new SortFeature(el[0], int.Parse(el[1]));
      }

      public virtual bool getGroupBySortIsByTally()
      {
         object o = parameters["gs"];
         if (o == null)
            return false;
         string sval = o.ToString();
         string[] el = Tools.split(sval, Query.SEP);
         // By-tally is true when the third piece is "1", as written by setGroupBySort.
         return Tools.isTrue(el[2]);
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Truncate results by feature id. This forces the results to
      /// be limited to the given value for each fetaure. The value specified
      /// is the number of items for each group that will be returned. This
      /// method acts as a shortcut to the method that can also specify a
      /// "reached number" trigger.
      /// </summary>
      /// <seealso cref="setTruncation(String,int,int)"/>
      public virtual void setTruncation(string feature, int count)
      {
         // Overwrites any earlier truncation, including its trigger. With no third piece,
         // getTruncationTrigger reads 0.
         string sval = feature + Query.SEP + count;
         parameters["r"] = sval;
         LogChange("r", sval);
      }

      /// <summary>
      /// Truncate results by feature id. This forces the results to
      /// be limited to the given value for each fetaure. The value specified
      /// is the number of items for each group that will be returned. In addition
      /// there are controls for triggering this truncation only once a certain number
      /// of groups have been reached in the results. If no trigger is specified (-1)
      /// this will act the same as a normal truncation, and all results after the
      /// given "top number" will be truncated away. If, however, a "reached number" is
      /// given, and if the group reaches that many unique sub items, then the truncation
      /// will begin at the top-scoring value.
      /// </summary>
      /// <param name="feature">the feature to truncate on</param>
      /// <param name="count">the number of items to keep</param>
      /// <param name="trigger">the number of features to reach</param>
      public virtual void setTruncation(string feature, int count, int trigger)
      {
         // Stored as "feature//count//trigger", e.g. "doc//1//5". A trigger of -1 is stored as
         // written and read back as -1.
         string sval = feature + Query.SEP + count + Query.SEP + trigger;
         parameters["r"] = sval;
         LogChange("r", sval);
      }

      /// <summary>
      /// Get the current Feature being truncated.
      /// </summary>
      public virtual string getTruncationFeature()
      {
         object o = parameters["r"];
         if (o == null)
            return null;
         return Tools.split(o.ToString(), Query.SEP)[0];
      }
      /// <summary>
      /// Get the current value of truncation
      /// </summary>
      public virtual int getTruncationCount()
      {
         object o = parameters["r"];
         if (o == null)
            return 0;
         // A missing "r" reads as 0.
         return int.Parse(Tools.split(o.ToString(), Query.SEP)[1]);
      }
      /// <summary>
      /// Get the trigger level feature count for the "truncateByFeature"
      /// feature. Truncation will only begin once the given number of features
      /// has been reached in the search results.
      /// </summary>
      public virtual int getTruncationTrigger()
      {			
         object o = parameters["r"];
         if (o == null)
            return 0;

         string[] el = Tools.split(o.ToString(), Query.SEP);

         // A two-piece value, written by the two-argument setTruncation, reads as 0.
         return el.Length == 3 ? int.Parse(el[2]) : 0;
      }

      // -----------------------------------------------------------------------

      /// <seealso cref="Query"/>
      public virtual dc.Conjunction Constraints
      {
         get
         {
            return conjunction;
         }
         set
         {
            // Replaces the whole constraint set that mentions resolution, getDisjunctionIndex and
            // ToString work on.
            conjunction = value;
         }
      }

      /// <seealso cref="Query"/>
      public virtual string ClientIp
      {
         get
         {
            return clientIp;
         }
         set
         {
            // Kept outside parameters and appended by ToString only when parameters has no
            // clientIp key. The same holds for Cookie, RefererUrl and UserAgent.
            this.clientIp = value;
         }
      }

      /// <seealso cref="Query"/>
      public virtual string Cookie
      {
         get
         {
            return cookie;
         }
         set
         {
            this.cookie = value;
         }
      }
      /// <seealso cref="Query"/>
      public virtual string RefererUrl
      {
         get
         {
            return refererUrl;
         }
         set
         {
            this.refererUrl = value;
         }
      }
      /// <seealso cref="Query"/>
      public virtual string UserAgent
      {
         get
         {
            return userAgent;
         }
         set
         {
            this.userAgent = value;
         }
      }


      /// <summary>
      /// Set piece of client-side state that will be included in log files
      /// Client should use only alphanumeric (English only) characters for key
      /// For arbitrary strings, client should URL encode the string before calling    
      /// Examples : setData("helloWorld", "myString");setData("helloWorld2", Url.encode("myString2"));
      /// </summary>
      public virtual void setData(string key, string val)
      {
         // The key is prefixed with "data". The value is stored raw and URL-encoded again in
         // ToString.
         parameters["data" + key] = val;
      }
      /// <summary>
      /// Get state of client-side state data, if query originated from a click on tracked query link
      /// </summary>
      public virtual string getData(string key)
      {
         return (string)parameters["data" + key];
      }

      /// <summary>
      /// Update the initial URL generated for a click-tracking link.
      /// </summary>
      public virtual void setLogClickThrough(int nrow, string featureId,
                                              string href)
      {
         logNrow = nrow;
         logFeatureId = featureId;
         logHref = href;
         // These keys are cleared so that ToString, which emits the redirect prefix only when
         // "redirect" is absent, builds it from the new values.
         parameters.Remove("redirect");
         parameters.Remove("target");
         parameters.Remove("feature");
         parameters.Remove("tid");
      }

      // -----------------------------------------------------------------------
      // Generic methods
      // -----------------------------------------------------------------------

      /// <summary>
      /// Execute the query.
      /// </summary>
      public virtual com.zenteza.runtime.query.result.QueryResult execute()
      {
         return connector.execute(this);
      }

      /// <summary>
      /// Stringify the query (resolving all intermediate steps first).
      /// the stringified query
      /// </summary>
      public override string ToString()
      {
         // remove these requests in case they've been set
         parameters.Remove("dq"); 
         // dq and dv are removed so that stale copies are not serialized alongside the ones
         // rebuilt below from initialState and Changes.
         changes.Remove("dq");
         parameters.Remove("dv"); 
         changes.Remove("dv");

         // As of .8.2, 7.8.1.31, we now remove search features and search within
         // options if there's no text state. This is to make the server log better reflect
         // what the dashboard sees, i.e. we want these to be zero when there's no text state.

         string text = Text;
         if (text == null || text.Length == 0)
         {
            parameters.Remove("sf");
            changes.Remove("sf");
            parameters.Remove("w");
            changes.Remove("w");
         }

         // We want to send any any unresolved click tracking links via a GET request, because servers
         // can block POST requests.

         StringBuilder sb = new StringBuilder();
         if (logHref != null && !parameters.ContainsKey("redirect"))
         {
            sb.Append("redirect&target=" + Tools.urlEncode(logHref));
            sb.Append("&feature=" + Tools.urlEncode(logFeatureId));
            object o = parameters["rid"];
            if (o != null)
            {
               string s = o.ToString();
               // NB: more tid values will be appended in Connector.createSearchResult as necessary.
               string tid = "t" + s.Substring(1) + "r" + logNrow;
               sb.Append("&tid=" + tid);
            }
         }

         string queryStr = Constraints.ToString();
         if (queryStr.Length > 0)
            sb.Append("&" + queryStr);

         // t is removed first so that its own presence does not count. It is then set to 0 when a
         // redirect or constraints were written, or when there are parameters but none of command,
         // attr1 or attr2.
         parameters.Remove("t");
         if ((sb.Length > 0) || (parameters.Count > 0 && !parameters.ContainsKey("command") && !parameters.ContainsKey("attr1") && !parameters.ContainsKey("attr2")))
            parameters["t"] = "0";

         // Hashtable enumeration order is unspecified, so the parameter order in the string may
         // differ between runs.
         foreach (DictionaryEntry re in parameters)
         {
            string key = re.Key.ToString();
            string val = re.Value.ToString();
            sb.Append("&" + Tools.urlEncode(key) + "=" + Tools.urlEncode(val));
         }
         
         if (clientIp != null && !parameters.ContainsKey(Query.CLIENT_IP))
            sb.Append("&clientIp=" + Tools.urlEncode(clientIp));

         if (cookie != null && !parameters.ContainsKey(Query.COOKIE))
            sb.Append("&cookie=" + Tools.urlEncode(cookie));

         if (refererUrl != null && !parameters.ContainsKey(Query.REFERER_URL))
            sb.Append("&refererUrl=" + Tools.urlEncode(refererUrl));

         if (userAgent != null && !parameters.ContainsKey(Query.USER_AGENT))
            sb.Append("&userAgent=" + Tools.urlEncode(userAgent));

         // Set the initial state for the query
         if (initialState != null && initialState.Length > 0)
            sb.Append("&dq=" + Tools.urlEncode(initialState));

         string p = Changes;
         // Set the changes carried out since the initial state
         if (p != null && p.Length > 0)
            sb.Append("&dv=" + Tools.urlEncode(p));

         if (!parameters.ContainsKey(MCMODE_KEY))
            sb.Append("&" + MCMODE_KEY + "=" + Tools.urlEncode(MCMODE_VALUE));

         // init state trim leading '&'
         if (sb.Length > 0 && sb[0]=='&')
            sb.Remove(0,1);

         return sb.ToString();
      }

      // -----------------------------------------------------------------------

      /// <summary>
      /// Get a parameter by key.
      /// </summary>
      public object getParam(string key)
      {
         // Raw access that bypasses store routing and the change log.
         return parameters[key];
      }
      /// <summary>
      /// Set a parameter by key.
      /// </summary>
      public object setParam(string key, object val)
      {
         // Raw write that bypasses store routing and the change log. It returns the value written.
         return parameters[key] = val;
      }

      /// <summary>
      /// Specify client-defined identifier for request
      /// </summary>
      public virtual string Identifier
      {
         get
         {
            return (string)getParam("i");
         }
         set
         {
            setParam("i", value);
         }
      }

      /// <seealso cref="Identifier"/>
      public void setIdentifier(string identifier)
      {
         parameters["i"] = identifier;
      }

      // -----------------------------------------------------------------------
      // Get or set the Query from a serialized state
      // -----------------------------------------------------------------------

      /// <summary>
      /// Query represented using 'semantic URL' syntax
      /// </summary>
      public virtual string State
      {
         set
         {
            // Only parameters is cleared. Constraints, clientIp, cookie, refererUrl and userAgent
            // keep their earlier values.
            parameters.Clear();
            if (value != null && value.Length > 0)
            {
               // A doubled "&" is a literal "&" in a value. The split happens before URL decoding,
               // so encoded "&" and "=" do not separate pairs.
               string[] pairs = Tools.split(value, "&");
               for (int i = 0; i < pairs.Length; i++)
               {
                  // Limit 2 keeps any further "=" in the value. A pair without "=" gets an empty
                  // value, and an empty key is ignored by store.
                  string[] pair = Tools.split(pairs[i], "=", 2);
                  if (pair.Length == 0)
                     throw new ArgumentError(pairs[i] + ": invalid key=value pair");
                  string k = Tools.urlDecode(pair[0]);
                  string v = pair.Length == 2 ? Tools.urlDecode(pair[1]) : "";
                  store(k, v);
               }
            }

            // Runs after all pairs are stored, so k-keys can refer to constraints given later in
            // the string.
            resolveMentionsValues();
         }
         get
         {
            return this.ToString();
         }
      }

      // -----------------------------------------------------------------------
      // Private methods
      // -----------------------------------------------------------------------

      protected internal virtual string Changes
      {
         get
         {
            // Format is "cmd,a1,a2,cmd2,...". Each part is URL-encoded, so commas inside values do
            // not break the list: ("p","2","1") gives "p,2,1".
            StringBuilder sb = new StringBuilder("");
            foreach (DictionaryEntry entry in changes)
            {
               string k = Tools.urlEncode(entry.Key.ToString());
               StringAttrs v = (StringAttrs)(entry.Value);
               string a1 = Tools.urlEncode(v.attr1);
               string a2 = Tools.urlEncode(v.attr2);
               sb.Append("," + k + "," + a1 + "," + a2);
            }
            if (sb.Length > 0)
               sb.Remove(0, 1);  // remove extra ','
            return sb.ToString();
         }
      }

      protected class StringAttrs
      {
         public string attr1;
         public string attr2;
         public StringAttrs(string attr1, string attr2)
         {
            this.attr1 = attr1;
            this.attr2 = attr2;
         }
      }

      public virtual void LogChange(string command, string attr1, string attr2)
      {
         changes[command] = new StringAttrs(attr1, attr2);
      }

      public virtual void LogChange(string command, string attr1)
      {
         LogChange(command, attr1, "");
      }

      protected internal virtual void store(string key, string val)
      {
         // A null value is ignored, but an empty value is stored.
         if (key == null || key.Length == 0 || val == null) return;

         // Routed by the first character, so only keys starting with c, r or u need extra checks
         // before going into parameters.
         switch (key[0])
         {
            case 'c':
            {
               if (key.Equals(Query.CLIENT_IP))
                  this.clientIp = val;
               else if (key.Equals(Query.COOKIE))
                  this.cookie = val;
               else
               {
                  // guess if this is a constraint string
                  try
                  {
                     // "c<n>" sets constraint n. Keys such as "command" or a bare "c" fail to
                     // parse and fall through to parameters.
                     int index = int.Parse(key.Substring(1));
                     dc.Disjunction d = Constraints.Set(index, val);
                     // Throws when Constraints.Set reports a replaced disjunction, i.e. the index
                     // was already filled.
                     if (d != null)
                        throw new ArgumentError("Constraint disjunction was replaced at index " + index);
                  }
                  catch (FormatException)
                  {
                     this.parameters[key] = val;
                  }
               }
            }
            break;

            case 'r':
            {
               if (key.Equals(Query.REFERER_URL))
                  this.refererUrl = val;
               else
                  this.parameters[key] = val;
            }
            break;

            case 'u':
            {
               if (key.Equals(Query.USER_AGENT))
                  this.userAgent = val;
               else
                  this.parameters[key] = val;
            }
            break;

            default:
            {
               this.parameters[key] = val;
            }
            break;

         }

      }

      protected internal virtual void setParamArray(string keyPrefix, string[] array)
      {
         setParamArray(keyPrefix, array, "");
      }

      /// <summary>
      /// Overwrites the existing run prefix0, prefix1, ... up to the first gap, removes the entries
      /// beyond the new length, and then appends the rest. With m0..m2 present, {"x"} leaves only
      /// m0="x". Keys after a gap are not touched, and no change is logged.
      /// </summary>
      protected internal virtual void setParamArray(string keyPrefix, string[] array, string extra)
      {
         int i = 0;
         for (int n = parameters.Count; i < n; i++)
         {
            string key = keyPrefix + i;
            object val = parameters[key];
            if (val == null)
               break;
            if (i < array.Length)
               parameters[key] = array[i] + extra;
            else
               parameters.Remove(key);
         }
         for (; i < array.Length; i++)
            parameters[keyPrefix + i] = array[i] + extra;
      }

      protected internal virtual string[] getParamArray(string keyPrefix)
      {
         ArrayList list = new ArrayList();
         // Stops at the first missing index. parameters.Count bounds the loop, since each hit is a
         // distinct key.
         for (int i = 0; i < parameters.Count; i++)
         {
            object o = parameters[keyPrefix + i];
            if (o == null)
               break;
            list.Add(o);
         }
         return (string[])list.ToArray(typeof(string));
      }

   }
}
