using System;

namespace com.zenteza.runtime.query.result
{

/// <summary> Represents a single link, with an anchor.  It is assumed that the source
/// is a URL and that the  type of the anchor is dependent upon the type of
/// feature from which it comes.
/// 
/// </summary>
/// <seealso cref="FeatureMetaData">
/// </seealso>
public class Link
{
    /// <summary> Accessor method to get the link's source.
    /// 
    /// </summary>
    virtual public System.String Href
    {
        get
        {
            return href;
        }
        
    }
    /// <summary> Accessor method to get the link's anchor.
    /// 
    /// </summary>
    virtual public System.Object Anchor
    {
        get
        {
            return anchor;
        }
        
    }
    protected internal System.String href;
    protected internal System.Object anchor;
    
    public override bool Equals(System.Object obj)
    {
        if (!(obj is Link)) return false;
        
        Link l = (Link) obj;
        // The anchor is compared first and must not be null on this side. The href then counts as
        // equal when both are null or both hold equal text.
        if (!anchor.Equals(l.anchor)) return false;
        
        // This reference check also covers the case where both hrefs are null.
        if (href == l.href)
            return true;
        
        if ((href == null) != (l.href == null))
            return false;
        return href.Equals(l.href);
    }
    
    protected internal Link(com.zenteza.www._2003._11.oneStep.encodedTypes.Link val)
    {
        href = Tools.cleanUrl(val.href);
        anchor = FeatureMetaData.newValue(val.featureValue, val.baseType, 0);
    }
}
}
