/*
 * Drives the query page over HTTP on the same port as the service and checks its HTML with regular
 * expressions. Get fetches a page. Href and Follow find an anchor by its exact text and resolve
 * its href against the page URL. Option reads a select option's value, and Part flattens one
 * element to plain text. Most tests follow links the page itself produced, so each step depends on
 * the previous page's markup. The last test builds an HttpContext by hand to call QueryHandler
 * with no web server.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using com.zenteza.onestep.beans;
using com.zenteza.onestep.exception;
using Xunit;

// The query page served by the README's test command, beside the OneStep stand-in.
public class PageTests
{
    /// <summary>
    /// Built from ExecuteTests.Port so that the page and the service share one configured port.
    /// </summary>
    static readonly string Page = "http://127.0.0.1:" + ExecuteTests.Port + "/query.aspx";

    static string Get(string url)
    {
        using (WebClient client = new WebClient())
            return client.DownloadString(url);
    }

    static Uri Href(string page, string linkText)
    {
        // Matches only anchors written exactly as an a tag with a lone href followed by the text,
        // so extra attributes or nested markup make the assertion fail.
        Match link = Regex.Match(page, "<a href=\"([^\"]*)\">" + Regex.Escape(linkText) + "</a>");
        Assert.True(link.Success, "no link " + linkText);
        // The href is HTML-decoded first, because entities such as &amp; would otherwise end up in
        // the URL; relative links are then resolved against the query page.
        return new Uri(new Uri(Page), HttpUtility.HtmlDecode(link.Groups[1].Value));
    }

    static string Follow(string page, string linkText)
    {
        return Get(Href(page, linkText).ToString());
    }

    // The value of the search form's choice with this label.
    static string Option(string page, string label)
    {
        Match option = Regex.Match(page, "<option value=\"([^\"]*)\">" + Regex.Escape(label) + "</option>");
        Assert.True(option.Success, "no option " + label);
        return option.Groups[1].Value;
    }

    static string Part(string page, string id)
    {
        // Singleline lets the match span lines, and the non-greedy group stops at the first
        // closing div, ul or table. A nested element of those kinds would cut it short, and a
        // missing id yields an empty string.
        Match part = Regex.Match(page, "id=\"" + id + "\"[^>]*>(.*?)</(div|ul|table)>", RegexOptions.Singleline);
        // Tags become spaces and runs of whitespace collapse to one, which is why expected results
        // start and end with a single space.
        return HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(part.Groups[1].Value, "<[^>]*>", " "), @"\s+", " "));
    }

    [Fact]
    public void APageShowsTheTextsRowsAndFollowsADrillDownLink()
    {
        string page = Get(Page + "?ip_text=apple");
        Assert.Contains("You asked: apple", Part(page, "voiceover"));
        Assert.Contains("apple [remove apple]", Part(page, "breadcrumb"));
        // Each row gives name, category, price and then the link text, so every name appears
        // twice.
        Assert.Equal(" Name Category Price Link Red apple Fruit 0.5 Red apple Green apple Fruit 0.6 Green apple"
            + " Apple pie Bakery 8.5 Apple pie Apple juice Drinks 3.5 Apple juice ", Part(page, "results"));

        page = Follow(page, "Red");
        Assert.Contains("You changed: Colour Red", Part(page, "voiceover"));
        Assert.Contains("Colour Red", Part(page, "breadcrumb"));
        Assert.Equal(" Name Category Price Link Red apple Fruit 0.5 Red apple ", Part(page, "results"));

        // UrlEncode carries the accented word intact in the query string; the breadcrumb then
        // offers a separate remove link for each term.
        page = Get(Page + "?ip_text=" + HttpUtility.UrlEncode("crème apple"));
        Assert.Contains("You asked: crème apple", Part(page, "voiceover"));
        Assert.Contains("crème [remove crème] apple [remove apple]", Part(page, "breadcrumb"));

        using (WebClient client = new WebClient())
        {
            // The expected "cookie=status%3dabc" shows the page echoing the Cookie header
            // URL-encoded, with '=' written as %3d.
            client.Headers[HttpRequestHeader.Cookie] = "status=abc";
            Assert.Contains("cookie=status%3dabc", client.DownloadString(Page + "?ip_text=apple"));
        }
    }

    [Fact]
    public void SearchByAFeatureLooksForTheTextThereOnlyAndDrillingDownKeepsIt()
    {
        string page = Get(Page);
        // The option value is read from the rendered form rather than hard-coded, so the test does
        // not depend on which ids the form uses.
        string byName = Get(Page + "?ip_text=green&ip_searchBy=" + Option(page, "Name"));
        Assert.Equal(" Name Category Price Link Green apple Fruit 0.6 Green apple ", Part(byName, "results"));
        string byDescription = Get(Page + "?ip_text=green&ip_searchBy=" + Option(page, "Description"));
        Assert.Contains("Green apple Fruit 0.6 Green apple Spinach Vegetable 2.5 Spinach", Part(byDescription, "results"));
        // Following the Green drill-down link from the by-name page still gives only Green apple,
        // so the search-by choice is kept in the link.
        Assert.Equal(" Name Category Price Link Green apple Fruit 0.6 Green apple ", Part(Follow(byName, "Green"), "results"));
    }

    [Fact]
    public void AutoSummarizeSummarizesByTheOptionWithFewestValuesUntilTurnedOff()
    {
        string page = Follow(Get(Page), "auto-summarize");
        Assert.Contains("rows 1 to 3 of 3", page);
        Assert.Contains("<b>Year</b>", page);
        // Once summarizing is off, the 13 rows are shown 10 per page, giving "rows 1 to 10 of 13".
        Assert.Contains("rows 1 to 10 of 13", Follow(page, "auto-summarize off"));
    }

    [Fact]
    public void RelaxingTheTextClearsItsHistory()
    {
        string page = Follow(Get(Page + "?ip_text=apple"), "[relax]");
        Assert.DoesNotContain("You asked", Part(page, "voiceover"));
        Assert.Contains("You relaxed", Part(page, "voiceover"));
        Assert.Contains("Carrot", Part(page, "results"));
    }

    [Fact]
    public void AResultLinkClicksThroughToItsItemsPage()
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Href(Get(Page + "?ip_text=apple"), "Green apple"));
        // Redirects are not followed, so the 302 status and its Location header can be checked
        // directly.
        request.AllowAutoRedirect = false;
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Equal("http://shop.example/green-apple", response.Headers["Location"]);
        }
    }

    [Fact]
    public void AServerParameterThatIsNotAConfiguredServerIsIgnored()
    {
        // The unknown server value is ignored, and the usual four apple results come back.
        Assert.Contains("rows 1 to 4 of 4", Get(Page + "?ip_text=apple&ip_server=127.0.0.1:1"));
    }

    [Fact]
    public void AColumnIsAddedAndRemovedAndRemovingOneNotShownKeepsThePage()
    {
        string added = Follow(Get(Page + "?ip_text=apple"), "add Year");
        Assert.Contains("Year", Part(added, "results"));
        Assert.DoesNotContain("Year", Part(Follow(added, "remove Year"), "results"));
        // Removing a column that is not shown leaves the page rendering its normal four rows.
        Assert.Contains("rows 1 to 4 of 4", Get(Page + "?ip_text=apple&ip_removeColumn=year"));
    }

    static HttpContext Request(string query)
    {
        HttpContext context = new HttpContext(new HttpRequest("query.aspx", "http://127.0.0.1/query.aspx", query),
            new HttpResponse(new StringWriter()));
        // Attaches an in-process session container with a 20 minute timeout and cookie mode, so
        // code that reads HttpContext.Session finds a session.
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("session",
            new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
            HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        return context;
    }

    [Fact]
    public void WithoutServersTheHandlerThrowsTheLayoutsException()
    {
        LayoutsException e = Assert.Throws<LayoutsException>(() => new QueryHandler().initializeWithPageContext(Request("ip_text=apple")));
        Assert.Contains("The list of the OneStep server addresses is empty", e.Message);

        // Naming a server in the query string does not fill the empty configured list, so the
        // handler still throws.
        Assert.Throws<LayoutsException>(() => new QueryHandler().initializeWithPageContext(Request("ip_text=apple&ip_server=" + ExecuteTests.StandIn)));
    }
}
