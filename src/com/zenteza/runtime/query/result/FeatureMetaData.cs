/*
 * Wraps a web-service feature metadata record. The constructor copies the id, label, base type,
 * flag bits and key/value attributes, and the Is* properties each test one bit of the flags.
 * newValue turns a serialized FeatureValue into a runtime object. It returns null for missing
 * data, a TallyFeature.Value when the tallied bit is set, and otherwise a plain value or
 * Summarized wrapper chosen by base type and the summarized bit. The static overload takes base
 * type and flags explicitly; the instance overload passes this feature's own.
 */
using FV = com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureValue;

namespace com.zenteza.runtime.query.result
{
    public class FeatureMetaData : Feature
    {
        /// <summary>
        /// Base type codes come from metadata.baseType and are switched on in newValue. CUSTOM has
        /// no case there, so newValue throws for it.
        /// </summary>
        public class BaseTypes
        {
            public const int BOOL = 0;
            public const int DATE_TIME = 1;
            public const int FLOAT = 2;
            public const int INT = 3;
            public const int TEXT = 4;
            public const int TEXT_EXTRACT = 5;
            public const int TAXONOMY = 6;
            public const int LINK = 7;
            public const int IMAGE_URL = 8;
            public const int CUSTOM = System.Int32.MaxValue;
            public BaseTypes()
            {
            }
        }
        /// <summary>
        /// Each flag is a distinct power of two, so flags combine by OR; 192 means SUMMARIZED and
        /// TALLIED are both set.
        /// </summary>
        public class Flags
        {
            public const int NEW = 2;
            public const int INVISIBLE = 4;
            public const int REQUIRED = 8;
            public const int NOT_SERIALIZED = 16;
            public const int OPTIONAL = 32;
            public const int SUMMARIZED = 64;
            public const int TALLIED = 128;
            public const int DIRECT_NAV_URL = 256;
            public const int IDENTIFIER = 512;
            public const int VIEW_BY_OPTION = 1024;
            public const int VIEW_BY_SELECTED = 2048;
            public const int SUMMARIZE_BY_OPTION = 4096;
            public const int SUMMARIZE_BY_SELECTED = 8192;
            public const int ADD_COLUMN_OPTION = 16384;
            public const int SEARCH_BY_OPTION = 32768;
            public const int IR_DRILL_DOWN_OPTION = 65536;
            /// <summary>
            /// Also read by DrillDown.IsMaxFeaturesExceeded against that object's own flags.
            /// </summary>
            public const int MAX_FEATURES_EXCEEDED = 131072;
            public const int MAX_VALUES_EXCEEDED = 262144;
            public const int TAB_FEATURE = 524288;
            public const int LOG_CLICK_THROUGH = 1048576;
            public const int DIRECTORY_FEATURE = 2097152;
            public const int VIEW_BY_FEATURE = 4194304;
            public const int REFINE_SHOW_COUNTS = 8388608;
            public Flags()
            {
            }
        }
        /// <summary>
        /// Determine if the summarized flag is set.
        /// 
        /// 
        /// </summary>
        /// <param name="flags">
        /// The property bit flags from the serialized representation.
        /// </param>
        /// <returns> True if the property constant FLAG_SUMMARIZED is set.
        /// </returns>
        public static bool isSummarized(int flags)
        {
            // Static, so newValue can test raw flags without an instance.
            return (0 != (flags & Flags.SUMMARIZED));
        }
        /// <summary> Determine if the tallied
        /// (FLAG_TALLIED) flag is set. A tallied feature is a feature for which
        /// each value has a numeric total, the tally of the value.
        /// 
        /// 
        /// </summary>
        /// <param name="flags">
        /// The property bit flags from the serialized representation.
        /// </param>
        /// <returns> True if the property constant FLAG_TALLIED is set.
        /// </returns>
        protected internal static bool isTallied(int flags)
        {
            return (0 != (flags & Flags.TALLIED));
        }

        public virtual int BaseType
        {
            get
            {
                return baseType;
            }
        }

