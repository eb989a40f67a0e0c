/*
 * Builds raw service responses by hand from the encoded types and checks how QueryResult maps
 * them. The tests cover which result set becomes main, direct or other, and how page, sort and
 * query info carry over. They also check that each table value is typed by its column's metadata
 * and that tally values produce constraints. Another test checks how feature option flags fill the
 * view-by, summarize-by, add-column and search-by lists. No connection is made; every input comes
 * from the small builder helpers at the top. Inconsistent input is expected to make the
 * QueryResult constructor throw WebServiceError.
 */
using com.zenteza.runtime;
using com.zenteza.runtime.exception;
using Constraint = com.zenteza.runtime.query.constraint.Constraint;
using com.zenteza.runtime.query.result;
using Xunit;
using ET = com.zenteza.www._2003._11.oneStep.encodedTypes;

public class ResultTests
{
    /// <summary>
    /// Flag bits for metadata flags as these tests use them; the TallyFeature helper always ORs in
    /// TALLIED.
    /// </summary>
    const int SUMMARIZED = 64, TALLIED = 128;

    /// <summary>
    /// The label is the id in upper case, so "price" gets the label "PRICE".
    /// </summary>
    static ET.FeatureMetaData Meta(string id, int baseType, int flags)
    {
        ET.FeatureMetaData m = new ET.FeatureMetaData();
        m.id = id;
        m.label = id.ToUpper();
        m.baseType = baseType;
        m.flags = flags;
        return m;
    }

    static ET.StringValue Str(string s) { ET.StringValue v = new ET.StringValue(); v.value = s; return v; }
    /// <summary>
    /// comps holds date parts in order, so Date(2024, 5, 1) reads back through Calendar.Get(0),
    /// Get(1) and Get(2) as 2024, 5 and 1.
    /// </summary>
    static ET.DateTime Date(params int[] comps) { ET.DateTime d = new ET.DateTime(); d.comps = comps; return d; }
    /// <summary>
    /// Builds a text extract with one span of the given string, with atts set to 1.
    /// </summary>
    static ET.TextExtract Extract(string s) { ET.Span span = new ET.Span(); span.@string = s; span.atts = 1; ET.TextExtract x = new ET.TextExtract(); x.spans = new[] { span }; return x; }
    static ET.Taxonomy Tax(params string[] comps) { ET.Taxonomy t = new ET.Taxonomy(); t.comps = comps; return t; }
    /// <summary>
    /// The anchor is a string value, and the base type is 4, the type these tests use for string
    /// columns.
    /// </summary>
    static ET.Link Link(string href, string anchor) { ET.Link l = new ET.Link(); l.href = href; l.featureValue = Str(anchor); l.baseType = 4; return l; }
    static ET.ImageUrl Image(string src) { ET.ImageUrl i = new ET.ImageUrl(); i.src = src; i.alt = "alt"; return i; }

    /// <summary>
    /// Holds the constraint type and operator the mapped value later joins with a feature id in
    /// getConstraint; label may be null.
    /// </summary>
    static ET.TallyFeatureValue Tally(ET.FeatureValue value, int count, string type, string op, string label)
    {
        ET.TallyFeatureValue v = new ET.TallyFeatureValue();
        v.featureValue = value;
        v.tallyCount = count;
        v.constraintType = type;
        v.constraintOp = op;
        v.label = label;
        return v;
    }

    static ET.TallyFeature TallyFeature(string id, int baseType, int flags, ET.TallyFeatureValue constrained, params ET.TallyFeatureValue[] values)
    {
        ET.TallyFeature f = new ET.TallyFeature();
        f.id = id;
        f.label = id.ToUpper();
        f.baseType = baseType;
        // TALLIED is always added, so callers pass only the extra flags.
        f.flags = flags | TALLIED;
        f.constrainedValue = constrained;
        f.values = values;
        return f;
    }

    static ET.ResultSet ResultSet(int rank, string type, params ET.FeatureMetaData[] options)
    {
        ET.ResultSet rs = new ET.ResultSet();
        rs.rank = rank;
        rs.queryType = type;
        rs.featureOptions = options;
        return rs;
    }

    /// <summary>
    /// The sets keep the order given here; QueryResult decides which one is main.
    /// </summary>
    static ET.SearchResult Search(params ET.ResultSet[] sets)
    {
        ET.SearchResult result = new ET.SearchResult();
        result.resultSets = sets;
        return result;
    }

