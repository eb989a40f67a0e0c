namespace com.zenteza.runtime.query.result
{
/// <summary> Represents the current state of paging within the ResultSet.  This overall
/// set is further partitioned into pages, the size of which is specified in a
/// query.
/// 
/// </summary>
/// <seealso cref="ResultSet.PageContext">
/// </seealso>
/// <seealso cref="ResultSet.Table">
/// </seealso>
/// <seealso cref="Table.FeatureRows">
/// </seealso>
/// <seealso cref="SearchResult.ResultSets">
/// </seealso>
public class PageContext
{
    /// <summary> Accessor method to get which page is being returned in the ResultSet. Page
    /// numbering begins with zero.
    /// 
    /// </summary>
    virtual public int CurrentPage
    {
        get
        {
            return currentPage;
        }
        
    }
    /// <summary> Accessor method to get the total number of pages.</summary>
    virtual public int TotalPages
    {
        get
        {
            return totalPages;
        }
        
    }
    /// <summary> Accessor method to get the starting index of the feature rows found in
    /// this ResultSet.
    /// 
    /// </summary>
    virtual public int StartRow
    {
        get
        {
            return startRow;
        }
        
    }
    /// <summary> Accessor method to get the ending index of the feature rows found in this
    /// ResultSet.
    /// 
    /// </summary>
    virtual public int EndRow
    {
        get
        {
            return endRow;
        }
        
    }
    /// <summary> Accessor method to get the total number of feature rows found.</summary>
    virtual public int TotalRows
    {
        get
        {
            return totalRows;
        }
        
    }
    /// <summary> Accessor method to get the total number of items found.</summary>
    virtual public int TotalItems
    {
        get
        {
            return totalItems;
        }
        
    }
    /// <summary> Accessor method to get the {@link Feature} that the table is trying to
    /// summarize.
    /// 
    /// </summary>
    virtual public Feature SummarizationAttribute
    {
        get
        {
            return summarization;
        }
        
    }
    protected internal int currentPage;
    protected internal int totalPages;
    protected internal int startRow;
    protected internal int endRow;
    protected internal int totalRows;
    protected internal int totalItems;
    protected internal Feature summarization;
    
    protected internal PageContext(com.zenteza.www._2003._11.oneStep.encodedTypes.PageContext pageContext)
    {
        // A null encoded context leaves every count at zero and SummarizationAttribute null, so
        // callers see page zero of zero pages instead of an exception.
        if (pageContext == null)
            return ;
        
        // Values are copied as received with no range checks, so zero-based CurrentPage and the
        // StartRow/EndRow bounds hold only as far as the encoded source keeps them.
        currentPage = pageContext.currentPage;
        totalPages = pageContext.totalPages;
        startRow = pageContext.startRow;
        endRow = pageContext.endRow;
        totalRows = pageContext.totalRows;
        totalItems = pageContext.totalItems;
        // Only the summarization attribute is wrapped in a new Feature; the counts above are plain
        // copies.
        summarization = new Feature(pageContext.summarizationAttribute, null);
    }
}
}