        /// <summary>
        /// Built in the constructor, so it is never null, even when the record has no attributes.
        /// </summary>
        public virtual System.Collections.Hashtable Attributes
        {
            get
            {
                return attrs;
            }
        }
        /// <summary>
        /// Returns the raw bits, for callers testing flags that no Is* property covers.
        /// </summary>
        public virtual int getFlags()
        {
            return flags;
        }
        public virtual bool IsNew
        {
            get { return (0 != (flags & Flags.NEW)); }
        }
        public virtual bool IsOptional
        {
            get { return (0 != (flags & Flags.OPTIONAL)); }
        }
        public virtual bool IsSummarized
        {
            get { return (isSummarized(flags)); }
        }
        public virtual bool IsTallied
        {
            get { return (isTallied(flags)); }
        }
        public virtual bool IsDirectNavUri
        {
            get { return (0 != (flags & Flags.DIRECT_NAV_URL)); }
        }
        public virtual bool IsIdentifier
        {
            get { return (0 != (flags & Flags.IDENTIFIER)); }
        }
        /// <summary>
        /// Tests VIEW_BY_SELECTED. VIEW_BY_OPTION and VIEW_BY_FEATURE are separate bits, and
        /// IsViewByFeature reads the latter.
        /// </summary>
        public virtual bool IsViewBy
        {
            get { return (0 != (flags & Flags.VIEW_BY_SELECTED)); }
        }
        public virtual bool IsMaxValuesExceeded
        {
            get { return (0 != (flags & Flags.MAX_VALUES_EXCEEDED)); }
        }
        public virtual bool IsTabFeature
        {
            get { return (0 != (flags & Flags.TAB_FEATURE)); }
        }
        public virtual bool IsDirectoryFeature
        {
            get { return (0 != (flags & Flags.DIRECTORY_FEATURE)); }
        }
        public virtual bool IsLogClickThrough
        {
            get { return (0 != (flags & Flags.LOG_CLICK_THROUGH)); }
        }
        public virtual bool IsRefineShowCounts
        {
            get { return (0 != (flags & Flags.REFINE_SHOW_COUNTS)); }
        }
        public virtual bool IsViewByFeature
        {
            get { return (0 != (flags & Flags.VIEW_BY_FEATURE)); }
        }
        /// <summary>
        /// Uses this feature's base type and flags.
        /// </summary>
        protected internal virtual System.Object newValue(FV data)
        {
            return newValue(data, baseType, flags);
        }
        protected internal static System.Object newValue(FV data, int baseType, int flags)
        {
            System.Object r;
            // A NullValue from the service is treated like missing data. Tallied is checked before
            // base type, so flags of 192 give a TallyFeature.Value even though SUMMARIZED is also
            // set.
            if (data == null || data is com.zenteza.www._2003._11.oneStep.encodedTypes.NullValue)
                r = null;
            else if (isTallied(flags))
                r = new TallyFeature.Value((com.zenteza.www._2003._11.oneStep.encodedTypes.TallyFeatureValue)data, baseType, flags);
            else
            {
                // Each case casts data to the encoded type matching baseType, so a mismatch raises
                // InvalidCastException rather than WebServiceError. Plain bool, float, int and
                // text yield their value field; the other types become wrapper objects.
                switch (baseType)
                {

                    case BaseTypes.BOOL:
                        if (isSummarized(flags))
                            r = new Summarized.Bool((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedBool)data);
                        else
                            r = ((com.zenteza.www._2003._11.oneStep.encodedTypes.BooleanValue)data).value;
                        break;

                    case BaseTypes.DATE_TIME:
                        if (isSummarized(flags))
                            r = new Summarized.DateTime((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedDateTime)data);
                        else
                        {
                            try
                            {
                                // An ArgumentError from Tools.newCalendar is rethrown as
                                // WebServiceError, keeping the original as the inner exception.
                                r = Tools.newCalendar(((com.zenteza.www._2003._11.oneStep.encodedTypes.DateTime)data).comps);
                            }
                            catch (com.zenteza.runtime.exception.ArgumentError e)
                            {
                                throw new com.zenteza.runtime.exception.WebServiceError(data + ": can't convert to Calendar: " + e, e);
                            }
                        }
                        break;

                    case BaseTypes.FLOAT:
                        if (isSummarized(flags))
                            r = new Summarized.Float((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedFloat)data);
                        else
                            r = ((com.zenteza.www._2003._11.oneStep.encodedTypes.FloatValue)data).value;
                        break;

                    case BaseTypes.INT:
                        if (isSummarized(flags))
                            r = new Summarized.Int((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedInt)data);
                        else
                            r = ((com.zenteza.www._2003._11.oneStep.encodedTypes.IntValue)data).value;
                        break;

                    case BaseTypes.TEXT:
                        if (isSummarized(flags))
                            r = new Summarized.Text((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedText)data);
                        else
                            r = ((com.zenteza.www._2003._11.oneStep.encodedTypes.StringValue)data).value;
                        break;

                    case BaseTypes.TEXT_EXTRACT:
                        if (isSummarized(flags))
                            r = new Summarized.TextExtract((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedTextExtract)data);
                        else
                            r = new TextExtract((com.zenteza.www._2003._11.oneStep.encodedTypes.TextExtract)data);
                        break;


                    case BaseTypes.TAXONOMY:
                        if (isSummarized(flags))
                            r = new Summarized.Taxonomy((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedTaxonomy)data);
                        else
                            r = new Taxonomy((com.zenteza.www._2003._11.oneStep.encodedTypes.Taxonomy)data);
                        break;


                    case BaseTypes.LINK:
                        if (isSummarized(flags))
                            r = new Summarized.Link((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedLink)data);
                        else
                            r = new Link((com.zenteza.www._2003._11.oneStep.encodedTypes.Link)data);
                        break;


                    case BaseTypes.IMAGE_URL:
                        if (isSummarized(flags))
                            r = new Summarized.ImageUrl((com.zenteza.www._2003._11.oneStep.encodedTypes.SummarizedImageUrl)data);
                        else
                            r = new ImageUrl((com.zenteza.www._2003._11.oneStep.encodedTypes.ImageUrl)data);
                        break;


                    default:

                        // Reached for CUSTOM and for any code outside 0 to 8.
                        throw new com.zenteza.runtime.exception.WebServiceError(data + ": unsupported base type: " + baseType);

                }
            }
            return r;
        }

        protected internal int baseType;
        protected internal System.Collections.Hashtable attrs;

        /// <summary>
        /// metadata must be non-null, since its id and label are read in the base call.
        /// </summary>
        protected internal FeatureMetaData(com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureMetaData metadata)
            : base(metadata.id, metadata.label)
        {
            this.baseType = metadata.baseType;
            this.flags = metadata.flags;
            this.attrs = new System.Collections.Hashtable();
            com.zenteza.www._2003._11.oneStep.encodedTypes.KeyValPair[] kvs = metadata.attrs;
            if (kvs != null)
            {
                for (int i = 0; i < kvs.Length; i++)
                {
                    com.zenteza.www._2003._11.oneStep.encodedTypes.KeyValPair kv = kvs[i];
                    // Assignment through the indexer, so a repeated key keeps its last value.
                    this.attrs[kv.key] = kv.value;
                }
            }
        }
    }
}
