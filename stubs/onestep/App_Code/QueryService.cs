// OneStep search server stand-in. No OneStep server can be had, so this small ASP.NET web service
// answers the SDK's getSearchResult SOAP call (RPC/encoded) over the catalog beside it (catalog.txt):
// it reads the query state with the SDK's own Query, applies its command and constraints, and answers
// with the matching rows, tallies, paging, sort and feature options that it computes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using com.zenteza.runtime;
using com.zenteza.runtime.query;
using dc = com.zenteza.runtime.query.constraint;
using Summarized = com.zenteza.runtime.query.result.Summarized;
using ET = com.zenteza.www._2003._11.oneStep.encodedTypes;
using static com.zenteza.runtime.query.result.FeatureMetaData.BaseTypes;
using static com.zenteza.runtime.query.result.FeatureMetaData.Flags;

[WebService(Namespace = QueryService.NS)]
[WebServiceBinding(Name = "QueryServiceSoap", Namespace = QueryService.NS)]
public class QueryService : WebService
{
    public const string NS = "http://www.zenteza.com/2003/11/oneStep/";

    [WebMethod]
    [SoapRpcMethod(NS + "getSearchResult", RequestNamespace = NS, ResponseNamespace = NS)]
    public ET.SearchResult getSearchResult(string arg)
    {
        return new Search(arg).Answer();
    }
}

public class Search
{
    const int MAX_VALUES = 5;
    const string TAB = "category", ALL = "text";

    static readonly string[] Ids = { "name", "description", "category", "colour", "price", "year", "link" };
    static readonly string[] Labels = { "Name", "Description", "Category", "Colour", "Price", "Year", "Link" };
    static readonly int[] Types = { TEXT, TEXT, TEXT, TEXT, FLOAT, INT, LINK };
    static readonly string[] DefaultColumns = { "name", "category", "price", "link" };
    static readonly string[] Tallied = { "category", "colour", "price" };
    static readonly string[] SortOptions = { "name", "price", "year" };
    static readonly string[] GroupOptions = { "category", "colour", "year" }; // view by and summarize by
    static readonly double[] PriceBounds = { 0, 1, 3, 1000000 };
    static readonly string[] PriceLabels = { "Under 1", "1 to 3", "3 and over" };
    static List<object[]> catalog;

    readonly Query query;
    readonly dc.Conjunction constraints;

    // The page encodes the state in UTF-8, its defaultEncoding: the state is read and answered in the same.
    static Search()
    {
        Tools.DefaultEncoding = Encoding.UTF8;
    }

    public Search(string state)
    {
        query = new Query((Connector)null, state);
        constraints = query.Constraints;
    }

    static List<object[]> Catalog
    {
        get
        {
            if (catalog == null)
            {
                List<object[]> items = new List<object[]>();
                foreach (string line in File.ReadAllLines(Path.Combine(HttpRuntime.AppDomainAppPath, "catalog.txt")))
                {
                    if (line.StartsWith("#") || line.Trim().Length == 0)
                        continue;
                    string[] f = line.Split('\t');
                    ET.Link link = new ET.Link();
                    link.href = f[6];
                    link.featureValue = Value(f[0]);
                    link.baseType = TEXT;
                    items.Add(new object[] { f[0], f[1], f[2], f[3],
                        double.Parse(f[4], CultureInfo.InvariantCulture), int.Parse(f[5]), link });
                }
                catalog = items;
            }
            return catalog;
        }
    }

    static int Field(string id)
    {
        int f = Array.IndexOf(Ids, id);
        if (f < 0)
            throw new ArgumentException(id + ": no such feature in the catalog");
        return f;
    }

    // ---------------------------------------------------------------- commands