    [Fact]
    public void ASearchResultMapsToItsResultSets()
    {
        ET.ResultSet main = ResultSet(1, "zenteza:precise");
        ET.KeyValPair text = new ET.KeyValPair();
        text.key = "v0";
        text.value = "apple";
        main.queryInfo = new[] { text };
        // The test expects flags 16 | 8 to set IsRemoveIndividualTerms on the mapped set.
        main.flags = 16 | 8;
        main.htmlBizRule = "<a href=\"/redirect.html\">Sale</a> <a href=\"?redirect&tid=N1r7&feature=f&target=t\">Go</a>";
        main.voiceover = new ET.Voiceover();
        main.voiceover.stopwords = new[] { "the" };
        main.pageContext = new ET.PageContext();
        main.pageContext.currentPage = 1;
        main.pageContext.totalPages = 3;
        main.pageContext.startRow = 11;
        main.pageContext.endRow = 20;
        main.pageContext.totalRows = 25;
        main.pageContext.totalItems = 30;
        main.pageContext.summarizationAttribute = "colour";
        main.sortBy = new ET.SortBy();
        ET.SortFeature price = new ET.SortFeature();
        price.id = "price";
        price.label = "Price";
        price.direction = 0;
        main.sortBy.sortFeatures = new[] { price };
        main.sortBy.selected = 0;

        // Of the five sets, the precise one at index 1 becomes main and the single direct answer
        // goes to DirectResultSets. The remaining three become OtherResultSets ordered by rank 1,
        // 2, 3, although they arrive as 3, 1, 2.
        QueryResult result = new QueryResult(Search(ResultSet(3, "zenteza:imprecise"), main,
            ResultSet(2, "zenteza:direct answer"), ResultSet(1, "zenteza:precise"), ResultSet(2, "zenteza:imprecise")));

        ResultSet rs = result.MainResultSet;
        Assert.Same(result.ResultSets[1], rs);
        Assert.Equal(new[] { "apple" }, rs.ResolvedQuery.TextHistory);
        // The queryInfo pair v0=apple becomes the text history and also appears in the resolved
        // state string.
        Assert.Contains("v0=apple", rs.ResolvedQueryState);
        Assert.True(rs.IsRemoveIndividualTerms);
        Assert.Single(result.DirectResultSets);
        Assert.True(result.DirectResultSets[0].IsDirectAnswer);
        Assert.Equal(new[] { 1, 2, 3 }, System.Array.ConvertAll(result.OtherResultSets, r => r.Rank));
        Assert.Equal(new[] { 1, 3, 11, 20, 25, 30 }, new[] { rs.PageContext.CurrentPage, rs.PageContext.TotalPages,
            rs.PageContext.StartRow, rs.PageContext.EndRow, rs.PageContext.TotalRows, rs.PageContext.TotalItems });
        Assert.Equal("colour", rs.PageContext.SummarizationAttribute.Id);
        Assert.Equal("Price", rs.SortByOptions[rs.SortBySelected].Label);
        Assert.Equal(0, rs.SortByOptions[0].DirectionValue);
        // With no redirect in the result, RedirectLocation is the empty string rather than null.
        Assert.Equal("", result.RedirectLocation);
        Assert.Empty(rs.DrillDown);
        Assert.Empty(rs.DrillSideways);
        // Links starting with ?redirect become a call built from this prefix with three quoted
        // arguments: '7' from tid=N1r7, then the feature and target values. The plain
        // /redirect.html link is left unchanged.
        rs.HtmlBizRuleJavaScriptFunctionCall = "go(";
        Assert.Equal("<a href=\"/redirect.html\">Sale</a> <a href=\"go('7', 'f', 't')\">Go</a>", rs.HtmlBizRule);
        // Changing the mapped stopwords leaves the raw response untouched, so Voiceover holds its
        // own array.
        rs.Voiceover.Stopwords[0] = "a";
        Assert.Equal("the", main.voiceover.stopwords[0]);
        // A result set with a null query type is neither direct navigation nor a direct answer.
        ResultSet untyped = new QueryResult(Search(ResultSet(2, null))).OtherResultSets[0];
        Assert.False(untyped.IsDirectNav || untyped.IsDirectAnswer);
    }

