namespace com.zenteza.runtime.query
{

/// <summary> Represents an ZentezaQL feature which can be sorted.</summary>
public class SortFeature : Feature
{
    /// <summary>
    /// Holds one of the Direction constants, but the setter does not check the range, so any int is
    /// stored as given.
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
    /// <summary>
    /// -1 (Direction.DEFAULT) leaves the choice to the backend; 0 and 1 fix the order.
    /// </summary>
    protected internal int direction;
    /// <summary> Standard constructor, set the sort direction to default for this feature.</summary>
    public SortFeature(System.String id):this(id, Direction.DEFAULT)
    {
    }
    
    /// <summary> Constructor used when a specific sortFeature is to be specified.</summary>
    public SortFeature(System.String id, int direction):base(id)
    {
        this.direction = direction;
    }
    
    /// <summary> Possible directions to sort with.</summary>
    public class Direction
    {
        /// <summary> Sort in descending order.</summary>
        public const int DESCENDING = 0;
        /// <summary> Sort in ascending order.</summary>
        public const int ASCENDING = 1;
        /// <summary> Sort in default order. The direction is up to the backend and possibly the type of feature.</summary>
        public const int DEFAULT = - 1;
    }
}
}
