using System;
using System.Collections;
using System.Text;
using WebServiceError = com.zenteza.runtime.exception.WebServiceError;
using KeyValPair = com.zenteza.www._2003._11.oneStep.encodedTypes.KeyValPair;
using SortBy = com.zenteza.www._2003._11.oneStep.encodedTypes.SortBy;
using TallyFeature = com.zenteza.runtime.query.result.TallyFeature;

namespace com.zenteza.runtime.query.result
{

/// <summary> Represents a single result set.  A query returns a result that contains one
/// or more result sets.  It is assumed that the first result set is the one
/// with tabular data and that it should be displayed as the main result. 
/// Result sets are ranked by their importance in determining the result set
/// with the highest rank to be of highest importance.
/// 
/// </summary>
/// <seealso cref="SearchResponse.SearchResult.ResultSets">
/// </seealso>
/// <seealso cref="FeatureMetaData">
/// </seealso>
/// <seealso cref="FeatureRow">
/// </seealso>
/// <seealso cref="Link">
/// </seealso>
/// <seealso cref="PageContext">
/// </seealso>
/// <seealso cref="Table">
/// </seealso>
/// <seealso cref="Table.FeatureRows">
/// </seealso>
/// 
public class ResultSet
{
    /// <summary> Accessor method to get the resolved {@link Query} associated with this
    /// ResultSet.
    /// 
    /// </summary>
    /// <returns> non-null that should not be modified
    /// </returns>
    virtual public Query ResolvedQuery
    {
        get
        {
            return resolved;
        }
        
    }
    /// <summary> Accessor method to get the normalized query state backing up
    /// this ResultSet's resolved Query.
    /// </summary>
    virtual public System.String ResolvedQueryState
    {
        get
        {
            // resolved is set only when the ResultSet was built from a non-null service object;
            // otherwise this throws NullReferenceException.
            return resolved.State;
        }
        
    }
    /// <summary> Accessor method to get the type of the query as returned by the
    /// Backend. Possible values are "zenteza:imprecise", "zenteza:precise",
    /// "zenteza:direct navigation", "zenteza:direct answer" and
    /// "zenteza:result sources".
    /// </summary>
    virtual public System.String QueryType
    {
        get
        {
            return type;
        }
        
    }
    /// <summary> Accessor method to get the subtype of the query, e.g., when
    /// QueryType is zenteza:direct answer the QuerySubType can be
    /// zenteza:answer or zenteza:related questions. All non-null
    /// QueryType strings have non-null subtypes. However, the
    /// converse may not be true.
    /// </summary>
    virtual public System.String QuerySubType
    {
        get
        {
            return subType;
        }
        
    }
    /// <summary> Convenience method to identify a direct-navigation result set.
    /// 
    /// </summary>
    /// <returns> true iff this ResultSet contains a direct-navigation result
    /// </returns>
    virtual public bool IsDirectNav
    {
        get
        {
            // This needs an exact match, whereas QueryResult groups direct sets by the
            // "zenteza:direct" prefix.
            return "zenteza:direct navigation".Equals(QueryType);
        }
        
    }
    /// <summary> Accessor method to obtain the single, direct-nav row, iff
    /// IsDirectNav().
    /// 
    /// </summary>
    /// <returns> null if not IsDirectNav
    /// </returns>
    virtual public FeatureRow DirectNavRow
    {
        get
        {
            // This is null unless the set is direct navigation and has a table. Otherwise the
            // table must hold at least one row, or indexing row 0 throws.
            return (IsDirectNav) ? ((table != null) ? table.FeatureRows[0] : null) : null;
        }
        
    }
    /// <summary> Accessor method to obtain the direct-nav URI iff
    /// IsDirectNav().
    /// 
    /// </summary>
    /// <returns> null if not IsDirectNav
    /// </returns>
    virtual public System.String DirectNavUri
    {
        get
        {
            return (IsDirectNav) ? ((table != null) ? table.DirectNavUri : null) : null;
        }
        
    }
    /// <summary> Convenience method to identify a direct-answer result set.
    /// 
    /// </summary>
    /// <returns> true iff this ResultSet contains a direct-answer result
    /// </returns>
    virtual public bool IsDirectAnswer
    {
        get
        {
            return "zenteza:direct answer".Equals(QueryType);
        }
        
    }
    /// <summary> Accessor method to determine the rank of this result set.
    /// Higher ranks represent greater result set importance.
    /// 
    /// </summary>
    virtual public int Rank
    {
        get
        {
            return rank;
        }
        
    }
    /// <summary> Accessor method to determine PreCise Search Within result
    /// set renderability.
    /// 
    /// </summary>
    /// <seealso cref="SpellerFeedback">
    /// </seealso>
    virtual public bool IsRenderSearchWithin
    {
        get
        {
            // flags is a bit set built from Flags constants. For example, 12 sets
            // RENDER_DRILL_SIDEWAYS (4) and HTML_BUSINESS_RULE_LOG_CLICK_THROUGHS (8), so this
            // returns false and IsRenderBreadcrumb returns true.
            return (flags & Flags.RENDER_SEARCH_WITHIN) != 0;
        }
        
    }
    /// <summary> Accessor method to determine Per Page Options result
    /// set renderability.
    /// 
    /// </summary>
    /// <seealso cref="SpellerFeedback">
    /// </seealso>
    virtual public bool IsRenderPerPageOptions
    {
        get
        {
            return (flags & Flags.RENDER_PER_PAGE) != 0;
        }
        
    }
    /// <summary> Accessor method to determine Breadcrumb result set renderability.
    /// 
    /// </summary>
    /// <seealso cref="SpellerFeedback">
    /// </seealso>
    virtual public bool IsRenderBreadcrumb
    {
        get
        {
            // The breadcrumb is governed by the drill-sideways bit.
            return (flags & Flags.RENDER_DRILL_SIDEWAYS) != 0;
        }
        
    }
    /// <summary> Accessor method to determine if Remove Individual terms link should be rendered for this found set</summary>
    /// <seealso cref="Breadcrumb">
    /// </seealso>
    virtual public bool IsRemoveIndividualTerms
    {
        get
        {
            return (flags & Flags.RENDER_REMOVE_INDIVIDUAL_TERMS) != 0;
        }
        
    }
    