    [Fact]
    public void TableValuesAreTypedByTheirMetaData()
    {
        ET.ResultSet main = ResultSet(1, "zenteza:precise");
        main.table = new ET.Table();
        // Base types 0 to 8 appear once as single values and once with SUMMARIZED, followed by a
        // tallied column and one that receives a NullValue. Row values line up with these 20
        // columns by index.
        main.table.featureMetaDatas = new[] {
            Meta("instock", 0, 0), Meta("made", 1, 0), Meta("price", 2, 0), Meta("year", 3, 0), Meta("name", 4, 0),
            Meta("extract", 5, 0), Meta("aisle", 6, 0), Meta("page", 7, 0), Meta("picture", 8, 0),
            Meta("prices", 2, SUMMARIZED), Meta("years", 3, SUMMARIZED), Meta("names", 4, SUMMARIZED),
            Meta("dates", 1, SUMMARIZED), Meta("stock", 0, SUMMARIZED), Meta("aisles", 6, SUMMARIZED),
            Meta("pages", 7, SUMMARIZED), Meta("pictures", 8, SUMMARIZED), Meta("extracts", 5, SUMMARIZED),
            Meta("colour", 4, TALLIED), Meta("missing", 4, 0) };
        ET.BooleanValue b = new ET.BooleanValue(); b.value = true;
        ET.FloatValue f = new ET.FloatValue(); f.value = 2.5;
        ET.IntValue i = new ET.IntValue(); i.value = 2024;
        ET.SummarizedFloat sf = new ET.SummarizedFloat(); sf.minValue = 1; sf.maxValue = 3;
        ET.SummarizedInt si = new ET.SummarizedInt(); si.minValue = 2022; si.maxValue = 2024;
        // The test expects flag 262144 on summarized text to set IsTruncated.
        ET.SummarizedText st = new ET.SummarizedText(); st.strings = new[] { "a", "b" }; st.flags = 262144;
        ET.SummarizedDateTime sd = new ET.SummarizedDateTime(); sd.minValue = Date(2022); sd.maxValue = Date(2024, 12);
        ET.SummarizedBool sb = new ET.SummarizedBool(); sb.hasTrue = true;
        ET.SummarizedTaxonomy sx = new ET.SummarizedTaxonomy(); sx.taxonomies = new[] { Tax("Food"), Tax("Drink") };
        ET.SummarizedLink sl = new ET.SummarizedLink(); sl.links = new[] { Link("http://a/", "a") };
        ET.SummarizedImageUrl sp = new ET.SummarizedImageUrl(); sp.imageUrls = new[] { Image("a.png") };
        ET.SummarizedTextExtract se = new ET.SummarizedTextExtract(); se.extracts = new[] { Extract("x") };
        ET.FeatureRow row = new ET.FeatureRow();
        row.featureValues = new ET.FeatureValue[] { b, Date(2024, 5, 1), f, i, Str("apple"), Extract("red"), Tax("Food", "Fruit"),
            Link("file://c:/page.html", "home"), Image("apple.png"), sf, si, st, sd, sb, sx, sl, sp, se,
            Tally(Str("Red"), 4, "e", ":eq", null), new ET.NullValue() };
        main.table.featureRows = new[] { row };

        Table table = new QueryResult(Search(main)).MainResultSet.Table;
        object[] v = table.FeatureRows[0].FeatureValues;

        Assert.Equal(true, v[0]);
        Assert.Equal(new[] { 2024, 5, 1 }, new[] { ((Calendar)v[1]).Get(0), ((Calendar)v[1]).Get(1), ((Calendar)v[1]).Get(2) });
        Assert.Equal(2.5, v[2]);
        Assert.Equal(2024, v[3]);
        Assert.Equal("apple", v[4]);
        Assert.Equal("red", ((TextExtract)v[5]).Spans[0].Text);
        Assert.Equal(new[] { "Food", "Fruit" }, ((Taxonomy)v[6]).Components);
        Assert.Equal("file:///c|/page.html", ((Link)v[7]).Href);
        Assert.Equal("home", ((Link)v[7]).Anchor);
        Assert.Equal("apple.png", ((ImageUrl)v[8]).Src);
        // Summarized.Float and Summarized.Int compare by value, so fresh instances with the same
        // bounds are equal.
        Assert.Equal(new Summarized.Float(1, 3), v[9]);
        Assert.Equal(new Summarized.Int(2022, 2024), v[10]);
        Assert.Equal(new[] { "a", "b" }, ((Summarized.Text)v[11]).Strings);
        Assert.True(((Summarized.Text)v[11]).IsTruncated);
        Assert.Equal(12, ((Summarized.DateTime)v[12]).Max.Get(1));
        // Only hasTrue was set, so HasFalse stays false.
        Assert.True(((Summarized.Bool)v[13]).HasTrue && !((Summarized.Bool)v[13]).HasFalse);
        Assert.Equal(2, ((Summarized.Taxonomy)v[14]).Taxonomies.Length);
        Assert.Equal("http://a/", ((Summarized.Link)v[15]).Links[0].Href);
        Assert.Equal("a.png", ((Summarized.ImageUrl)v[16]).ImageUrls[0].Src);
        Assert.Equal("x", ((Summarized.TextExtract)v[17]).Extracts[0].Spans[0].Text);
        Assert.Equal(4, ((TallyFeature.Value)v[18]).TallyCount);
        // A NullValue maps to null in the row, yet ValueHandler still creates a handler for it
        // that reports IsNull.
        Assert.Null(v[19]);
        Assert.True(com.zenteza.onestep.beans.ValueHandler.CreateInstance(table.FeatureMetaDatas[19], v[19]).IsNull);
    }

