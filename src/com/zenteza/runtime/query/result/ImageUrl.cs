using System;

namespace com.zenteza.runtime.query.result
{

/// <summary> Represents a single URL.</summary>
public class ImageUrl
{
    /// <summary> Accessor method to get the URL's source.</summary>
    virtual public System.String Src
    {
        get
        {
            return src;
        }
        
    }
    /// <summary> Accessor method to get the URL's alternate text, to be replaced
    /// if the URL cannot be fetched.
    /// 
    /// </summary>
    virtual public System.String Alt
    {
        get
        {
            return alt;
        }
        
    }
    protected internal System.String src;
    protected internal System.String alt;
    
    public override bool Equals(System.Object obj)
    {
        // A null argument or any object that is not an ImageUrl compares unequal, so the cast
        // below only runs on an ImageUrl.
        if (!(obj is ImageUrl)) return false;
        
        ImageUrl u = (ImageUrl) obj;
        return src.Equals(u.src) && alt.Equals(u.alt);
    }
    
    /// <summary>
    /// Copies both strings from the encoded type; the object keeps no other state.
    /// </summary>
    protected internal ImageUrl(com.zenteza.www._2003._11.oneStep.encodedTypes.ImageUrl val)
    {
        src = val.src;
        alt = val.alt;
    }
}
}