    void ApplyCommand()
    {
        string command = (string)query.getParam("command");
        if (command == "text")
        {
            string text = (string)query.getParam("attr1");
            string[] history = query.TextHistory;
            bool within = query.EnableSearchWithin && history.Length > 0;
            if (!within)
            {
                for (int i = constraints.Count - 1; i >= 0; i--)
                    if (First(i) is dc.Mentions)
                        constraints.RemoveAt(i);
                history = new string[0];
            }
            List<string> asked = new List<string>(history);
            asked.Add(text);
            query.TextHistory = asked.ToArray();
            List<string> words = new List<string>();
            foreach (string word in Words(text))
                if (!words.Contains(word))
                    words.Add(word);
            string[] searchBy = query.SearchByFeatures;
            if (words.Count > 0)
                constraints.Add(new dc.Disjunction(NewMentions(searchBy.Length == 1 ? searchBy[0] : ALL,
                    words, words.ConvertAll(w => w.ToLowerInvariant()))));
        }
        else if (command == "removeValue")
        {
            int d = int.Parse((string)query.getParam("attr1"));
            int k = int.Parse((string)query.getParam("attr2"));
            dc.Mentions mentions = First(d) as dc.Mentions;
            if (mentions == null)
                throw new ArgumentException("c" + d + " is not a Mentions constraint");
            List<string> labels = new List<string>(mentions.Labels), terms = new List<string>(mentions.Terms);
            labels.RemoveAt(k);
            terms.RemoveAt(k);
            if (terms.Count == 0)
                constraints.RemoveAt(d);
            else
                constraints[d] = new dc.Disjunction(NewMentions(Feature(mentions), labels, terms));
        }
    }

    dc.Constraint First(int disjunction)
    {
        dc.Disjunction d = (dc.Disjunction)constraints[disjunction];
        return d == null || d.Count == 0 ? null : (dc.Constraint)d[0];
    }

    static List<string> Words(string text)
    {
        List<string> words = new List<string>();
        int start = -1;
        for (int i = 0; i <= text.Length; i++)
        {
            bool letter = i < text.Length && char.IsLetterOrDigit(text[i]);
            if (letter && start < 0)
                start = i;
            else if (!letter && start >= 0)
            {
                words.Add(text.Substring(start, i - start));
                start = -1;
            }
        }
        return words;
    }

    // The Mentions state: type:flags;feature;op;shown words;search words;locations;term list.
    // The feature is the search-by feature, or ALL for the name and the description.
    static dc.Constraint NewMentions(string feature, List<string> shown, List<string> search)
    {
        string[] locations = new string[search.Count];
        for (int i = 0; i < locations.Length; i++)
            locations[i] = i.ToString();
        return dc.Constraint.newInstance("i:0;" + feature + ";:all;" + string.Join(",", shown.ToArray()) + ";"
            + string.Join(",", search.ToArray()) + ";" + string.Join(",", locations) + ";" + string.Join(" ", locations));
    }

    static string Feature(dc.Mentions mentions)
    {
        return mentions.ToString().Split(';')[1];
    }

    // ---------------------------------------------------------------- matching

    static bool Matches(dc.Constraint c, object[] item)
    {
        if (c is dc.Mentions)
        {
            string feature = Feature((dc.Mentions)c);
            List<string> words = Words((feature == ALL ? item[0] + " " + item[1] : (string)item[Field(feature)]).ToLowerInvariant());
            foreach (string term in ((dc.Mentions)c).Terms)
                if (!words.Contains(term))
                    return false;
            return true;
        }
        object x = item[Field(c.Id)];
        object v = c.Value;
        if (v is Summarized.Text)
        {
            bool listed = Array.IndexOf(((Summarized.Text)v).Strings, x.ToString()) >= 0;
            return c.getConstraintSubType().StartsWith(":n") ? !listed : listed;
        }
        if (v is Summarized.Float && c.Type.StartsWith("n"))
        {
            Summarized.Float range = (Summarized.Float)v;
            double d = Convert.ToDouble(x);
            bool low = c.Type == "n2" || c.Type == "n3" ? d >= range.Min : d > range.Min;
            bool high = c.Type == "n1" || c.Type == "n3" ? d <= range.Max : d < range.Max;
            return low && high;
        }
        throw new ArgumentException(c.ToString() + ": this kind of constraint is not served by the stand-in");
    }

    // Items that match every disjunction, less those on the feature left out (for its sideways tallies).
    List<object[]> Matching(string leaveOut)
    {
        List<object[]> found = new List<object[]>();
        foreach (object[] item in Catalog)
        {
            bool all = true;
            for (int i = 0; i < constraints.Count; i++)
            {
                if (First(i) == null || First(i).Id == leaveOut)
                    continue;
                bool any = false;
                foreach (dc.Constraint c in (dc.Disjunction)constraints[i])
                    any = any || Matches(c, item);
                all = all && any;
            }
            if (all)
                found.Add(item);
        }
        return found;
    }