    /// <summary> Accessor method to get the result set-specific identifier. This must be
    /// 4 letters or digits. This is analogous to what the previous Backend
    /// called a "domain".
    /// </summary>
    virtual public System.String Identifier
    {
        get
        {
            return identifier;
        }
        
    }
    /// <summary> Accessor method to get the result set-specific name.  For a direct
    /// navigation, this is the name (humanlabel) of the destination object. For
    /// a direct answer, this is the question associated with the answer.  For
    /// table-based results sets, it is a human-readable label such as "45 Web
    /// Pages Found.". The result may be empty or null if there is no label.
    /// </summary>
    virtual public System.String Label
    {
        get
        {
            return label;
        }
        
    }
    
    /// <summary> Accessors/mutators to HtmlBizRuleJavaScriptFunctionCall, which is a
    /// JavaScript function that is assumed to be named:
    /// 
    ///    navigateUrl(COMMAND_TAB_CLICKED, TID, QID, FEATURE_ID, TARGET)
    /// 
    /// with params:
    /// 
    ///    TID  - tid value  e.g. N1
    ///    QID  - qid value  e.g. Q1r7
    ///    Feature -  Text value
    ///    Target - Text value
    /// 
    /// </summary>
    virtual public System.String HtmlBizRuleJavaScriptFunctionCall
    {
        get
        {
            return htmlBizRuleJavaScriptFunctionCall;
        }
        
        set
        {
            htmlBizRuleJavaScriptFunctionCall = value;
        }
        
    }
    virtual public System.String HtmlBizRuleTitle
    {
        get
        {
            // A missing title is reported as an empty string.
            return htmlBizRuleTitle == null?"":htmlBizRuleTitle;
        }
        
    }
    /// <summary> Accessor method to get the result set's business rule HTML,
    /// or an empty string if there is no HTML business rule.
    /// </summary>
    /// <seealso cref="HtmlBizRuleTitle">
    /// </seealso>
    /// <seealso cref="ResultSetRank">
    /// </seealso>
    /// <seealso cref="HtmlBizRuleJavaScriptFunctionCall">
    /// </seealso>
    virtual public System.String HtmlBizRule
    {
        get
        {
            // This rewrites anchors whose text contains "redirect", skipping any that contain
            // "javascript". When there is no rule, no function call, or the click-through flag is
            // clear, the stored HTML is returned as is, which can be null.
            return fixupRedirectLinksInSidebar("redirect", "javascript");
        }
        
    }
    
