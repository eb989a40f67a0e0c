using System;
using System.Collections;
using log4net;
using WebServiceError = com.zenteza.runtime.exception.WebServiceError;
using KeyValPair = com.zenteza.www._2003._11.oneStep.encodedTypes.KeyValPair;

namespace com.zenteza.runtime.query.result
{

/// <summary> The class that contains the result of a query.  A set of result sets will
/// be returned that should contain a main result set.  Results are ranked by
/// importance as an indicator of their relevancy.
/// 
/// </summary>
/// <seealso cref="com.zenteza.runtime.query.result.ResultSet">
/// </seealso>
/// <seealso cref="com.zenteza.runtime.query.Query">
/// </seealso>
/// <seealso cref="Connector.execute(Query)">
/// </seealso>
public class QueryResult
{
    virtual public ResultSet MainResultSet
    {
        get
        {
            return mainResultSet;
        }
        
    }
    virtual public ResultSet[] DirectResultSets
    {
        get
        {
            return directResultSets;
        }
        
    }
    virtual public ResultSet[] OtherResultSets
    {
        get
        {
            return otherResultSets;
        }
        
    }
    virtual public ResultSet[] ResultSets
    {
        get
        {
            return resultSets;
        }
        
    }
    /// <summary> Accessor method to get the non-null QA hooks associated with this
    /// QueryResult.
    /// </summary>
    virtual public Hashtable Hooks
    {
        get
        {
            return hooks;
        }
        
    }
    /// <summary> Accessor method to get the redirect location, or an empty string if
    /// there is no redirect location.
    /// 
    /// </summary>
    virtual public System.String RedirectLocation
    {
        get
        {
            // A missing redirect location is reported as an empty string, never as null.
            return redirectLocation == null?System.String.Empty:redirectLocation;
        }
        
    }
    /// <summary> Accessor method to get the non-null attributes associated with this
    /// QueryResult.
    /// 
    /// </summary>
    virtual public Hashtable Attributes
    {
        get
        {
            return attrs;
        }
        
    }
    /// <summary> Present this method until it becomes clear whether this feature
    /// is desirable and what the use cases are.
    /// 
    /// </summary>
    virtual public System.String[] SourceOptions
    {
        get
        {
            throw new System.NotSupportedException("SourceOptions is not yet implemented");
        }
        
    }
    /// <summary> Present this method until it becomes clear whether this feature
    /// is desirable and what the use cases are.
    /// 
    /// </summary>
    virtual public int SourceSelected
    {
        get
        {
            throw new System.NotSupportedException("SourceSelected is not yet implemented");
        }
        
    }
    /// <summary>
    /// The logger is named after Connector, so warnings from here appear under that logger's
    /// category.
    /// </summary>
    private readonly ILog logger = LogManager.GetLogger(typeof(Connector));
    protected internal ResultSet[] resultSets;
    protected internal ResultSet[] directResultSets;
    protected internal ResultSet[] otherResultSets;
    protected internal ResultSet mainResultSet;
    protected internal Hashtable hooks;
    protected Hashtable attrs;
    protected internal System.String redirectLocation;
    
    public QueryResult(com.zenteza.www._2003._11.oneStep.encodedTypes.SearchResult result)
    {
        if (result == null)
        {
            // With no result, the arrays are empty but mainResultSet, hooks and attrs stay null.
            resultSets = otherResultSets = directResultSets = new ResultSet[0];
        }
        else
        {
            com.zenteza.www._2003._11.oneStep.encodedTypes.ResultSet[] inResultSets = result.resultSets;
            // result.resultSets must be non-null here, or this line throws.
            resultSets = new ResultSet[inResultSets.Length];
            ArrayList directList = new ArrayList();
            ArrayList otherList = new ArrayList();
            for (int i = 0; i < resultSets.Length; i++)
            {
                ResultSet rset = new ResultSet(inResultSets[i]);
                resultSets[i] = rset;
                
                // Rank 1 marks the main result set. Only the first one is used, and later rank-1
                // sets go to the other list.
                if (rset.Rank == 1)
                {
                    if (mainResultSet == null)
                    {
                        mainResultSet = rset;
                    }
                    else
                    {
                        logger.Warn("Multiple result sets with rank=1 were produced by the backend server. " + "Using the first one as a main results set.");
                        // Inserting at getGreaterRankIndex keeps each list in ascending rank
                        // order, and equal ranks stay in arrival order.
                        otherList.Insert(QueryResult.getGreaterRankIndex(otherList, rset.Rank), rset);
                    }
                }
                else if (rset.QueryType != null && rset.QueryType.StartsWith("zenteza:direct"))
                    directList.Insert(QueryResult.getGreaterRankIndex(directList, rset.Rank), rset);
                else
                    otherList.Insert(QueryResult.getGreaterRankIndex(otherList, rset.Rank), rset);
            }
            directResultSets = (ResultSet[]) directList.ToArray(typeof(ResultSet));
            otherResultSets = (ResultSet[]) otherList.ToArray(typeof(ResultSet));
            
            KeyValPair[] kvp_hooks = result.hooks;
            if (kvp_hooks != null)
            {
                // Hooks are created only when the service sends them; otherwise the field stays
                // null.
                hooks = new Hashtable();
                for (int i = 0; i < kvp_hooks.Length; i++)
                {
                    KeyValPair kvp = kvp_hooks[i];
                    // If a key repeats, the later value replaces the earlier one.
                    hooks[kvp.key] = kvp.value;
                }
            }
            
            // For a non-null result, attrs is always non-null, even when the service sends no
            // attributes.
            attrs = new Hashtable();
            KeyValPair[] kvp_attrs;
            kvp_attrs = result.attributes;
            if (kvp_attrs != null)
            {
                for (int i = 0; i < kvp_attrs.Length; i++)
                {
                    KeyValPair kvp = kvp_attrs[i];
                    attrs[kvp.key] = kvp.value;
                }
            }
            redirectLocation = result.redirectLocation;
        }
    }
    /// <summary>
    /// Returns the index of the first entry whose rank is strictly greater than rank, or Count if
    /// there is none. Every entry must be a ResultSet. Example: for ranks [2, 3, 5] and rank 3 it
    /// returns 2, so the list becomes [2, 3, 3, 5].
    /// </summary>
    protected internal static int getGreaterRankIndex(IList list, int rank)
    {
        int size = list.Count;
        for (int i = 0; i < size; i++)
            if (((ResultSet) list[i]).Rank > rank)
                return i;
        return size;
    }
}
}