    // ---------------------------------------------------------------- answer

    public ET.SearchResult Answer()
    {
        ApplyCommand();
        List<object[]> items = Matching(null);

        ET.ResultSet rs = new ET.ResultSet();
        rs.rank = 1;
        rs.flags = 1 | 2 | 4 | 16; // search within, per page, drill sideways, remove individual terms
        rs.domain = "main";
        rs.queryType = "zenteza:precise";
        rs.querySubType = "zenteza:table";

        com.zenteza.runtime.query.SortFeature sort = query.PrimarySortByFeature;
        if (sort != null)
        {
            int f = Field(sort.Id);
            bool descending = sort.DirectionValue == 0;
            items = Sorted(items, f, descending);
        }
        rs.sortBy = new ET.SortBy();
        rs.sortBy.selected = sort == null ? -1 : Array.IndexOf(SortOptions, sort.Id);
        rs.sortBy.sortFeatures = new ET.SortFeature[SortOptions.Length];
        for (int i = 0; i < SortOptions.Length; i++)
        {
            ET.SortFeature sf = new ET.SortFeature();
            sf.id = SortOptions[i];
            sf.label = Labels[Field(sf.id)];
            sf.direction = i == rs.sortBy.selected ? sort.DirectionValue : 1;
            rs.sortBy.sortFeatures[i] = sf;
        }

        string[] summarizeBy = query.SummarizeByFeatures;
        if (summarizeBy.Length == 0 && query.EnableAutoSummarize)
            summarizeBy = new string[] { FewestValues(items) };
        string group = summarizeBy.Length > 0 ? summarizeBy[0] : query.ViewByFeature;
        bool summarize = summarizeBy.Length > 0;
        List<List<object[]>> rows = new List<List<object[]>>();
        Dictionary<object, List<object[]>> groups = new Dictionary<object, List<object[]>>();
        foreach (object[] item in items)
        {
            object key = group == null ? (object)item : item[Field(group)];
            if (!groups.ContainsKey(key))
                rows.Add(groups[key] = new List<object[]>());
            groups[key].Add(item);
        }

        List<string> columns = new List<string>(DefaultColumns);
        columns.RemoveAll(id => summarize && Types[Field(id)] == LINK); // no links in summarized rows
        foreach (string added in query.AddColumnFeatures)
            if (!columns.Contains(added))
                columns.Add(Ids[Field(added)]);

        int perPage = query.RowsPerPage > 0 ? query.RowsPerPage : 10;
        int totalPages = (rows.Count + perPage - 1) / perPage;
        int page = Math.Max(0, Math.Min(query.PageNumber, totalPages - 1));
        int start = page * perPage, end = Math.Min(start + perPage, rows.Count);

        rs.table = new ET.Table();
        rs.table.label = items.Count + " items found";
        rs.table.featureMetaDatas = new ET.FeatureMetaData[columns.Count];
        for (int c = 0; c < columns.Count; c++)
            rs.table.featureMetaDatas[c] = Meta(columns[c], summarize && columns[c] != group ? SUMMARIZED : 0);
        rs.table.featureRows = new ET.FeatureRow[end - start];
        for (int r = start; r < end; r++)
        {
            ET.FeatureRow row = new ET.FeatureRow();
            row.featureValues = new ET.FeatureValue[columns.Count];
            for (int c = 0; c < columns.Count; c++)
                row.featureValues[c] = summarize && columns[c] != group
                    ? SummarizedValue(rows[r], Field(columns[c])) : Value(rows[r][0][Field(columns[c])]);
            rs.table.featureRows[r - start] = row;
        }

        rs.pageContext = new ET.PageContext();
        rs.pageContext.currentPage = page;
        rs.pageContext.totalPages = totalPages;
        rs.pageContext.startRow = rows.Count == 0 ? 0 : start + 1;
        rs.pageContext.endRow = end;
        rs.pageContext.totalRows = rows.Count;
        rs.pageContext.totalItems = items.Count;
        rs.pageContext.summarizationAttribute = summarize ? group : null;

        Tallies(rs);
        rs.featureOptions = FeatureOptions(columns, group, summarize);
        rs.queryInfo = ResolvedState();

        ET.SearchResult result = new ET.SearchResult();
        result.resultSets = new ET.ResultSet[] { rs };
        return result;
    }