    /// <summary>
    /// link is one whole "&lt;a ...&gt;...&lt;/a&gt;" element. The part from "?redirect&amp;" up to
    /// the end of the opening tag is replaced by a call to htmlBizRuleJavaScriptFunctionCall. The
    /// anchor text and the closing tag are kept.
    /// </summary>
    private System.String fixupSingleRedirectLink(System.String link)
    {
        System.Text.StringBuilder newstring = new System.Text.StringBuilder();
        int redirectIndex = link.IndexOf("?redirect&");
        if (redirectIndex != - 1)
        {
            System.String s = link.Substring(redirectIndex);
            // The end of the href is taken from the first "\">" after the redirect marker, or else
            // the first ">". If neither is found, the link is returned unchanged.
            int a = s.IndexOf("\">");
            if (a == - 1)
                a = s.IndexOf(">");
            if (a == - 1)
                return link;
            System.String subs = s.Substring(0, a);
            System.Collections.Hashtable queryParams = new System.Collections.Hashtable();
            // Substring(1) drops the leading '?', so the first pair is "redirect" with an empty
            // value. A key without '=' maps to "", and a repeated key keeps its last value.
            foreach (System.String pair in Tools.split(subs.Substring(1), "&"))
            {
                // The split is limited to 2 parts, so an '=' inside a value stays part of that
                // value.
                System.String[] pls = Tools.split(pair, "=", 2);
                System.String key = null;
                System.String val = "";
                switch (pls.Length)
                {
                    case 2:
                        val = pls[1];
                        key = pls[0];
                        break;
                    case 1:
                        key = pls[0];
                        break;
                    case 0:
                        key = pair;
                        break;
                }
                queryParams[key] = val;
            }
            
            // A link without a tid parameter throws NullReferenceException here.
            System.String tid = queryParams["tid"].ToString();
            // qid is the text after the last 'r' in tid. For example, "N1r7" gives "7", and a tid
            // with no 'r' is used whole.
            System.String qid = tid.Substring(tid.LastIndexOf('r') + 1);
            System.String hrefbase = link.Substring(0, redirectIndex);
            newstring.Append(hrefbase);
            // The replacement is wrapped in its own quotes only when the text before "?redirect&"
            // does not already end in a quote.
            bool needquotes = !(hrefbase[hrefbase.Length - 1] == '\"');
            if (needquotes)
                newstring.Append("\"");
            // The function-call text is followed directly by the quoted qid, feature and target
            // and a closing parenthesis. It must therefore end where those arguments begin, for
            // example with an opening parenthesis or a comma.
            newstring.Append(htmlBizRuleJavaScriptFunctionCall + "'" + qid + "', '" + queryParams["feature"] + "', '" + queryParams["target"] + "')");
            if (needquotes)
                newstring.Append("\"");
            // Copying resumes at the "\">" or ">" that was found, so the rest of the opening tag
            // and the anchor content are kept.
            int tailIndex = redirectIndex + a;
            newstring.Append(link.Substring(tailIndex, link.Length - tailIndex));
        }
        return redirectIndex == - 1 ? link : newstring.ToString();
    }
    