    [Fact]
    public void AnUnsupportedBaseTypeOrBadDateIsAWebServiceError()
    {
        ET.ResultSet main = ResultSet(1, "zenteza:precise");
        main.table = new ET.Table();
        // Base type 42 has no mapping, so building the result throws.
        main.table.featureMetaDatas = new[] { Meta("odd", 42, 0) };
        ET.FeatureRow row = new ET.FeatureRow();
        row.featureValues = new ET.FeatureValue[] { Str("x") };
        main.table.featureRows = new[] { row };
        Assert.Throws<WebServiceError>(() => new QueryResult(Search(main)));

        main.table.featureMetaDatas = new[] { Meta("made", 1, 0) };
        // A date with seven parts is expected to be refused as a bad date.
        row.featureValues = new ET.FeatureValue[] { Date(2024, 1, 1, 0, 0, 0, 0) };
        Assert.Throws<WebServiceError>(() => new QueryResult(Search(main)));
    }

    [Fact]
    public void TallyFeaturesCarryValuesThatMakeTheirConstraints()
    {
        ET.ResultSet main = ResultSet(1, "zenteza:precise");
        ET.SummarizedFloat under1 = new ET.SummarizedFloat(); under1.minValue = 0; under1.maxValue = 1;
        // The type "e" and operator ":eq" are joined by getConstraint with the feature id, giving
        // strings such as "e:3//category//:eq//Fruit".
        ET.TallyFeatureValue fruit = Tally(Str("Fruit"), 4, "e", ":eq", null);
        ET.TallyFeatureValue food = Tally(Tax("Food"), 5, "t", ":ssl", null);
        // The child keeps the full path Food then Fruit, which its constraint writes as
        // ":Food:Fruit".
        food.children = new[] { Tally(Tax("Food", "Fruit"), 3, "t", ":ssl", null) };
        main.drillDown = new ET.DrillDown();
        main.drillDown.tallyFeatures = new[] {
            TallyFeature("category", 4, 524288, null, fruit, Tally(Str("Drinks"), 3, "e", ":eq", null)),
            TallyFeature("price", 2, 262144, null, Tally(under1, 2, "n2", "", "Under 1")),
            TallyFeature("aisle", 6, 0, null, food),
            TallyFeature("made", 1, 0, null, Tally(Date(2024, 5, 1), 1, "dt", ":eq", null)) };
        main.drillSideways = new ET.DrillSideways();
        // The drill-sideways feature carries the value currently constrained, Red, separately from
        // its other values.
        main.drillSideways.tallyFeatures = new[] { TallyFeature("colour", 4, 0, Tally(Str("Red"), 2, "e", ":eq", null), Tally(Str("Green"), 1, "e", ":eq", null)) };

        ResultSet rs = new QueryResult(Search(main)).MainResultSet;

        TallyFeature category = rs.DrillDown[0];
        Assert.True(category.IsTabFeature);
        Assert.Equal(4, category.Values[0].TallyCount);
        Assert.Equal("e:3//category//:eq//Fruit", category.Values[0].getConstraint(category.Id).ToString());
        TallyFeature price = rs.DrillDown[1];
        Assert.True(price.IsMaxValuesExceeded);
        Assert.True(FeatureMetaData.isSummarized(price.Values[0].getFlags(price)));
        Assert.Equal("n2:3//price//0//1//Under 1", price.Values[0].getConstraint(price.Id).ToString());
        Assert.Equal("Under 1", price.Values[0].getConstraint(price.Id).ConstraintLabel);
        TallyFeature.Value aisle = rs.DrillDown[2].Values[0];
        Assert.Equal(new object[] { "Food" }, aisle.Components);
        Assert.Equal("t:3//:ssl//aisle//:Food:Fruit", aisle.Children[0].getConstraint("aisle").ToString());
        Assert.Equal("dt:3//made//:eq//2024..5..1", rs.DrillDown[3].Values[0].getConstraint("made").ToString());
        // Tally values built from equal input compare equal across two separately mapped results,
        // while two different values of one feature do not.
        Assert.Equal(category.Values[0], new QueryResult(Search(main)).MainResultSet.DrillDown[0].Values[0]);
        Assert.NotEqual(category.Values[0], category.Values[1]);
        TallyFeature colour = rs.DrillSideways[0];
        Assert.Equal("Red", colour.ConstrainedValue.FeatureValue);
        // The constraint prints with "e:3", yet it matches one parsed from
        // "e:11//colour//:eq//Red", so matches does not compare the printed strings.
        Assert.True(colour.ConstrainedValue.getConstraint(colour.Id).matches(Constraint.newInstance("e:11//colour//:eq//Red")));
        // A tally with the unknown constraint type "z" maps without error, but getConstraint on it
        // throws ArgumentError.
        Assert.Throws<ArgumentError>(() => new QueryResult(Search(ResultSetWithTally(Tally(Str("x"), 1, "z", "", null)))).MainResultSet.DrillDown[0].Values[0].getConstraint("odd"));
    }

