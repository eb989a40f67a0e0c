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
        public virtual TallyFeature[] TallyFeatures
        {
            get
            {
                return tallyFeatures;
            }
        }
        protected internal int flags;
        protected internal TallyFeature[] tallyFeatures;

		protected internal DrillSideways(com.zenteza.www._2003._11.oneStep.encodedTypes.DrillSideways drillSideways)
        {
			// A null input still gives a non-null, empty TallyFeatures array, and flags stay 0.
			if (drillSideways == null)
				this.tallyFeatures = new TallyFeature[0];
			else
			{
				this.flags = drillSideways.flags;
				com.zenteza.www._2003._11.oneStep.encodedTypes.TallyFeature[] ws = drillSideways.tallyFeatures;
				// A null tallyFeatures array from the service is treated as empty.
				this.tallyFeatures = new TallyFeature[ws == null ? 0 : ws.Length];
				for (int i = 0; i < this.tallyFeatures.Length; i++)
					this.tallyFeatures[i] = new TallyFeature(ws[i]);
			}
		}
	}
}