    static List<object[]> Sorted(List<object[]> items, int f, bool descending)
    {
        List<object[]> sorted = new List<object[]>(items);
        sorted.Sort((a, b) =>
        {
            int cmp = Comparer.DefaultInvariant.Compare(a[f], b[f]);
            if (descending)
                cmp = -cmp;
            return cmp != 0 ? cmp : items.IndexOf(a) - items.IndexOf(b);
        });
        return sorted;
    }

    static ET.FeatureMetaData Meta(string id, int flags)
    {
        ET.FeatureMetaData meta = new ET.FeatureMetaData();
        meta.id = id;
        meta.label = Labels[Field(id)];
        meta.baseType = Types[Field(id)];
        meta.flags = flags | (meta.baseType == LINK ? LOG_CLICK_THROUGH : 0);
        return meta;
    }

    static ET.FeatureValue Value(object x)
    {
        if (x is ET.FeatureValue)
            return (ET.FeatureValue)x;
        if (x is double)
        {
            ET.FloatValue f = new ET.FloatValue();
            f.value = (double)x;
            return f;
        }
        if (x is int)
        {
            ET.IntValue i = new ET.IntValue();
            i.value = (int)x;
            return i;
        }
        ET.StringValue s = new ET.StringValue();
        s.value = (string)x;
        return s;
    }

    static List<object> Distinct(List<object[]> items, int f)
    {
        List<object> values = new List<object>();
        foreach (object[] item in items)
            if (!values.Contains(item[f]))
                values.Add(item[f]);
        return values;
    }

    // Auto-summarize: the summarize-by option with the fewest distinct values among the items, the first on a tie.
    static string FewestValues(List<object[]> items)
    {
        string fewest = null;
        int least = int.MaxValue;
        foreach (string id in GroupOptions)
        {
            int count = Distinct(items, Field(id)).Count;
            if (count < least)
            {
                fewest = id;
                least = count;
            }
        }
        return fewest;
    }

    static ET.FeatureValue SummarizedValue(List<object[]> group, int f)
    {
        List<object> values = Distinct(group, f);
        values.Sort(Comparer.DefaultInvariant.Compare);
        if (Types[f] == FLOAT)
        {
            ET.SummarizedFloat sf = new ET.SummarizedFloat();
            sf.minValue = (double)values[0];
            sf.maxValue = (double)values[values.Count - 1];
            return sf;
        }
        if (Types[f] == INT)
        {
            ET.SummarizedInt si = new ET.SummarizedInt();
            si.minValue = (int)values[0];
            si.maxValue = (int)values[values.Count - 1];
            return si;
        }
        ET.SummarizedText st = new ET.SummarizedText();
        st.strings = values.ConvertAll(v => (string)v).ToArray();
        return st;
    }

