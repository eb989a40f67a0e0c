<%@ Page Language="C#" EnableSessionState="True" %>
<%@ Import Namespace="com.zenteza.onestep.beans" %>
<%@ Import Namespace="com.zenteza.onestep.exception" %>
<%@ Import Namespace="com.zenteza.runtime.query" %>
<%@ Import Namespace="com.zenteza.runtime.query.result" %>
<script runat="server">
    // The query file: starts the layouts web library for each request and renders what it prepares.
    Exception error;
    QueryResult result;
    ResultSet rs;
    Query resolved;
    VoiceOver voice;
    DrillDownTabs tabs;
    Breadcrumb crumbs;
    string state = "";

    void Page_Load(object sender, EventArgs e)
    {
        try
        {
            QueryHandler handler = new QueryHandler();
            if (!handler.initializeWithPageContext(Context))
            {
                Response.End(); // the response is already a redirect
                return;
            }
            handler.execute();
            result = (QueryResult)Session["queryResultRqst"];
            resolved = (Query)Session["queryRqst"];
            voice = (VoiceOver)Session["voiceOverRqst"];
            tabs = (DrillDownTabs)Session["drillDownTabsRqst"];
            crumbs = (Breadcrumb)Session["breadcrumbsRqst"];
            rs = result.MainResultSet;
            if (rs != null)
                state = rs.ResolvedQueryState;
        }
        catch (System.Threading.ThreadAbortException)
        {
            throw;
        }
        catch (Exception ex)
        {
            error = ex;
        }
    }

    static string H(object s)
    {
        return HttpUtility.HtmlEncode(s == null ? "" : s.ToString());
    }

    // A link that carries the resolved state and one change. QueryHandler decodes each value once more.
    string Link(string text, params string[] change)
    {
        string href = "query.aspx?ip_state=" + HttpUtility.UrlEncode(state);
        for (int i = 0; i < change.Length; i += 2)
            href += "&" + change[i] + "=" + HttpUtility.UrlEncode(HttpUtility.UrlEncode(change[i + 1]));
        return "<a href=\"" + H(href) + "\">" + text + "</a>";
    }

    // Calendar fields 0 to 5: year, month, day, hour, minute, second.
    static string Date(com.zenteza.runtime.Calendar c)
    {
        string s = "";
        for (int f = 0; f < 6 && c.IsSet(f); f++)
            s += (f == 0 ? "" : f < 3 ? "-" : f == 3 ? " " : ":") + c.Get(f);
        return s;
    }

    // clickThrough: the start of the query.aspx link that logs a click on a link value whose feature asks it.
    static string Show(ValueHandler h, string clickThrough = null)
    {
        if (h.IsNull)
            return "";
        TallyValueHandler t = h as TallyValueHandler;
        if (t != null && t.ConstraintLabel != null)
            return H(t.ConstraintLabel);
        return Show(h.Value, h.ShouldEscape, clickThrough);
    }

    static string Show(ValueHandler.BaseValue v, bool escape, string clickThrough = null)
    {
        if (v.IsNull)
            return "";
        ArrayList parts = new ArrayList();
        if (v is ValueHandler.BooleanValue)
        {
            ValueHandler.BooleanValue b = (ValueHandler.BooleanValue)v;
            if (!v.IsSummarized)
                return b.Value.ToString();
            if (b.SummarizedHasTrue) parts.Add("True");
            if (b.SummarizedHasFalse) parts.Add("False");
        }
        else if (v is ValueHandler.DateTimeValue)
        {
            ValueHandler.DateTimeValue d = (ValueHandler.DateTimeValue)v;
            return v.IsSummarized ? Date(d.SummarizedMin) + " - " + Date(d.SummarizedMax) : Date(d.Value);
        }
        else if (v is ValueHandler.FloatValue)
        {
            ValueHandler.FloatValue f = (ValueHandler.FloatValue)v;
            return v.IsSummarized ? f.SummarizedMin + " - " + f.SummarizedMax : f.Value.ToString();
        }
        else if (v is ValueHandler.IntValue)
        {
            ValueHandler.IntValue i = (ValueHandler.IntValue)v;
            return v.IsSummarized ? i.SummarizedMin + " - " + i.SummarizedMax : i.Value.ToString();
        }
        else if (v is ValueHandler.TextValue)
        {
            ValueHandler.TextValue s = (ValueHandler.TextValue)v;
            if (!v.IsSummarized)
                return escape ? ValueHandler.escapeHTML(s.Value) : s.Value;
            parts.AddRange(s.SummarizedValues);
        }
        else if (v is ValueHandler.TextExtractValue)
        {
            ValueHandler.TextExtractValue x = (ValueHandler.TextExtractValue)v;
            if (!v.IsSummarized)
            {
                string text = "";
                foreach (TextExtract.Span span in x.Value.Spans)
                    text += span.Atts == TextExtract.Atts.WORD ? "<b>" + span.Text + "</b>" : span.Text;
                return text;
            }
            parts.AddRange(x.SummarizedValues);
        }
        else if (v is ValueHandler.TaxonomyValue)
        {
            ValueHandler.TaxonomyValue x = (ValueHandler.TaxonomyValue)v;
            if (!v.IsSummarized)
                return H(string.Join(" > ", x.Components));
            parts.AddRange(x.SummarizedValues);
        }
        else if (v is ValueHandler.LinkValue)
        {
            ValueHandler.LinkValue l = (ValueHandler.LinkValue)v;
            if (!v.IsSummarized)
                return "<a href=\"" + H(l.IsLogClickThrough && clickThrough != null ? clickThrough + HttpUtility.UrlEncode(l.Href) : l.Href)
                    + "\">" + Show(l.Anchor) + "</a>";
            parts.AddRange(l.SummarizedValues);
        }
        else if (v is ValueHandler.ImageUrlValue)
        {
            ValueHandler.ImageUrlValue m = (ValueHandler.ImageUrlValue)v;
            if (!v.IsSummarized)
                return "<img src=\"" + H(m.Src) + "\" alt=\"" + H(m.Alt) + "\">";
            parts.AddRange(m.SummarizedValues);
        }
        else
            return escape ? ValueHandler.escapeHTML(v.Object.ToString()) : v.Object.ToString();
        string shown = "";
        foreach (object part in parts)
            shown += (shown.Length > 0 ? ", " : "") + (part is string ? part : Show((ValueHandler.BaseValue)part, escape, clickThrough));
        return shown;
    }
