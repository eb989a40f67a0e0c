using System;
using System.Collections;

/// <summary> OneStep - Layouts
/// 
/// This class implements logic to create each request
/// on the server side.
/// (Search Server support code)
///
/// $Date: 2008/11/03 $
/// </summary>
namespace com.zenteza.onestep.beans
{
    using System.Web;

    using com.zenteza.runtime;
    using com.zenteza.runtime.query;
    using com.zenteza.runtime.query.result;
    using com.zenteza.runtime.query.constraint;
    using com.zenteza.runtime.exception;
    using com.zenteza.onestep.exception;
    using System.IO;
    using System.Configuration;
    using System.Text;

    using log4net;

    /// <summary>
    /// Per-request driver. initializeWithPageContext fills a Query from configuration, cookies and
    /// parameters. execute runs the query and stores the rendering objects in the session.
    /// </summary>
    public class QueryHandler
    {
        private WebLibSupportClass.ListCollectionSupport serverList;
        
        virtual public com.zenteza.runtime.Connector RuntimeConnector
        {
            get { return connector; }
        }
        
        virtual public Query RuntimeQuery
        {
            get { return query; }
            
        }
        
        /// <summary>
        /// Read only by getQuery, so this must be set before initializeWithPageContext.
        /// </summary>
        virtual public float Retry
        {
            set { this.retry = value; }
        }
        
        virtual public float Timeout
        {
            set { this.timeout = value; }
        }
        
        private HttpContext pageContext = null;
        
        // timeout (in seconds) for communication with the OneStep server
        private float timeout = 15F;
        // how many times to retry after a connection error
        private float retry = 10F;
        
        // There is a single instance of Connector, which is created when the
        // first query file is called; from that point, it stays in memory and
        // is used everytime any query file is called.
        private com.zenteza.runtime.Connector connector = null;
        
        private Query query = null;
        private string textRemoveTerm = null;
        /// <summary>
        /// Set by readCookie. loadQueryParameters uses the session ID as the cookie only while this
        /// is false.
        /// </summary>
        private bool statusCookieRead = false;
        private QueryResult queryResult = null;
        
        private readonly ILog logger = LogManager.GetLogger(typeof(QueryHandler));
        
        // Instance initializer and constructor

        private void InitBlock()
        {
            serverList = new WebLibSupportClass.ListCollectionSupport();
        }

        public QueryHandler()
        {
            InitBlock();
        }
        
        /// <summary>
        /// initializeWithPageContext will initialize this object with the pageContext given.
        /// It will be called manually outside of the constructor to allow debugging.
        /// </summary>
        /// <param name="pageContext"> an HttpContext object should be similar to JSPs
        /// PageContext object.
        /// </param>
        /// <returns> TRUE if initialization was successful, FALSE otherwise.
        /// For instance, if a user posted a file to a client, there
        /// is a redirect, instead of a webservice call
        /// and false is returned.
        /// </returns>
        public virtual bool initializeWithPageContext(HttpContext pageContext)
        {
            // Stored first because every helper below reads the request and session through it.
            this.pageContext = pageContext;
            logger.Debug("Layouts CGI: " + pageContext.Request.QueryString);
            
            // do language related initialization before pasring query parms
            initLocalizationEnvironment();
            
            //load server addresses from the application settings: web.config
            String servers = ConfigurationSettings.AppSettings["servers"];
            // A missing or empty setting leaves the list empty, and the check below then throws.
            if (servers != null && servers.Length > 0)
            {
                // parse server:port pairs
                // servers are separated from each other by ";" character
                WebLibSupportClass.Tokenizer st = new WebLibSupportClass.Tokenizer(servers, ";");
                // Empty tokens are skipped, and addServerAddress drops repeats while keeping the
                // first order: "a:80;b:80;a:80" gives [a:80, b:80].
                while (st.HasMoreTokens())
                    addServerAddress(st.NextToken());
            }
            // ip_server parameter, when it names one of these servers, will override
            // the server list loaded from the deployment descriptor
            checkServerParam();
            
            // if we don't have any server addresses, a fatal error occurs.
            if (serverList.Count == 0)
            {
                // ip_server can only narrow the list to one configured server, so it never fills
                // an empty list.
                throw new LayoutsException("The list of the OneStep server addresses " +
                                            "is empty. Please specify at least one OneStep " +
                                            "server address. For further information, refer to " +
                                            "the User's Guide.");
            }
            
            // getQuery needs the final server list, and the three steps below need the query, so
            // this order is fixed.
            query = getQuery();

            // c) Check the cookie values.
            // A cookie may contain any of the following information:
            //		feedback and relevance information,
            //		remember me function information, etc.
            //		Only end-to-end cookie values (RFC2965 , RFC2109 , and Netscape Cookie Spec. ) are piped to
            //		Search Server. For end-to-end cookie, check the following paper
            //		- ITS 25: Search Server's Cookie Support Activation
            readCookie();
            
            // d) Check the system's argument query parameters.
            // Most query parameters are handled in part e). However, a number of parameters,
            // such as ip_logNrow, ip_logFeatureId, such as arguments (according to
            // zenteZa System's Lagnauge Specs. These parameteres must be handled prior to
            // part e). However because these parameters will have no effect back on the
            // end user's search experience (these query parameters are for analysis and
            // statistics purposes, for example), they can be handled in parallel with
            // part e), for example, in a separate thread.
            logArbitraryParameters();
            
            // e) Check the system's regular query parameters.
            loadQueryParameters();
            
            // False means a click-through redirect was sent instead of a page.
            if (doRedirect())
                return false;
            else
                return true;
        }
        
