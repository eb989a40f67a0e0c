using TallyFeat = com.zenteza.runtime.query.result.TallyFeature;

namespace com.zenteza.runtime.query.result
{
	public class DrillSideways
	{
        /// <summary>
        /// Access an array of the tallied features in this DrillSideways object.
        /// This array is guaranteed to be non-null.
        /// </summary>
        /// <returns> An array of 0 or more TallyFeatures.
        /// </returns>
        public virtual TallyFeat[] TallyFeatures
        {
            get
            {
                return tallyFeatures;
            }
        }
        protected internal int flags;
        protected internal TallyFeat[] tallyFeatures;

		protected internal DrillSideways(com.zenteza.www._2003._11.oneStep.encodedTypes.DrillSideways drillSideways)
        {
			if (drillSideways == null)
				this.tallyFeatures = new TallyFeat[0];
			else
			{
				this.flags = drillSideways.flags;
				com.zenteza.www._2003._11.oneStep.encodedTypes.TallyFeature[] ws = drillSideways.tallyFeatures;
				this.tallyFeatures = new TallyFeat[ws == null ? 0 : ws.Length];
				for (int i = 0; i < this.tallyFeatures.Length; i++)
					this.tallyFeatures[i] = new TallyFeat(ws[i]);
			}
		}
	}
}