    /// <summary> Method to alter HTML fragment to track clicks
    /// 
    /// </summary>
    
    private System.String fixupRedirectLinksInSidebar(System.String findVal, System.String excludeVal)
    {
        if (htmlBizRule == null || htmlBizRuleJavaScriptFunctionCall == null || (flags & Flags.HTML_BUSINESS_RULE_LOG_CLICK_THROUGHS) == 0)
            return htmlBizRule;
        System.Text.StringBuilder newHtmlBizRule = new System.Text.StringBuilder();
        int index = 0;
        int a = 0;
        // The scan stops 3 characters before the end. Positions that are not rewritten are
        // appended one character at a time, and the line after the loop adds the remaining tail.
        for (; index < htmlBizRule.Length - 3; index++)
        {
            System.String s = htmlBizRule.Substring(index, 1);
            // "<a " is matched case-insensitively and must include the trailing space, so tags
            // such as "<abbr" are not treated as anchors.
            if (System.String.Compare(htmlBizRule.Substring(index, 3), "<a ", true) == 0)
            {
                a = index;
                System.String s1 = "";
                // This collects characters from "<a " up to the first "</a>". If there is no
                // closing tag, s stays one character and scanning continues past it.
                for (; a <= htmlBizRule.Length - 4; a++)
                {
                    if (System.String.Compare(htmlBizRule.Substring(a, 4), "</a>", true) != 0)
                    {
                        s1 = s1 + System.Convert.ToChar(htmlBizRule.Substring(a, 1));
                        continue;
                    }
                    
                    s1 += "</a>";
                    // s1 always starts with "<a ", so "> 0" finds any occurrence. An excluded
                    // anchor is left unchanged, and scanning continues inside it one character at
                    // a time.
                    if (s1.ToLower().IndexOf(excludeVal.ToLower()) > 0)
                    {
                        break;
                    }
                    if (s1.ToLower().IndexOf(findVal.ToLower()) > 0)
                    {
                        s = fixupSingleRedirectLink(s1);
                        // "</a>" starts at a, so a + 3 is its last '>'. The loop increment then
                        // moves on to the character after the anchor.
                        index = a + 3;
                    }
                    break;
                }
            }
            newHtmlBizRule.Append(s);
        }
        
        // This appends whatever the loop did not reach. For HTML shorter than 4 characters the
        // loop never runs, so the whole string is copied.
        newHtmlBizRule.Append(htmlBizRule.Substring(index, htmlBizRule.Length - index));
        return newHtmlBizRule.ToString();
    }
    
    
    /// <summary> Accessor method to get the result set's table, which is a
    /// {@link FeatureMetaData:FeatureMetaData}-{@link FeatureRow:FeatureValues}
    /// tabular result, or <code>null</code> if there is no such table.
    /// 
    /// </summary>
    /// <returns> null or the result set's table.
    /// </returns>
    virtual public Table Table
    {
        get
        {
            return table;
        }
        
    }
    /// <summary> Accessor method to get the result sets's voiceover.
    /// 
    /// </summary>
    /// <returns> null if this ResultSet is not voiceoverable
    /// </returns>
    virtual public Voiceover Voiceover
    {
        get
        {
            return voiceover;
        }
        
    }
    /// <summary> Accessor method to get the result sets's paging context, or
    /// <code>null</code> if there is no such paging content.
    /// 
    /// </summary>
    /// <seealso cref="PageContext">
    /// </seealso>
    virtual public PageContext PageContext
    {
        get
        {
            return pageContext;
        }
        
    }
    /// <summary> Accessor method to get the drill-downs associated with this
    /// ResultSet. This list represents the result summaries associated
    /// with this ResultSet and is used to provide the
    /// precise search within capabilities of an IPE system.
    /// <strong>This API is deprecated in favor of the DrillDown object
    /// returned by the @{link DrillDownPlus} method.</strong>
    /// </summary>
    virtual public TallyFeature[] DrillDown
    {
        get
        {
            // This returns an empty array rather than null when the service sent no drill-down.
            return DrillDownPlus == null ? new TallyFeature[0] : DrillDownPlus.TallyFeatures;
        }
        
    }
    /// <summary> Accessor method to get the computed DrillDown object
    /// for this ResultSet.
    /// </summary>
    virtual public com.zenteza.runtime.query.result.DrillDown DrillDownPlus
    {
        get
        {
            return drillDown;
        }
        
    }
    /// <summary> Accessor method to get the drill-sideways associated with this
    /// ResultSet.
    /// <strong>This API is deprecated in favor of the
    /// DrillSideways object returned by the @{link DrillSidewaysPlus}
    /// method.</strong>
    /// </summary>
    virtual public TallyFeature[] DrillSideways
    {
        get
        {
            // This returns an empty array rather than null when the service sent no
            // drill-sideways.
            return DrillSidewaysPlus == null ? new TallyFeature[0] : DrillSidewaysPlus.TallyFeatures;
        }
        
    }
    /// <summary> Accessor method to get the computed DrillDownSideways object
    /// for this ResultSet.
    /// 
    /// </summary>
    virtual public com.zenteza.runtime.query.result.DrillSideways DrillSidewaysPlus
    {
        get
        {
            return drillSideways;
        }
        
    }
    virtual public FeatureMetaData[] GroupByOptions
    {
        get
        {
            return viewByOptions;
        }
        
    }
    virtual public FeatureMetaData[] ViewByOptions
    {
        get
        {
            // ViewByOptions and GroupByOptions return the same array.
            return GroupByOptions;
        }
        
    }
    