        /// <summary>
        /// This is the main execution point of query file (and QueryHandler).
        /// It will be called to do the query by the actual query jsp file.
        /// It calls each step in the order which they should be called.
        /// </summary>
        public virtual void execute()
        {
            // Only catches a missing initializeWithPageContext call; the query is not run again if
            // it already ran for a redirect.
            if (query == null)
                throw new LayoutsException("QueryHandler object wasn't initialized.");
            
            // h) Execute a query.
            queryResult = doActionQuery();

            // i) Write response cookies if any.
            writeCookie();

            // Uses queryResult from the step above and the connector fetched in getQuery.
            prepareDataForRendering();
        }
        
        public QueryResult getQueryResult()
        {
            return queryResult;
        }
        
        public System.String getLayout()
        {
            System.String layout = null;
            if (queryResult != null)
                layout = (System.String)queryResult.Attributes["layout"];
            return layout;
        }
        
        public System.String getLayoutFileName()
        {
            System.String layoutFileName = null;
            if (queryResult != null)
                layoutFileName = (System.String)queryResult.Attributes["layoutFileName"];
            return layoutFileName;
        }
        
        /// <summary>
        /// Addes a server address to the list of servers to be used.
        /// </summary>
        /// <param name="address"></param>
        public virtual void addServerAddress(System.String address)
        {
            
            // if we have already a server with the same address, we will not add it.
            if (serverList.Contains(address))
                return ;
            
            // otherwise, add it to the list.
            serverList.Add(address);
        }
        
        /// <summary> Checks 'servers' input query parameter and initialize serverHost/serverPort with it.
        /// 'servers' input query parameter is for the purpose of layout debugging.  
        /// </summary>
        // ip_server must name one of the servers defined in web.config.

        private void checkServerParam()
        {
            System.String servs = pageContext.Request.Params["ip_server"];
            // Applies only when the value equals a configured address exactly. An unknown address
            // is ignored, not added.
            if (servs != null && servs.Length > 0 && serverList.Contains(servs))
            {
                // if ip_server is given as an input query parameter and names a server
                // defined in web.config, it will override the default server address.
                // Other server addresses defined in web.config will be removed.
                serverList.Clear();
                serverList.Add(servs);
            }
        }
        