</script>
<html>
<head><meta charset="utf-8"><title>OneStep query</title></head>
<body>
<form method="get" action="query.aspx">
  <input type="text" name="ip_text" value="">
  <label><input type="checkbox" name="ip_searchWithin" value="on"> search within</label>
  <select name="ip_searchBy">
    <option value="-">all features</option>
    <% if (rs != null) foreach (FeatureMetaData option in rs.SearchByOptions) { %><option value="<%= H(option.Id) %>"><%= H(option.Label) %></option><% } %>
  </select>
  <input type="hidden" name="ip_state" value="<%= H(state) %>">
  <input type="submit" value="Search">
</form>
<% if (error != null) { %>
<h2>Error</h2>
<p id="error"><%= H(error.Message) %></p>
<p><%= H(LayoutsException.getDescription(error)) %></p>
<p><%= LayoutsException.getHtmlStackTrace(error) %></p>
<% } else if (rs != null) { %>
<div id="voiceover">
  <% if (voice.YouAsked.Length > 0) { %><p>You asked: <%= H(voice.YouAsked) %><% if (voice.YouAskedWithin.Length > 0) { %> within <%= Prose.getFormattedStringArray(Array.ConvertAll(voice.YouAskedWithin, s => H(s)), "and", ", ") %><% } %></p><% } %>
  <% foreach (VoiceOver.Item item in voice.YouChanged) { %><p>You changed: <%= H(item.Label) %> <%= Show(item.ValueHandler) %></p><% } %>
  <% foreach (VoiceOver.Item item in voice.YouRelaxed) { %><p>You relaxed: <%= H(item.Label) %> <%= Show(item.ValueHandler) %></p><% } %>
  <% if (voice.YouRemoved != null) { %><p>You removed: <%= H(voice.YouRemoved) %></p><% } %>
  <% if (voice.Page != null) { %><p>Page: <%= H(voice.Page) %></p><% } %>
  <% if (voice.PerPage != null) { %><p>Per page: <%= H(voice.PerPage) %></p><% } %>
  <% if (voice.SortBy != null) { %><p>Sorted by: <%= H(voice.SortBy) %> <%= voice.DirectSortBy == 0 ? "descending" : "ascending" %></p><% } %>
  <% if (voice.ViewBy != null) { %><p>Viewed by: <%= H(voice.ViewBy) %></p><% } %>
</div>
<div id="tabs">
  <% TallyValueHandler active = tabs.ActiveTabValue; %>
  <%= tabs.IsAllTabOn ? "<b>All (" + tabs.AllTabTallyCount + ")</b>" : Link("All (" + tabs.AllTabTallyCount + ")", "ip_relax", active.Constraint.ToString()) %>
  <% foreach (TallyValueHandler tab in tabs.Tabs) { string shown = Show(tab) + " (" + tab.TallyCount + ")"; %>
    | <%= tab.MatchesConstraint ? "<b>" + shown + "</b>"
        : active == null ? Link(shown, "ip_constrain", tab.Constraint.ToString())
        : Link(shown, "ip_relax", active.Constraint.ToString(), "ip_constrain", tab.Constraint.ToString()) %>
  <% } %>
</div>
<ul id="breadcrumb">
  <% foreach (Breadcrumb.Item item in crumbs.Items) { string constraint = item.Values[0].Constraint.ToString(); %>
  <li><%= H(item.Label) %>
    <% foreach (TallyValueHandler v in item.Values) { %>
      <% if (item.IsRemoveIndividualTerms) { string term = v.Value.Object.ToString(); %>
        <%= H(term) %> <%= Link("[remove " + H(term) + "]", "ip_textRemoveTerm", constraint + "//" + term + "//" + term) %>
      <% } else if (v.MatchesConstraint) { %>
        <b><%= Show(v) %></b>
      <% } else { %>
        <%= Link(Show(v) + " (" + v.TallyCount + ")", "ip_relax", constraint, "ip_constrain", v.Constraint.ToString()) %>
      <% } %>
    <% } %>
    <%= Link("[relax]", "ip_relax", constraint) %>
  </li>
  <% } %>
</ul>
<div id="drilldown">
  <% foreach (TallyFeature feature in rs.DrillDown) { if (feature.IsTabFeature) continue; %>
  <h3><%= H(feature.Label) %></h3>
  <ul>
    <% foreach (TallyValueHandler v in new DrillDownList(resolved, feature, true).Values) { %>
    <li><%= v.MatchesConstraint ? "<b>" + Show(v) + "</b>" : Link(Show(v), "ip_constrain", v.Constraint.ToString()) %> (<%= v.TallyCount %>)</li>
    <% } %>
  </ul>
  <% if (feature.IsMaxValuesExceeded) { %><%= Link("more " + H(feature.Label), "ip_expandDrillDown", feature.Id) %><% } %>
  <% } %>
</div>
<% FeatureMetaData[] metas = rs.Table.FeatureMetaDatas; %>
<p><%= H(rs.Label) %>: rows <%= rs.PageContext.StartRow %> to <%= rs.PageContext.EndRow %> of <%= rs.PageContext.TotalRows %></p>
<table id="results" border="1">
  <tr><% foreach (FeatureMetaData meta in metas) { %><th><%= H(meta.Label) %></th><% } %></tr>
  <% for (int r = 0; r < rs.Table.FeatureRows.Length; r++) { object[] row = rs.Table.FeatureRows[r].FeatureValues; %>
  <tr><% for (int c = 0; c < metas.Length; c++) { %><td><%= Show(ValueHandler.CreateInstance(metas[c], row[c]),
    "query.aspx?ip_logNrow=" + r + "&ip_logFeatureId=" + HttpUtility.UrlEncode(metas[c].Id) + "&ip_logHref=") %></td><% } %></tr>
  <% } %>
</table>
<p id="pager">Page:
  <% for (int p = 0; p < rs.PageContext.TotalPages; p++) { %>
    <%= p == rs.PageContext.CurrentPage ? "<b>" + (p + 1) + "</b>" : Link((p + 1).ToString(), "ip_page", p.ToString()) %>
  <% } %>
  | Per page: <% foreach (int n in new int[] { 5, 10, 20 }) { %><%= Link(n.ToString(), "ip_perPage", n.ToString()) %> <% } %>
</p>
<p id="sort">Sort by:
  <% for (int i = 0; i < rs.SortByOptions.Length; i++) { com.zenteza.runtime.query.result.SortFeature s = rs.SortByOptions[i]; %>
    <%= Link(H(s.Label), "ip_sortBy", s.Id + "//1") %><%= i == rs.SortBySelected ? (s.DirectionValue == 0 ? " (descending)" : " (ascending)") : "" %>
  <% } %>
</p>
<p id="viewby">View by:
  <% for (int i = 0; i < rs.ViewByOptions.Length; i++) { %>
    <%= i == rs.ViewBySelected ? "<b>" + H(rs.ViewByOptions[i].Label) + "</b>" : Link(H(rs.ViewByOptions[i].Label), "ip_viewBy", rs.ViewByOptions[i].Id) %>
  <% } %>
  <%= Link("none", "ip_viewBy", "-") %>
</p>
<p id="summarizeby">Summarize by:
  <% for (int i = 0; i < rs.SummarizeByOptions.Length; i++) { %>
    <%= i == rs.SummarizeBySelected ? "<b>" + H(rs.SummarizeByOptions[i].Label) + "</b>" : Link(H(rs.SummarizeByOptions[i].Label), "ip_summarizeBy", rs.SummarizeByOptions[i].Id) %>
  <% } %>
  <%= Link("none", "ip_summarizeBy", "-") %>
  | <%= resolved.EnableAutoSummarize ? Link("auto-summarize off", "ip_autoSummarize", "0") : Link("auto-summarize", "ip_autoSummarize", "1") %>
</p>
<p id="columns">Columns:
  <% foreach (FeatureMetaData option in rs.AddColumnOptions) { %>
    <%= Array.IndexOf(resolved.AddColumnFeatures, option.Id) >= 0 ? Link("remove " + H(option.Label), "ip_removeColumn", option.Id) : Link("add " + H(option.Label), "ip_addColumn", option.Id) %>
  <% } %>
</p>
<% } %>
</body>
</html>
