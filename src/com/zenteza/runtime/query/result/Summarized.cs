using System;
using ArgumentError = com.zenteza.runtime.exception.ArgumentError;
using WebServiceError = com.zenteza.runtime.exception.WebServiceError;
using SummarizedBool = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedBool;
using SummarizedDateTime = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedDateTime;
using SummarizedFloat = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedFloat;
using SummarizedInt = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedInt;
using SummarizedText = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedText;
using SummarizedTextExtract = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedTextExtract;
using SummarizedTaxonomy = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedTaxonomy;
using SummarizedLink = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedLink;
using SummarizedImageUrl = com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedImageUrl;

namespace com.zenteza.runtime.query.result
{

/// <summary> Represents a feature summarization. Summarized features are usually devoid
/// of values necessary to define a benchmark. For example, a feature that
/// represents the temperature of a city will generate a SummarizedFloat with
/// a minValue and a maxValue.
/// 
/// </summary>
/// <seealso cref="FeatureRow">
/// </seealso>
/// <seealso cref="FeatureMetaData">
/// </seealso>
public abstract class Summarized
{
    /// <summary>
    /// True whenever the MAX_VALUES_EXCEEDED bit is set, whatever other bits are set in flags.
    /// </summary>
    protected internal static bool isTruncated(int flags)
    {
        return (flags & FeatureMetaData.Flags.MAX_VALUES_EXCEEDED) != 0;
    }
    
    /// <summary>
    /// Element-wise, order-sensitive comparison using a[i].Equals. Two empty arrays are equal. A
    /// null array or a null element in a throws NullReferenceException. A null in b is passed to
    /// Equals as is.
    /// </summary>
    protected internal static bool areArraysEqual(System.Object[] a, System.Object[] b)
    {
        if (a.Length != b.Length)
            return false;
        for (int i = 0; i < a.Length; i++)
        {
            System.Object o = b[i];
            if (!a[i].Equals(o))
                return false;
        }
        return true;
    }
    
    /// <summary> Represents a single boolean summarized valued.</summary>
    public class Bool : Summarized
    {
        /// <summary> Accessor method to determine if HasFalse is true.
        /// 
        /// </summary>
        /// <returns> true if the feature can take a 'false' value
        /// </returns>
        virtual public bool HasFalse
        {
            get
            {
                return hasFalse;
            }
            
        }
        
        /// <summary> Accessor method to determine if HasTrue is true.
        /// 
        /// </summary>
        /// <returns> true if the feature can take a 'true' value
        /// </returns>
        virtual public bool HasTrue
        {
            get
            {
                return hasTrue;
            }
            
        }
        protected internal bool hasFalse;
        protected internal bool hasTrue;
        
        /// <summary>
        /// Equal only when both the true and the false flags match.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is Bool)) return false;
            
            Bool b = (Bool) obj;
            return hasFalse == b.hasFalse && hasTrue == b.hasTrue;
        }
        
        /// <summary>
        /// Both flags are copied straight from the wire object.
        /// </summary>
        protected internal Bool(SummarizedBool val)
        {
            hasTrue = val.hasTrue;
            hasFalse = val.hasFalse;
        }
    }
    
    /// <summary> Represents a single Calendar instant summarized value. The min and
    /// max values represent the minimum and maximum of all possible
    /// calendar instants for the represented feature.
    /// 
    /// </summary>
    /// <seealso cref="Calendar">
    /// </seealso>
    public class DateTime : Summarized
    {
        virtual public Calendar Min
        {
            get
            {
                return min;
            }
            
        }
        virtual public Calendar Max
        {
            get
            {
                return max;
            }
            
        }
        /// <summary> Constructor that takes a valid Calendar instant for a min and a
        /// max. Caller is responsible for reseting the time zone of the
        /// passed-in instants to represent the context of time-zone-less entities.
        /// </summary>
        public DateTime(Calendar min, Calendar max)
        {
            this.min = min;
            this.max = max;
        }
        
        protected internal Calendar min;
        protected internal Calendar max;
        
        /// <summary>
        /// Compares min and max with Calendar.Equals, so a null min throws.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is DateTime)) return false;
            
            DateTime t = (DateTime) obj;
            return min.Equals(t.min) && max.Equals(t.max);
        }
        