    // Drill-down: the tab feature and the features not yet constrained; drill-sideways: the constrained
    // ones. Each feature's values are tallied over the items that match every other feature's constraints.
    void Tallies(ET.ResultSet rs)
    {
        List<ET.TallyFeature> down = new List<ET.TallyFeature>(), sideways = new List<ET.TallyFeature>();
        string expand = (string)query.getParam("command") == "expandDrillDown" ? (string)query.getParam("attr1") : null;
        foreach (string id in Tallied)
        {
            List<object[]> items = Matching(id);
            ET.TallyFeature tf = new ET.TallyFeature();
            tf.id = id;
            tf.label = Labels[Field(id)];
            tf.baseType = Types[Field(id)];
            tf.flags = TALLIED | REFINE_SHOW_COUNTS | (id == TAB ? TAB_FEATURE : 0);

            List<KeyValuePair<ET.TallyFeatureValue, dc.Constraint>> candidates = new List<KeyValuePair<ET.TallyFeatureValue, dc.Constraint>>();
            if (tf.baseType == FLOAT)
            {
                for (int i = 0; i < PriceLabels.Length; i++)
                {
                    ET.SummarizedFloat range = new ET.SummarizedFloat();
                    range.minValue = PriceBounds[i];
                    range.maxValue = PriceBounds[i + 1];
                    candidates.Add(TallyValue(id, range, "n2", "", PriceLabels[i], new Summarized.Float(range.minValue, range.maxValue)));
                }
            }
            else
            {
                List<string> distinct = Distinct(items, Field(id)).ConvertAll(v => (string)v);
                distinct.Sort(StringComparer.Ordinal);
                foreach (string v in distinct)
                    candidates.Add(TallyValue(id, Value(v), "e", ":eq", null, v));
            }

            List<ET.TallyFeatureValue> values = new List<ET.TallyFeatureValue>();
            foreach (KeyValuePair<ET.TallyFeatureValue, dc.Constraint> candidate in candidates)
            {
                ET.TallyFeatureValue v = candidate.Key;
                foreach (object[] item in items)
                    if (Matches(candidate.Value, item))
                        v.tallyCount++;
                bool matched = constraints.matches(candidate.Value);
                if (matched)
                    tf.constrainedValue = v;
                if (v.tallyCount > 0 && (!matched || id == TAB))
                    values.Add(v); // the tabs show every value, the breadcrumb the other values
            }
            if (tf.baseType != FLOAT)
                values = Sorted(values);
            if (values.Count > MAX_VALUES && expand != id)
            {
                values.RemoveRange(MAX_VALUES, values.Count - MAX_VALUES);
                tf.flags |= MAX_VALUES_EXCEEDED;
            }
            tf.values = values.ToArray();
            bool constrained = false;
            for (int i = 0; i < constraints.Count; i++)
                constrained = constrained || (First(i) != null && First(i).Id == id);
            if (!constrained || id == TAB)
                down.Add(tf);
            if (constrained)
                sideways.Add(tf);
        }
        rs.drillDown = new ET.DrillDown();
        rs.drillDown.tallyFeatures = down.ToArray();
        rs.drillSideways = new ET.DrillSideways();
        rs.drillSideways.tallyFeatures = sideways.ToArray();
    }

    // Most frequent first; values of equal count keep their order.
    static List<ET.TallyFeatureValue> Sorted(List<ET.TallyFeatureValue> values)
    {
        List<ET.TallyFeatureValue> sorted = new List<ET.TallyFeatureValue>(values);
        sorted.Sort((a, b) => a.tallyCount != b.tallyCount ? b.tallyCount - a.tallyCount : values.IndexOf(a) - values.IndexOf(b));
        return sorted;
    }

    // A tally value and the constraint that it makes, as the SDK makes it from the value.
    static KeyValuePair<ET.TallyFeatureValue, dc.Constraint> TallyValue(string id, ET.FeatureValue value, string type, string op, string label, object clientValue)
    {
        ET.TallyFeatureValue v = new ET.TallyFeatureValue();
        v.featureValue = value;
        v.constraintType = type;
        v.constraintOp = op;
        v.label = label;
        return new KeyValuePair<ET.TallyFeatureValue, dc.Constraint>(v, dc.Constraint.newInstance(type, op, id, clientValue, label));
    }

    static ET.FeatureMetaData[] FeatureOptions(List<string> columns, string group, bool summarize)
    {
        List<ET.FeatureMetaData> options = new List<ET.FeatureMetaData>();
        foreach (string id in Ids)
        {
            int flags = 0;
            if (Array.IndexOf(GroupOptions, id) >= 0)
            {
                flags |= VIEW_BY_OPTION | SUMMARIZE_BY_OPTION;
                if (id == group)
                    flags |= summarize ? SUMMARIZE_BY_SELECTED : VIEW_BY_SELECTED;
            }
            if (Array.IndexOf(DefaultColumns, id) < 0)
                flags |= ADD_COLUMN_OPTION;
            if (id == "name" || id == "description")
                flags |= SEARCH_BY_OPTION;
            if (flags != 0)
                options.Add(Meta(id, flags));
        }
        return options.ToArray();
    }

    // The resolved state: the incoming parameters after applying them, less the command and the history of the request.
    ET.KeyValPair[] ResolvedState()
    {
        List<ET.KeyValPair> pairs = new List<ET.KeyValPair>();
        foreach (string pair in query.State.Split('&'))
        {
            string[] kv = pair.Split(new char[] { '=' }, 2);
            string key = Tools.urlDecode(kv[0]);
            if (Array.IndexOf(new string[] { "command", "attr1", "attr2", "dq", "dv" }, key) >= 0)
                continue;
            ET.KeyValPair p = new ET.KeyValPair();
            p.key = key;
            p.value = kv.Length > 1 ? Tools.urlDecode(kv[1]) : "";
            pairs.Add(p);
        }
        return pairs.ToArray();
    }
}
