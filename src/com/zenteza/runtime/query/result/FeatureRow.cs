using System;

namespace com.zenteza.runtime.query.result
{
/// <summary> Represents the row of feature values associated with a class within a
/// knowledge catalog.
/// 
/// </summary>
/// <seealso cref="FeatureMetaData">
/// </seealso>
/// <seealso cref="Connector.execute(Query)">
/// </seealso>
/// <seealso cref="QueryResult">
/// </seealso>
public class FeatureRow
{
    protected internal System.Object[] values;
    /// <summary> Accessor method to get  the feature values.  Each value's type is
    /// determined by the corresponding FeatureMetaData.getBaseType()
    /// </summary>
    virtual public System.Object[] FeatureValues
    {
        get
        {
            return values;
        }
        
    }
    protected internal FeatureRow(com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureRow row, FeatureMetaData[] metadatas)
    {
        // Values and metadata are paired by index, so metadatas needs at least as many entries as
        // row.featureValues. If it has fewer, an IndexOutOfRangeException is thrown, and a null
        // featureValues throws here too.
        com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureValue[] inVals = row.featureValues;
        values = new System.Object[inVals.Length];
        for (int i = 0; i < values.Length; i++)
            values[i] = metadatas[i].newValue(inVals[i]);
    }
}
}