    virtual public int GroupBySelected
    {
        get
        {
            return viewBySelected;
        }
        
    }
    
    /// <summary> Accessor method to get the currently selected group by
    /// operation.
    /// </summary>
    virtual public int ViewBySelected
    {
        get
        {
            return GroupBySelected;
        }
        
    }
    virtual public FeatureMetaData[] SummarizeByOptions
    {
        get
        {
            return summarizeByOptions;
        }
        
    }
    /// <summary> Accessor method to get the currently selecgted summarize by
    /// operation.
    /// </summary>
    virtual public int SummarizeBySelected
    {
        get
        {
            return summarizeBySelected;
        }
        
    }
    virtual public FeatureMetaData[] SearchByOptions
    {
        get
        {
            return searchByOptions;
        }
        
    }
    virtual public FeatureMetaData[] AddColumnOptions
    {
        get
        {
            return addColumnOptions;
        }
        
    }
    /// <summary> Accessor method to get feature options that can be used
    /// to refine this result
    /// </summary>
    /// <returns> list of Feature options that would be usable to precise
    /// search inside this result
    /// </returns>
    virtual public FeatureMetaData[] IrDrillDownOptions
    {
        get
        {
            return irDrillDownOptions;
        }
        
    }
    /// <summary> Accessor method to get the sort options.
    /// 
    /// </summary>
    /// <returns> list of options that can be sorted
    /// 
    /// </returns>
    virtual public SortFeature[] SortByOptions
    {
        get
        {
            return sortByOptions;
        }
        
    }
    /// <summary> The currently selected feature to sort by.  An invalid index
    /// (out of list range) indicates to take the default sort order.
    /// </summary>
    virtual public int SortBySelected
    {
        get
        {
            return sortBySelected;
        }
        
    }
    /// <summary> Accessor method to get the list of highlight terms containing
    /// the terms that matched in a query. Can be empty if highlighting
    /// is not enabled on the connector.
    /// 
    /// </summary>
    virtual public System.String[] HighlightTerms
    {
        get
        {
            return hiliteTerms;
        }
        
    }
    /// <summary> Accessor method to get the response headers that were sent from
    /// the origin server.  Currently, no response headers are sent back
    /// from IPE
    /// 
    /// </summary>
    /// <returns> List of response headers, currently null.
    /// 
    /// </returns>
    virtual public Hashtable ResponseHeaders
    {
        get
        {
            return responseHeaders;
        }
        
    }
    
