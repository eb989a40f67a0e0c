using System;

namespace com.zenteza.runtime.query.result
{

/// <summary> Represents the current state of sorting for this ResultSet.</summary>
/// <seealso cref="ResultSet.SortByOptions">
/// </seealso>
/// <seealso cref="ResultSet.SortBySelected">
/// </seealso>
public class SortFeature:Feature
{
    /// <summary>
    /// The setter stores any int as given and does not check it against the Direction values.
    /// </summary>
    virtual public int DirectionValue
    {
        get
        {
            return direction;
        }
        
        set
        {
            direction = value;
        }
        
    }
    protected internal int direction;
    
    /// <summary>
    /// Id and label go to Feature; the wire direction is copied unchanged.
    /// </summary>
    protected internal SortFeature(com.zenteza.www._2003._11.oneStep.encodedTypes.SortFeature sortFeature):base(sortFeature.id, sortFeature.label)
    {
        direction = sortFeature.direction;
    }
    
    /// <summary> Enumerates the possible directions to sort with, ascending, descending, or default.</summary>
    public class Direction : com.zenteza.runtime.query.SortFeature.Direction
    {
    }
}
}