        /// <summary>
        /// readCookie reads the cookie from the Http Client and stores
        /// it using the query object, which it will be sent to the
        /// Search Server.
        /// </summary>
        private void readCookie()
        {
            System.String cookies = pageContext.Request.Headers["Cookie"];
            if (cookies != null && cookies.Length > 0)
            {
                // Only the first cookie named status is used, and query.Cookie receives the whole
                // "status=..." pair, not just its value.
                String[] cs = Tools.split(cookies, ";");
                for (int count = 0; count < cs.Length; count++)
                {
                    String status = cs[count];
                    // Pairs in a Cookie header are separated by "; ", so the leading space must go
                    // before the name is compared.
                    status = status.Trim();
                    String[] kv = Tools.split(status, "=");
                    if (kv[0].Equals("status"))
                    {
                        query.Cookie = status;
                        statusCookieRead = true;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// logArbitraryParameters will parse all arbitrary query parameters from
        /// the System Language Specs. and will call Query.setData with them,
        /// in order to be logged by the Search Server. It has no
        /// effect on the search process. The parameters can be
        /// passed to a layout via search server
        /// </summary>
        private void logArbitraryParameters()
        {
            System.Web.HttpRequest request = pageContext.Request;
            // decodeInputParameter reads Params, so a name present in both the query string and
            // the form gets the same value each time it is listed.
            System.Collections.IEnumerator paramNames = WebLibSupportClass.GetParameterNames(request.QueryString.GetEnumerator(), request.Form.GetEnumerator());
            while (paramNames.MoveNext())
            {
                System.String prefix = "ip_data";
                System.String paramName = paramNames.Current.ToString();
                if (paramName.StartsWith(prefix))
                {
                    // The prefix is cut off: "ip_datasource" is stored as "source".
                    System.String cleanName = paramName.Substring(prefix.Length);
                    System.String paramValue = decodeInputParameter(paramName);
                    query.setData(cleanName, paramValue);
                }
            }
        }
        
        /// <summary>
        /// writeCookie sets all cookies is the query result passed to it, in the HTTP response.
        /// </summary>
        private void writeCookie()
        {
            ResultSet resultSet = queryResult.MainResultSet;
            if (resultSet != null)
            {
                Hashtable responseHeaders = resultSet.ResponseHeaders;
                /* responseHeaders will be null here. We knows that it should not be null
                * but the search server seems to give back a null */
                if (responseHeaders != null)
                {
                    // Every header the search server returns is copied to the response.
                    // AppendHeader adds a header rather than replacing one.
                    System.Collections.IEnumerator i = ((System.Collections.IEnumerable)responseHeaders.Keys).GetEnumerator();
                    while (i.MoveNext())
                    {
                        System.String key = i.Current.ToString();
                        System.String value = responseHeaders[key].ToString();
                        pageContext.Response.AppendHeader(key, value);
                    }
                }
            }
        }
        
        /// <summary> getQuery is a helper function to create a query object and initialize it.</summary>
        /// <returns>A query object</returns>
        private Query getQuery()
        {
            Query query = null;
            System.String state = pageContext.Request.Params["ip_state"];
            // A request parameter wins over the state saved in the session. Only null counts as
            // missing, so an empty session value still goes to createQuery(state).
            if (state == null || state.Length == 0)
            {
                state = (System.String)pageContext.Session["ip_state"];
            }
            try
            {
                ConnectorFactory connectorFactory = ConnectorFactory.newInstance();
                // Uses the final server list and the current timeout and retry values.
                connector = connectorFactory.getConnectorSingleton(serverList, timeout, retry);
                if (state == null)
                {
                    query = connector.createQuery();
                }
                else
                {
                    query = connector.createQuery(state);
                }
            }
            catch (System.Exception e)
            {
                // Any failure, including one from the connector factory, is reported as a
                // LayoutsException.
                throw new LayoutsException("Failed to initialize a Query object: " + e.Message, e);
            }
            return query;
        }
        
        private bool doRedirect()
        {
            System.String logNrowValue = pageContext.Request.Params["ip_logNrow"];
            System.String hrefValue = pageContext.Request.Params["ip_logHref"];
            System.String featureIdValue = pageContext.Request.Params["ip_logFeatureId"];
            
            // do redirect if needed
            
            // first check Log Click-Through
            // this client event requires a redirect even if the other input query parameters are not set
            if (hrefValue != null && hrefValue.Length > 0)
            {
                if (logNrowValue != null && logNrowValue.Length > 0
                    && featureIdValue != null && featureIdValue.Length > 0)
                {
                    // tells the server to create a query log for a click through event.
                    query.setLogClickThrough(System.Int32.Parse(logNrowValue), featureIdValue, hrefValue);
                }
                
                // execute the query to log the click-through event
                // otherwise, the event may not be properly logged
                QueryResult rqstQueryResult = null;
                // A failing query is logged, not thrown, so the user is still sent to the href.
                try
                {
                    rqstQueryResult = doActionQuery();
                }
                catch (System.Exception e)
                {
                    logger.Error("Failed to execute a query before redirect to: " + hrefValue, e);
                }
                
                // perform HttpClientRequest.doRedirect with 'href', then
                // exit this function. For click through, the jsp page does nothing.
                try
                {
                    // With no redirect location from the server, the user goes straight to
                    // ip_logHref.
                    if (rqstQueryResult == null || rqstQueryResult.RedirectLocation == "")
                        pageContext.Response.Redirect(hrefValue); //send directly
                    else
                        pageContext.Response.Redirect(rqstQueryResult.RedirectLocation); //redirect with session info
                }
                catch (System.IO.IOException e)
                {
                    logger.Error("Failed to redirect to: " + hrefValue, e);
                }
                // Returns true even when the redirect itself failed.
                return true; // needs redirect
            }
            
            return false; // no redirect needed
        }
        
        /// <summary> This method handles query 'execution' and transaction logging</summary>
        private QueryResult doActionQuery()
        {
            QueryResult qr = null;
            
            try
            {
                qr = query.execute();
            }
            catch (System.Exception e)
            {
                throw new LayoutsException("Web service error executing query: " + e.Message, e);
            }
            
            return qr;
        }

        private void prepareDataForRendering()
        {
            /* Assign IDs to the drill-down, drill-sideways, and top-level feature results */
            ResultSet[] resultSets = queryResult.ResultSets;
            for (int i = 0; i < resultSets.Length; i++)
            {
                // Each result set is tagged with its index as text ("0", "1", and so on) so the
                // rendering pages can tell them apart.
                resultSets[i].UserData = i.ToString();
            }

            DrillDownTabs requestDrillDownTabs = null;
            VoiceOver requestVoiceOver = null;
            Breadcrumb breadcrumbs = null;

            System.String stateQueryString = "";
            // With no main result set, no tabs, voice-over or breadcrumbs are built, and the
            // session below receives nulls for them.
            if (queryResult.MainResultSet != null)
                stateQueryString = queryResult.MainResultSet.ResolvedQueryState;
            Query resolvedQuery;
            try
            {
                // The rendering objects use a query rebuilt from the result's resolved state, not
                // this.query.
                resolvedQuery = connector.createQuery(stateQueryString);

                if (queryResult.MainResultSet != null)
                {
                    requestDrillDownTabs = InitDrillDownTabs(resolvedQuery, queryResult.MainResultSet);
                    // InitDrillDownTabs must run first, because VoiceOver takes the tab feature id
                    // from its result.
                    requestVoiceOver = InitVoiceOver(resolvedQuery, queryResult.MainResultSet, requestDrillDownTabs.TabsFeatureId);
                    breadcrumbs = new Breadcrumb(resolvedQuery, queryResult.MainResultSet);
                }
            }
            catch (ArgumentError e)
            {
                throw new LayoutsException("Failed to create resolved query from state: " + e.Message, e);
            }
            
            // These keys are overwritten on every request.
            pageContext.Session.Add("voiceOverRqst", requestVoiceOver);
            pageContext.Session.Add("drillDownTabsRqst", requestDrillDownTabs);
            pageContext.Session.Add("queryRqst", resolvedQuery);
            pageContext.Session.Add("queryResultRqst", queryResult);
            pageContext.Session.Add("breadcrumbsRqst", breadcrumbs);
        }
        
        private VoiceOver InitVoiceOver(Query resolvedQuery, ResultSet resultSet, System.String tabsFeatureId)
        {
            VoiceOver voiceOver = new VoiceOver(getAllTallyFeatures(resultSet), tabsFeatureId);

            voiceOver.YouAskedHistory = resolvedQuery.TextHistory;
            
            // Eight New Features - Relax Constraints: You Relaxed:
            ArrayList relaxedConstraintList = new ArrayList();
            String relaxedConstraintEncoding = decodeInputParameter("ip_relax");
            try
            {
                // "All" clears everything in loadQueryParameters, so no individual relaxed
                // constraints are listed for it.
                if (relaxedConstraintEncoding != null && relaxedConstraintEncoding.Length > 0 &&
                    !relaxedConstraintEncoding.Equals("All"))
                {
                    relaxedConstraintEncoding = Tools.unescape(relaxedConstraintEncoding, "\\");
                    Conjunction removedConstraints = new Conjunction(relaxedConstraintEncoding);
                    // Every term of every disjunction is listed, so the nesting is flattened.
                    for (int i = 0; i < removedConstraints.Count; i++)
                    {
                        Disjunction disjunction = (Disjunction)removedConstraints[i];
                        for (int j = 0; j < disjunction.Count; j++)
                        {
                            Constraint constraint = (Constraint)disjunction[j];
                            relaxedConstraintList.Add(constraint);
                        }
                    }
                }
            }
            catch (ArgumentError ex)
            {
                logger.Error("Failed to parse relaxed constraint: " + relaxedConstraintEncoding, ex);
            }
            
            // Eight New Features - Relax Constraints: You Constrained:
            ArrayList newConstraintList = new ArrayList();
            String newConstraintEncoding = decodeInputParameter("ip_constrain");
            try
            {
                if (newConstraintEncoding != null && newConstraintEncoding.Length > 0)
                {
                    newConstraintEncoding = Tools.unescape(newConstraintEncoding, "\\");
                    // Parsed the same way as ip_constrain in loadQueryParameters.
                    Conjunction newConstraints = new Conjunction(newConstraintEncoding);
                    for (int i = 0; i < newConstraints.Count; i++)
                    {
                        Disjunction disjunction = (Disjunction)newConstraints[i];
                        for (int j = 0; j < disjunction.Count; j++)
                        {
                            Constraint constraint = (Constraint)disjunction[j];
                            newConstraintList.Add(constraint);
                        }
                    }
                }
            }
            catch (ArgumentError ex)
            {
                logger.Error("Failed to parse new constraint: " + newConstraintEncoding, ex);
            }
            
            voiceOver.setConstraints(relaxedConstraintList, newConstraintList);
            voiceOver.YouRemoved = this.textRemoveTerm;

            String pageValue = decodeInputParameter("ip_page");
            if (pageValue != null && pageValue.Length > 0)
            {
                // ip_page is zero-based, and the voice-over shows it one-based: "0" becomes "1".
                int pageNumber = System.Int32.Parse(pageValue) + 1;
                voiceOver.Page = System.Convert.ToString(pageNumber);
            }
            
            String perPage = decodeInputParameter("ip_perPage");
            if (perPage != null && perPage.Length > 0)
                voiceOver.PerPage = perPage;
            
            String viewBy = decodeInputParameter("ip_viewBy");
            if (viewBy != null && viewBy.Length > 0)
            {
                // The parameter only triggers this. The label comes from the option the server
                // marks as selected, not from the parameter value.
                for (int i = 0; i < resultSet.ViewByOptions.Length; i++)
                {
                    FeatureMetaData opts = resultSet.ViewByOptions[i];
                    if (resultSet.ViewBySelected == i)
                    {
                        voiceOver.ViewBy = opts.Label;
                        break;
                    }
                }
            }
            
            String sortBy = decodeInputParameter("ip_sortBy");
            if (sortBy != null && sortBy.Length > 0)
            {
                // As with view-by, the selected option comes from the result set, not from
                // ip_sortBy.
                for (int i = 0; i < resultSet.SortByOptions.Length; i++)
                {
                    com.zenteza.runtime.query.result.SortFeature opts = resultSet.SortByOptions[i];
                    if (resultSet.SortBySelected == i)
                    {
                        voiceOver.DirectSortBy = opts.DirectionValue;
                        voiceOver.SortBy = opts.Label;
                        break;
                    }
                }
            }
            
            return voiceOver;
        }
        
        private ArrayList getAllTallyFeatures(ResultSet resultSet)
        {
            // Drill-down features come first, then drill-sideways. A missing part contributes
            // nothing.
            ArrayList allFeatures = new ArrayList();
            
            TallyFeature[] features = null;
            DrillDown drillDownPlus = resultSet.DrillDownPlus;
            if (drillDownPlus != null)
            {
                features = drillDownPlus.TallyFeatures;
                if (features != null)
                    allFeatures.AddRange(features);
            }
            
            TallyFeature[] drillFeatures = null;
            DrillSideways drillSidewaysPlus = resultSet.DrillSidewaysPlus;
            if (drillSidewaysPlus != null)
            {
                drillFeatures = drillSidewaysPlus.TallyFeatures;
                if (drillFeatures != null)
                    allFeatures.AddRange(drillFeatures);
            }
            return allFeatures;
        }
        
        private DrillDownTabs InitDrillDownTabs(Query resolvedQuery, ResultSet resultSet)
        {
            DrillDownTabs drillDownTabs = null;
            if (resultSet != null)
                drillDownTabs = new DrillDownTabs(resultSet, resolvedQuery);
            
            return drillDownTabs;
        }
        
        /// <summary>
        /// A helper method to capture query parameters from the layout URL.
        /// </summary>
        private void loadQueryParameters()
        {
            System.String sortByValue = decodeInputParameter("ip_sortBy");
            if (sortByValue != null && sortByValue.Length > 0)
            {
                System.String[] terms = Tools.split(sortByValue, "//");
                System.String featureId = terms[0];
                // terms[0] is the feature id and terms[1], when present, the direction; with no
                // direction, -1 is passed. A direction that is not an integer makes Parse throw.
                int directionValue = terms.Length > 1 ? System.Int32.Parse(terms[1]) : -1;
                try
                {
                    query.PrimarySortByFeature = new com.zenteza.runtime.query.SortFeature(featureId, directionValue);
                }
                catch (ArgumentError e)
                {
                    throw new LayoutsException("Failed to set query parameter 'primarySortByFeature': " + e.Message, e);
                }
            }
            
            System.String viewByValue = decodeInputParameter("ip_viewBy");
            if (viewByValue != null && viewByValue.Length > 0)
            {
                // "-" clears the view-by feature.
                if (viewByValue.Equals("-"))
                    viewByValue = null;
                query.ViewByFeature = viewByValue;
            }
            
            System.String summarizeByValue = decodeInputParameter("ip_summarizeBy");
            if (summarizeByValue != null && summarizeByValue.Length > 0)
            {
                // "-" clears the summarize-by features; any other value sets exactly one.
                System.String[] summarizeByFeatures = summarizeByValue.Equals("-")?new System.String[0]:new System.String[]{summarizeByValue};
                query.SummarizeByFeatures = summarizeByFeatures;
                query.PageNumber = 0; // When we change query, we always do re-start from the first page.
            }
            
            System.String perPageValue = decodeInputParameter("ip_perPage");
            if (perPageValue != null && perPageValue.Length > 0)
            {
                int newRowsPerPage = System.Int32.Parse(perPageValue);
                // Shrinking the rows per page keeps the current page number.
                if (query.RowsPerPage < newRowsPerPage)
                    query.PageNumber = 0; // reset to the first page since our page would be out-of-range after we set the new value
                query.RowsPerPage = newRowsPerPage;
            }
            
            System.String pageValue = decodeInputParameter("ip_page");
            if (pageValue != null && pageValue.Length > 0)
            {
                // Parameters handled below can reset this to 0 again: ip_searchWithin when true,
                // ip_autoSummarize, ip_searchBy and ip_constrain. The earlier resets from
                // ip_summarizeBy and ip_perPage are overridden by it.
                query.PageNumber = System.Int32.Parse(pageValue);
            }
            
            System.String textValue = decodeInputParameter("ip_text");
            if (textValue != null && textValue.Length > 0)
            {
                query.Text = textValue;
            }
            
            System.String searchWithinValue = decodeInputParameter("ip_searchWithin");
            if (searchWithinValue != null && searchWithinValue.Length > 0)
            {
                // Only enabling search-within resets the page.
                query.EnableSearchWithin = Tools.isTrue(searchWithinValue);
                if (Tools.isTrue(searchWithinValue))
                    query.PageNumber = 0; // When we change query, we always do re-start from the first page.
            }
            
            System.String autoSummarizeValue = decodeInputParameter("ip_autoSummarize");
            if (autoSummarizeValue != null && autoSummarizeValue.Length > 0)
            {
                query.EnableAutoSummarize = Tools.isTrue(autoSummarizeValue);
                query.PageNumber = 0; // When we change query, we always do re-start from the first page.
            }
            
            System.String searchByValue = decodeInputParameter("ip_searchBy");
            if (searchByValue != null && searchByValue.Length > 0)
            {
                System.String[] searchByFeatures = searchByValue.Equals("-")?new System.String[0]:new System.String[]{searchByValue};
                query.SearchByFeatures = searchByFeatures;
                query.PageNumber = 0; // When we change query, we always do re-start from the first page.
            }
            
            System.String removeColumnValue = decodeInputParameter("ip_removeColumn");
            if (removeColumnValue != null && removeColumnValue.Length > 0)
            {
                /* Replace with the add/remove column function in search server's query class when that function is correct */
                System.String[] columns = query.AddColumnFeatures;
                
                // Sized for the case where nothing is removed, then trimmed. Every occurrence is
                // dropped: [a,b,a] without a gives [b].
                System.String[] newColumns = new System.String[columns.Length];
                int newColumnNumber = 0;
                for (int i = 0; i < columns.Length; i++)
                {
                    System.String column = columns[i];
                    if (!column.Equals(removeColumnValue))
                    {
                        newColumns[newColumnNumber++] = column;
                    }
                }
                System.Array.Resize(ref newColumns, newColumnNumber);
                query.AddColumnFeatures = newColumns;
                // Logged even when the column was not present.
                query.LogChange("a-", removeColumnValue); // Used for Voice-over
            }

            // Runs after removal, so removing and adding the same column in one request moves it
            // to the end. Duplicates are not checked.
            System.String addColumnValue = decodeInputParameter("ip_addColumn");
            if (addColumnValue != null && addColumnValue.Length > 0)
            {
                System.String[] origColumns = query.AddColumnFeatures;
                System.String[] newColumns = new System.String[origColumns.Length+1];
                System.Array.Copy(origColumns, 0, newColumns, 0, origColumns.Length);
                newColumns[newColumns.Length-1] = addColumnValue;
                query.AddColumnFeatures = newColumns;
                query.LogChange("a+", addColumnValue); // Used for Voice-over
            }
            
            Conjunction removedConstraints = null;
            Conjunction newConstraints = null;

            System.String relaxedConstraintEncoding = decodeInputParameter("ip_relax");
            if (relaxedConstraintEncoding != null && relaxedConstraintEncoding.Length > 0)
            {
                try
                {
                    relaxedConstraintEncoding = Tools.unescape(relaxedConstraintEncoding, "\\");
                    // "All" is compared after unescaping. It clears the text history and every
                    // constraint, and leaves removedConstraints null, so only a merge of
                    // ip_constrain can follow.
                    if (relaxedConstraintEncoding.Equals("All"))
                    {
                        query.TextHistory = new System.String[0];
                        query.Constraints.Clear();
                    }
                    else
                    {
                        removedConstraints = new Conjunction(relaxedConstraintEncoding);
                        query.LogChange("c-", relaxedConstraintEncoding); // Used for Voice-over

                        for (int i = 0; i < removedConstraints.Count; i++)
                        {
                            // Only the first term of each disjunction is examined, so each
                            // disjunction must have at least one term. A removed text constraint
                            // also clears the text history.
                            if (((Disjunction)removedConstraints[i])[0] is Mentions)
                            {
                                query.TextHistory = new System.String[0];
                                break;
                            }
                        }
                    }
                }
                catch (ArgumentError e)
                {
                    throw new LayoutsException("Failed to set query parameter 'relax': " + e.Message, e);
                }
            }
            
            System.String newConstraintEncoding = decodeInputParameter("ip_constrain");
            if (newConstraintEncoding != null && newConstraintEncoding.Length > 0)
            {
                try
                {
                    newConstraintEncoding = Tools.unescape(newConstraintEncoding, "\\");
                    newConstraints = new Conjunction(newConstraintEncoding);
                    query.LogChange("c+", newConstraintEncoding); // Used for Voice-over
                
                    query.PageNumber = 0; // When we change query, we always do re-start from the first page.
                }
                catch (ArgumentError e)
                {
                    throw new LayoutsException("Failed to set query parameter 'constrain': " + e.Message, e);
                }
            }
            
            // Both are parsed before any change, so a relax and a constrain in one request are
            // applied together as one swap.
            if (removedConstraints != null && newConstraints != null)
            {
                query.Constraints.swap(removedConstraints, newConstraints);
            }
            else if (removedConstraints != null)
            {
                query.Constraints.cull(removedConstraints);
            }
            else if (newConstraints != null)
            {
                query.Constraints.merge(newConstraints);
            }
            
            System.String expandDrillDownValue = decodeInputParameter("ip_expandDrillDown");
            if (expandDrillDownValue != null && expandDrillDownValue.Length > 0)
                query.ExpandDrillDownFeature = expandDrillDownValue;
            
            // This local shadows the field; only the third part, stored in this.textRemoveTerm,
            // reaches the voice-over as YouRemoved.
            System.String textRemoveTerm = decodeInputParameter("ip_textRemoveTerm");
            if (textRemoveTerm != null && textRemoveTerm.Length > 0)
            {
                textRemoveTerm = Tools.unescape(textRemoveTerm, "\\");
                System.String[] terms = Tools.split(textRemoveTerm, "//");
                // Exactly three parts are required: the Mentions constraint, the term to remove,
                // and the text kept for the voice-over.
                if (terms.Length != 3)
                    throw new LayoutsException("error handling query parameter 'ip_textRemoveTerm': " + textRemoveTerm);
                
                try
                {
                    // terms[0] must parse to a Mentions constraint.
                    query.setTextRemoveTerm((Mentions) Constraint.newInstance(terms[0]), terms[1]);
                    this.textRemoveTerm = terms[2];
                }
                catch (ArgumentError e)
                {
                    throw new LayoutsException("Failed to set query parameter 'ip_textRemoveTerm': " + e.Message, e);
                }
            }
            
            /* Log client IP, Session cookie, Referer URL, and User-Agent in the query log. */
            
            System.Web.HttpRequest request = pageContext.Request;
            
            query.ClientIp = request.UserHostAddress;

            // unless the client sent the status cookie, which readCookie stored
            if (!statusCookieRead)
                query.Cookie = pageContext.Session.SessionID;

            query.RefererUrl = request.Headers["Referer"];

            query.UserAgent = request.Headers["User-Agent"];
        }
        
        
        /// <summary>
        ///  Decodes the parameter string encoded by the other comuner, if they used the encoding method.
        /// </summary>
        /// <param name="paramName"></param>
        public String decodeInputParameter(String paramName)
        {
            if (pageContext != null && paramName != null)
            {
                // Params covers the query string, form, cookies and server variables.
                String enc_str = pageContext.Request.Params[paramName];
                if (enc_str != null)
                {
                    // Decode URL encoding
                    enc_str = HttpUtility.UrlDecode(enc_str, System.Text.Encoding.UTF8);
                    return enc_str;
                }
            }
            // Null when there is no context, no name or no such parameter. Callers treat null and
            // empty alike.
            return null;
        }
        
        
        
        /// <summary>* Select a layout language based on language setting in  the request header (Accept-Language:).  For example,
        /// if a web browser is configured to accept Japanese only, "Accept-Language: ja" should be sent to the Server.
        /// "Accept-Language: en" means OneStep should return page contents in English. Language is currently used for two purposes:
        /// 1. To select a corresponding localized language tempalte from the loalized_templates directory.
        /// If ja template is selected from the HTTP request header, OneStep returns jsp files embedded in Japanese template.
        /// 2. To select a corresponding resource bundle in the L10N project. If the header says ja is acceptable by the client,
        /// OneStep assume the page contents are sent in Japanese, too.  Hense using jstl or zenteza-onestep tag, a jsp author can embed
        /// only japanese text in a jsp file. 
        /// 
        /// In the future, Layouts may have different code page assignemnt. For example, since Japanese can be represented uniquely
        /// in shift-JIS code page, the page is assigned as not UTF-8 but shift-JIS. 
        /// </summary>
        private void initLocalizationEnvironment()
        {
            //set default language from the application settings
            String defaultLang = ConfigurationSettings.AppSettings["layoutLanguage"];
            // Falls back to "en" when the setting is missing or empty; ip_language below overrides
            // either.
            String layoutLanguage = defaultLang != null && !defaultLang.Equals("") ? defaultLang : "en";
            
            //Check the query parameter of 'ip_language', that should  override the default language value
            String lang = pageContext.Request.Params["ip_language"];
            if (lang == null || lang.Equals(""))
            {
                lang = layoutLanguage;
            }
            
            //we save this 'ip_language' param in session
            pageContext.Session.Add("LANGUAGE", lang);
            
            //latin is the default code page in a layout.
            //the application settings have 'defaultEncoding' and if it's not empty value, we use it
            String defaultEncoding = ConfigurationSettings.AppSettings["defaultEncoding"];
            // Tools.DefaultEncoding is static, so this sets it for the whole process on every
            // request. An unknown encoding name makes GetEncoding throw.
            Encoding code = defaultEncoding != null && !defaultEncoding.Equals("") ? Encoding.GetEncoding(defaultEncoding) : Encoding.GetEncoding("ISO-8859-1");
            Tools.DefaultEncoding = code;
        }
    }
}