    /// <summary> Get and Set the generic user-defined data for each result table.</summary>
    virtual public System.Object UserData
    {
        get
        {
            return userData;
        }
        
        set
        {
            userData = value;
        }
        
    }
    /// <summary> Accessor method to get the non-null QA hooks associated with this
    /// ResultSet.
    /// </summary>
    virtual public Hashtable Hooks
    {
        get
        {
            return hooks;
        }
        
    }
    protected internal Query resolved;
    protected internal int rank;
    protected internal int flags;
    protected internal System.String identifier;
    protected internal System.String label;
    protected internal System.String type;
    protected internal System.String subType;
    protected internal System.String htmlBizRule;
    protected internal System.String htmlBizRuleTitle;
    protected internal Table table;
    protected internal Voiceover voiceover;
    protected internal PageContext pageContext;
    protected internal DrillDown drillDown;
    protected internal DrillSideways drillSideways;
    protected internal FeatureMetaData[] viewByOptions;
    protected internal FeatureMetaData[] summarizeByOptions;
    protected internal FeatureMetaData[] searchByOptions;
    protected internal FeatureMetaData[] addColumnOptions;
    protected internal FeatureMetaData[] irDrillDownOptions;
    protected internal int viewBySelected;
    protected internal int summarizeBySelected;
    protected internal SortFeature[] sortByOptions;
    protected internal int sortBySelected;
    protected internal System.String[] hiliteTerms;
    protected internal Hashtable responseHeaders;
    protected internal System.Object userData;
    protected internal System.String htmlBizRuleJavaScriptFunctionCall;
    protected internal Hashtable hooks;
    
    protected internal ResultSet(com.zenteza.www._2003._11.oneStep.encodedTypes.ResultSet resultSet)
    {
        // With no service object, option arrays are empty, selected indices are -1 (none selected)
        // and hiliteTerms is empty. resolved, table, label, drill objects, hooks and
        // responseHeaders stay null, and rank and flags stay 0.
        if (resultSet == null)
        {
            viewByOptions = addColumnOptions = searchByOptions = summarizeByOptions = irDrillDownOptions = new FeatureMetaData[0];
            sortByOptions = new SortFeature[0];
            viewBySelected = summarizeBySelected = sortBySelected = - 1;
            hiliteTerms = new System.String[0];
            return ;
        }
        
        resolved = new Query(resultSet.queryInfo);
        
        rank = resultSet.rank;
        flags = resultSet.flags;
        identifier = resultSet.domain;
        type = resultSet.queryType;
        subType = resultSet.querySubType;
        htmlBizRule = resultSet.htmlBizRule;
        htmlBizRuleTitle = resultSet.htmlBizRuleTitle;
        
        // These locals share the field names, so each assignment goes through this.
        com.zenteza.www._2003._11.oneStep.encodedTypes.Table table = resultSet.table;
        if (table != null)
        {
            this.table = new com.zenteza.runtime.query.result.Table(table);
            // The label comes only from the table, so a set without a table has a null label.
            label = table.label;
        }
        
        com.zenteza.www._2003._11.oneStep.encodedTypes.Voiceover voiceover = resultSet.voiceover;
        if (voiceover != null)
            this.voiceover = new com.zenteza.runtime.query.result.Voiceover(voiceover);
        
        com.zenteza.www._2003._11.oneStep.encodedTypes.PageContext pageContext = resultSet.pageContext;
        if (pageContext != null)
            this.pageContext = new com.zenteza.runtime.query.result.PageContext(pageContext);
        
        com.zenteza.www._2003._11.oneStep.encodedTypes.DrillDown drillDown = resultSet.drillDown;
        if (drillDown != null)
            this.drillDown = new com.zenteza.runtime.query.result.DrillDown(drillDown);
        
        com.zenteza.www._2003._11.oneStep.encodedTypes.DrillSideways drillSideways = resultSet.drillSideways;
        if (drillSideways != null)
            this.drillSideways = new com.zenteza.runtime.query.result.DrillSideways(drillSideways);
        
        assignFeatureOptions(resultSet.featureOptions);
        
        SortBy sb = resultSet.sortBy;
        // A missing SortBy gives -1, which is outside any option list and so means the default
        // sort order.
        sortBySelected = (sb != null)?sb.selected:- 1;
        com.zenteza.www._2003._11.oneStep.encodedTypes.SortFeature[] sa = (sb != null)?sb.sortFeatures:null;
        sortByOptions = new SortFeature[(sa != null)?sa.Length:0];
        for (int i = 0; i < sortByOptions.Length; i++)
            sortByOptions[i] = new SortFeature(sa[i]);
        
        com.zenteza.www._2003._11.oneStep.encodedTypes.HiliteTerm ht = resultSet.hiliteTerm;
        if (ht != null)
            hiliteTerms = ht.terms;
        
        KeyValPair[] kvp_headers = resultSet.responseHeaders;
        if (kvp_headers != null)
        {
            responseHeaders = new Hashtable();
            for (int i = 0; i < kvp_headers.Length; i++)
            {
                KeyValPair kvp = kvp_headers[i];
                // If a header key repeats, the later value replaces the earlier one.
                responseHeaders[kvp.key] = kvp.value;
            }
        }
        KeyValPair[] kvp_hooks = resultSet.hooks;
        if (kvp_hooks != null)
        {
            hooks = new Hashtable();
            for (int i = 0; i < kvp_hooks.Length; i++)
            {
                KeyValPair kvp = kvp_hooks[i];
                // If a hook key repeats, the later value replaces the earlier one.
                hooks[kvp.key] = kvp.value;
            }
        }
    }
    