        /// <summary>
        /// Both instants are built from the wire components. If min fails to convert, max is never
        /// attempted.
        /// </summary>
        protected internal DateTime(SummarizedDateTime val)
        {
            try
            {
                min = com.zenteza.runtime.Tools.newCalendar(val.minValue.comps);
                max = com.zenteza.runtime.Tools.newCalendar(val.maxValue.comps);
            }
            catch (ArgumentError e)
            {
                // An ArgumentError from the conversion is rethrown as WebServiceError, with the
                // cause kept and val in the message. Other exceptions pass through unchanged.
                throw new WebServiceError(val + ": can't convert to Summarized.DateTime: " + e, e);
            }
        }
    }
    
    /// <summary> Represents a single float summarized value, modeled with a min and max.</summary>
    public class Float : Summarized
    {
        virtual public double Min
        {
            get
            {
                return min;
            }
            
        }
        virtual public double Max
        {
            get
            {
                return max;
            }
            
        }
        /// <summary> Constructor that takes a valid double for a min and
        /// a max.
        /// </summary>
        public Float(double min, double max)
        {
            this.min = min;
            this.max = max;
        }
        
        protected internal double min;
        protected internal double max;
        
        /// <summary>
        /// Uses ==, so a NaN bound never equals itself and 0.0 equals -0.0. For example, Float(NaN,
        /// 1) is not equal to another Float(NaN, 1).
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is Float)) return false;
            
            Float f = (Float) obj;
            return min == f.min && max == f.max;
        }
        
        /// <summary>
        /// Bounds are copied as sent. Nothing checks that min &lt;= max.
        /// </summary>
        protected internal Float(SummarizedFloat val)
        {
            min = val.minValue;
            max = val.maxValue;
        }
    }
    
    /// <summary> Represents a single integer summarized value, modeled with a min and max.</summary>
    public class Int : Summarized
    {
        virtual public int Min
        {
            get
            {
                return min;
            }
            
        }
        virtual public int Max
        {
            get
            {
                return max;
            }
            
        }
        /// <summary> Constructor that takes an int for a min and a max.</summary>
        public Int(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
        
        protected internal int min;
        protected internal int max;
        
        /// <summary>
        /// Plain value comparison of both bounds.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is Int)) return false;
            
            Int i = (Int) obj;
            return min == i.min && max == i.max;
        }
        
        protected internal Int(SummarizedInt val)
        {
            min = val.minValue;
            max = val.maxValue;
        }
    }
    
    /// <summary> Represents a single string summarized value.  This is a plain
    /// string, not to be confused with the String type as that type is used
    /// only for summarizations of strings of text.
    /// 
    /// </summary>
    /// <seealso cref="TextExtract">
    /// </seealso>
    public class Text : Summarized
    {
        /// <summary> Accessor method to get the Strings.
        /// 
        /// </summary>
        /// <returns> non-null, but may be empty
        /// </returns>
        virtual public System.String[] Strings
        {
            get
            {
                return strings;
            }
            
        }
        /// <summary> Accessor method to determine if this result is truncated.
        /// 
        /// </summary>
        /// <returns> true iff the represented summarization is truncated
        /// </returns>
        virtual public bool IsTruncated
        {
            get
            {
                return isTruncated;
            }
            
        }
        /// <summary> Constructor to create a Text instance from the specified
        /// array of Strings.
        /// 
        /// </summary>
        /// <param name="strings">non-null, but may be empty
        /// </param>
        public Text(System.String[] strings)
        {
            this.strings = strings;
        }
        
        protected internal System.String[] strings;
        internal bool isTruncated;
        
        /// <summary>
        /// Only the strings are compared, in order. IsTruncated does not take part, so a truncated
        /// and an untruncated Text with the same strings are equal.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is Text)) return false;
            return areArraysEqual(strings, ((Text) obj).strings);
        }
        
        /// <summary>
        /// Keeps the wire array itself. Truncation comes from the flags bit.
        /// </summary>
        protected internal Text(SummarizedText val)
        {
            strings = val.strings;
            isTruncated = Summarized.isTruncated(val.flags);
        }
    }
    
    /// <summary> Represents a single String summarized value. Special-case of a feature
    /// whose underlying type is a string.
    /// 
    /// </summary>
    /// <seealso cref="Text">
    /// </seealso>
    public class TextExtract : Summarized
    {
        /// <summary> Accessor method to get the passages.
        /// 
        /// </summary>
        /// <returns> non-null, but may be empty
        /// </returns>
        virtual public com.zenteza.runtime.query.result.TextExtract[] Extracts
        {
            get
            {
                return extracts;
            }
            
        }
        /// <summary> Accessor method to determine if this result is truncated.
        /// 
        /// </summary>
        /// <returns> true iff the represented summarization is truncated
        /// </returns>
        virtual public bool IsTruncated
        {
            get
            {
                return isTruncated;
            }
            
        }
        protected internal com.zenteza.runtime.query.result.TextExtract[] extracts;
        internal bool isTruncated;
        
        /// <summary>
        /// Only the extracts are compared, in order. IsTruncated is ignored.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is TextExtract)) return false;
            return areArraysEqual(extracts, ((TextExtract) obj).extracts);
        }
        
        /// <summary>
        /// Wraps each wire extract one-to-one, in the same order. An empty wire array gives an
        /// empty array, and a null one throws.
        /// </summary>
        protected internal TextExtract(SummarizedTextExtract val)
        {
            com.zenteza.www._2003._11.oneStep.encodedTypes.TextExtract[] x = val.extracts;
            extracts = new com.zenteza.runtime.query.result.TextExtract[x.Length];
            for (int i = 0; i < extracts.Length; i++)
                extracts[i] = new com.zenteza.runtime.query.result.TextExtract(x[i]);
            isTruncated = Summarized.isTruncated(val.flags);
        }
    }
    
    /// <summary> Represents a single taxonomic summarized value. In particular, it
    /// models some enumerated class within an ZentezaDS object.
    /// 
    /// </summary>
    /// <seealso cref="com.zenteza.runtime.query.result.Taxonomy">
    /// </seealso>
    public class Taxonomy : Summarized
    {
        /// <summary> Accessor method to get the taxonomies.
        /// 
        /// </summary>
        /// <returns> non-null, but may be empty
        /// </returns>
        virtual public com.zenteza.runtime.query.result.Taxonomy[] Taxonomies
        {
            get
            {
                return taxonomies;
            }
            
        }
        /// <summary> Accessor method to determine if this result is truncated.
        /// 
        /// </summary>
        /// <returns> true iff the represented summarization is truncated
        /// </returns>
        virtual public bool IsTruncated
        {
            get
            {
                return isTruncated;
            }
            
        }
        protected internal com.zenteza.runtime.query.result.Taxonomy[] taxonomies;
        internal bool isTruncated;
        
        /// <summary>
        /// Only the taxonomies are compared, in order. IsTruncated is ignored.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is Taxonomy)) return false;
            return areArraysEqual(taxonomies, ((Taxonomy) obj).taxonomies);
        }
        
        /// <summary>
        /// Wraps each wire taxonomy one-to-one, in order. A null wire array throws.
        /// </summary>
        protected internal Taxonomy(SummarizedTaxonomy val)
        {
            com.zenteza.www._2003._11.oneStep.encodedTypes.Taxonomy[] x = val.taxonomies;
            taxonomies = new com.zenteza.runtime.query.result.Taxonomy[x.Length];
            for (int i = 0; i < taxonomies.Length; i++)
                taxonomies[i] = new com.zenteza.runtime.query.result.Taxonomy(x[i]);
            isTruncated = Summarized.isTruncated(val.flags);
        }
    }
    
    /// <summary> Represents a single URL-based link summarized value.</summary>
    public class Link : Summarized
    {
        /// <summary> Accessor method to get the list of links.
        /// 
        /// </summary>
        /// <returns> non-null, but may be empty
        /// </returns>
        virtual public com.zenteza.runtime.query.result.Link[] Links
        {
            get
            {
                return links;
            }
            
        }
        /// <summary> Accessor method to determine if this result is truncated.
        /// 
        /// </summary>
        /// <returns> true iff the represented summarization is truncated
        /// </returns>
        virtual public bool IsTruncated
        {
            get
            {
                return isTruncated;
            }
            
        }
        protected internal com.zenteza.runtime.query.result.Link[] links;
        internal bool isTruncated;
        
        /// <summary>
        /// Only the links are compared, in order. IsTruncated is ignored.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is Link)) return false;
            return areArraysEqual(links, ((Link) obj).links);
        }
        
        /// <summary>
        /// Wraps each wire link one-to-one, in order. A null wire array throws.
        /// </summary>
        protected internal Link(SummarizedLink val)
        {
            com.zenteza.www._2003._11.oneStep.encodedTypes.Link[] x = val.links;
            links = new com.zenteza.runtime.query.result.Link[x.Length];
            for (int i = 0; i < links.Length; i++)
                links[i] = new com.zenteza.runtime.query.result.Link(x[i]);
            isTruncated = Summarized.isTruncated(val.flags);
        }
    }
    
    /// <summary> Represents a single URL-based image summarized valued. This class is
    /// deprecated in favor of Link.
    /// 
    /// </summary>
    /// <seealso cref="Link">
    /// </seealso>
    public class ImageUrl : Summarized
    {
        /// <summary> Accessor method to get the list of image urls.
        /// 
        /// </summary>
        /// <returns> non-null, but may be empty
        /// </returns>
        virtual public com.zenteza.runtime.query.result.ImageUrl[] ImageUrls
        {
            get
            {
                return imageUrls;
            }
            
        }
        /// <summary> Accessor method to determine if this result is truncated.
        /// 
        /// </summary>
        /// <returns> true iff the represented summarization is truncated
        /// </returns>
        virtual public bool IsTruncated
        {
            get
            {
                return isTruncated;
            }
            
        }
        protected internal com.zenteza.runtime.query.result.ImageUrl[] imageUrls;
        internal bool isTruncated;
        
        /// <summary>
        /// Only the image urls are compared, in order. IsTruncated is ignored.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (!(obj is ImageUrl)) return false;
            return areArraysEqual(imageUrls, ((ImageUrl) obj).imageUrls);
        }
        
        /// <summary>
        /// Wraps each wire image url one-to-one, in order. A null wire array throws.
        /// </summary>
        protected internal ImageUrl(SummarizedImageUrl val)
        {
            com.zenteza.www._2003._11.oneStep.encodedTypes.ImageUrl[] x = val.imageUrls;
            imageUrls = new com.zenteza.runtime.query.result.ImageUrl[x.Length];
            for (int i = 0; i < imageUrls.Length; i++)
                imageUrls[i] = new com.zenteza.runtime.query.result.ImageUrl(x[i]);
            isTruncated = Summarized.isTruncated(val.flags);
        }
    }
}
}
