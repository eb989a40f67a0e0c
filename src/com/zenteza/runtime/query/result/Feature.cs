/*
 * Result-side feature that adds a display label to the id held by the query Feature base;
 * FeatureMetaData builds on it.
 */
using FV = com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureValue;

namespace com.zenteza.runtime.query.result
{
    public class Feature : com.zenteza.runtime.query.Feature
    {
        public virtual string Label
        {
            get
            {
                return label;
            }
        }
        protected internal string label;

        protected internal Feature(string id, string label) : base(id)
        {
            this.label = label;
        }
        public class Flags : com.zenteza.runtime.query.Feature.Flags
        {
            public Flags()
            {
            }
        }
    }
	
}