    /// <summary>
    /// One FeatureMetaData can land in several lists. The selected indices point into the filtered
    /// view-by and summarize-by lists, not into featureOptions. Example: flags [VIEW_BY, SEARCH_BY,
    /// VIEW_BY|VIEW_BY_SELECTED] give two view-by options with viewBySelected = 1, although the
    /// input index is 2.
    /// </summary>
    internal virtual void  assignFeatureOptions(com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureMetaData[] featureOptions)
    {
        if (featureOptions == null)
            featureOptions = new com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureMetaData[0];
        
        ArrayList viewByOptions1 = new ArrayList();
        ArrayList summarizedByOptions1 = new ArrayList();
        ArrayList searchOptions1 = new ArrayList();
        ArrayList addColumnOptions1 = new ArrayList();
        ArrayList irDrillDownOptions1 = new ArrayList();
        
        // -1 means nothing is selected. It is also how a second *_SELECTED entry is detected
        // below.
        viewBySelected = summarizeBySelected = - 1;
        
        for (int i = 0; i < featureOptions.Length; i++)
        {
            com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureMetaData x = featureOptions[i];
            FeatureMetaData fmd = new FeatureMetaData(x);
            int flags = fmd.getFlags();
            if ((flags & FeatureMetaData.Flags.VIEW_BY_OPTION) != 0)
                viewByOptions1.Add(fmd);
            if ((flags & FeatureMetaData.Flags.VIEW_BY_SELECTED) != 0)
            {
                // consistency check: VIEWSELECTED implies VIEWBY
                if ((flags & FeatureMetaData.Flags.VIEW_BY_OPTION) == 0)
                {
                    throw new WebServiceError("Inconsistent feature option: \"" + featureOptions[i].id + "\" [" + i + "] is VIEW_BY_SELECTED but not VIEW_BY_OPTION");
                }
                
                // consistency check: no more than one VIEW_BY_SELECTED
                if (viewBySelected != - 1)
                {
                    throw new WebServiceError("Inconsistent feature option: \"" + ((FeatureMetaData) viewByOptions1[viewBySelected]).Id + "\" [" + viewBySelected + "] and \"" + featureOptions[i].id + "\" [" + i + "] are both " + "VIEW_BY_SELECTED");
                }
                
                // The option was added just above, since the check above guarantees VIEW_BY_OPTION
                // is set, so Count - 1 is its index.
                viewBySelected = viewByOptions1.Count - 1;
            }
            if ((flags & FeatureMetaData.Flags.SUMMARIZE_BY_OPTION) != 0)
                summarizedByOptions1.Add(fmd);
            if ((flags & FeatureMetaData.Flags.SUMMARIZE_BY_SELECTED) != 0)
            {
                // consistency check: SUMMARIZEBYSELECTED implies SUMMARIZEBY
                if ((flags & FeatureMetaData.Flags.SUMMARIZE_BY_OPTION) == 0)
                {
                    throw new WebServiceError("Inconsistent feature option: \"" + featureOptions[i].id + "\" [" + i + "] is SUMMARIZE_BY_SELECTED but not SUMMARIZE_BY_OPTION");
                }
                
                // consistency check: no more than one SUMMARIZEBYSELECTED
                if (summarizeBySelected != - 1)
                {
                    throw new WebServiceError("Inconsistent feature option: \"" + ((FeatureMetaData) summarizedByOptions1[summarizeBySelected]).Id + "\" [" + summarizeBySelected + "] and \"" + featureOptions[i].id + "\" [" + i + "] are both " + "SUMMARIZE_BY_SELECTED");
                }
                
                // The option was added just above, since the check above guarantees
                // SUMMARIZE_BY_OPTION is set, so Count - 1 is its index.
                summarizeBySelected = summarizedByOptions1.Count - 1;
            }
            if ((flags & FeatureMetaData.Flags.SEARCH_BY_OPTION) != 0)
                searchOptions1.Add(fmd);
            if ((flags & FeatureMetaData.Flags.ADD_COLUMN_OPTION) != 0)
                addColumnOptions1.Add(fmd);
            if ((flags & FeatureMetaData.Flags.IR_DRILL_DOWN_OPTION) != 0)
                irDrillDownOptions1.Add(fmd);
        }
        this.viewByOptions = (FeatureMetaData[]) viewByOptions1.ToArray(typeof(FeatureMetaData));
        this.summarizeByOptions = (FeatureMetaData[]) summarizedByOptions1.ToArray(typeof(FeatureMetaData));
        this.searchByOptions = (FeatureMetaData[]) searchOptions1.ToArray(typeof(FeatureMetaData));
        this.addColumnOptions = (FeatureMetaData[]) addColumnOptions1.ToArray(typeof(FeatureMetaData));
        this.irDrillDownOptions = (FeatureMetaData[]) irDrillDownOptions1.ToArray(typeof(FeatureMetaData));
    }
    /// <summary> Lists some ResultSet flags and whether they are renderable for
    /// a particular result set.
    /// 
    /// </summary>
    protected class Flags
    {
        /// <summary> Indicates that the result set is renderable as a widget whenever
        /// it is ranked greater than the main result set.
        /// </summary>
        public const int RENDER_SEARCH_WITHIN = 1;
        /// <summary> Indicates that the table of resutls can be rendered "per" page of
        /// feature rows from the knowledge catalog. It may be useful to render a
        /// widget that selects the sizes of a given page in the result set.
        /// </summary>
        public const int RENDER_PER_PAGE = 2;
        /// <summary> Indicates that the drill-sideways results can be rendered in a list
        /// of breadcrumb-ish links.
        /// </summary>
        public const int RENDER_DRILL_SIDEWAYS = 4;
        /// <summary> Indicates that the HTML business rule should use the redirect "touch"
        /// linking for analytics.
        /// </summary>
        public const int HTML_BUSINESS_RULE_LOG_CLICK_THROUGHS = 8;
        /// <summary> render the remove individual terms link on the breadcrumb
        /// </summary>
        public const int RENDER_REMOVE_INDIVIDUAL_TERMS = 16;
    }
}
}