    static ET.ResultSet ResultSetWithTally(ET.TallyFeatureValue value)
    {
        ET.ResultSet rs = ResultSet(1, "zenteza:precise");
        rs.drillDown = new ET.DrillDown();
        rs.drillDown.tallyFeatures = new[] { TallyFeature("odd", 4, 0, null, value) };
        return rs;
    }

    [Fact]
    public void FeatureOptionsAreSortedIntoTheirListsAndInconsistentOnesRefused()
    {
        // The test expects 1024 to put category and colour in ViewByOptions. Colour's 2048 makes
        // it the selected view-by at index 1, and its 4096 with 8192 makes it the selected
        // summarize-by. Year's 16384 makes it an add-column option, and name's 32768 | 65536 make
        // it both a search-by and an IR drill-down option.
        ResultSet rs = new QueryResult(Search(ResultSet(1, "zenteza:precise",
            Meta("category", 4, 1024 | 4096), Meta("colour", 4, 1024 | 2048 | 4096 | 8192), Meta("year", 3, 16384),
            Meta("name", 4, 32768 | 65536)))).MainResultSet;
        Assert.Equal(new[] { "category", "colour" }, System.Array.ConvertAll(rs.ViewByOptions, o => o.Id));
        Assert.Equal(1, rs.ViewBySelected);
        Assert.Equal(1, rs.SummarizeBySelected);
        Assert.Equal("year", rs.AddColumnOptions[0].Id);
        Assert.Equal("name", rs.SearchByOptions[0].Id);
        Assert.Equal("name", rs.IrDrillDownOptions[0].Id);
        // Null options give empty lists and -1 for both selections.
        ResultSet none = new QueryResult(Search(ResultSet(1, "zenteza:precise", null))).MainResultSet;
        Assert.Equal(new[] { -1, -1 }, new[] { none.ViewBySelected, none.SummarizeBySelected });
        Assert.Empty(none.SearchByOptions);

        // A selection flag without its list flag is refused: 2048 without 1024 here, and 8192
        // without 4096 next.
        Assert.Throws<WebServiceError>(() => new QueryResult(Search(ResultSet(1, "zenteza:precise", Meta("a", 4, 2048)))));
        Assert.Throws<WebServiceError>(() => new QueryResult(Search(ResultSet(1, "zenteza:precise", Meta("a", 4, 8192)))));
        // Two features both marked as the selected view-by are refused, and the message quotes the
        // first, "a"; the leading "x" with no flags plays no part.
        WebServiceError both = Assert.Throws<WebServiceError>(() => new QueryResult(Search(ResultSet(1, "zenteza:precise", Meta("x", 4, 0), Meta("a", 4, 1024 | 2048), Meta("b", 4, 1024 | 2048)))));
        Assert.Contains("\"a\"", both.Message);
        // Two features both marked as the selected summarize-by are refused in the same way.
        Assert.Throws<WebServiceError>(() => new QueryResult(Search(ResultSet(1, "zenteza:precise", Meta("a", 4, 4096 | 8192), Meta("b", 4, 4096 | 8192)))));
    }
}
