/*
 * Converts a wire-format table into runtime objects. Each feature metadata entry is converted
 * first, and each row is then built against that converted metadata array. The direct navigation
 * URI is passed through Tools.cleanUrl, and a null source yields empty arrays.
 */
using com.zenteza.runtime.query;
using com.zenteza.www._2003._11.oneStep.encodedTypes;
using com.zenteza.runtime.query.constraint;

namespace com.zenteza.runtime.query.result
{

	public class Table
	{
		protected internal FeatureMetaData[] metas;
		protected internal FeatureRow[] rows;
		protected internal string directNavUri;

		public virtual FeatureMetaData[] FeatureMetaDatas
		{
			get
			{
				return metas;
			}
		}

		public virtual FeatureRow[] FeatureRows
		{
			get
			{
				return rows;
			}
		}

		public virtual string DirectNavUri
		{
			get
			{
				return directNavUri;
			}
		}

		protected internal Table(com.zenteza.www._2003._11.oneStep.encodedTypes.Table table)
		{
			// A null table gives empty metas and rows and leaves directNavUri null, so callers can
			// iterate the arrays without a null check.
			if (table == null)
			{
				metas = new FeatureMetaData[0];
				rows = new FeatureRow[0];
			}
			else
			{
				com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureMetaData[] metas = table.featureMetaDatas;
				this.metas = new FeatureMetaData[metas.Length];
				for (var i = 0; i < this.metas.Length; i++)
					this.metas[i] = new FeatureMetaData(metas[i]);
				// Rows must be converted after metas, because every FeatureRow receives this.metas
				// and would otherwise see an unfilled array.
				com.zenteza.www._2003._11.oneStep.encodedTypes.FeatureRow[] rows = table.featureRows;
				this.rows = new FeatureRow[rows.Length];
				for (var i = 0; i < this.rows.Length; i++)
					this.rows[i] = new FeatureRow(rows[i], this.metas);
				this.directNavUri = Tools.cleanUrl(table.directNavUri);
			}
		}
	}
}
