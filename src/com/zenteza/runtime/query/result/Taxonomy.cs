/*
 * Holds the ordered string components of a taxonomy value and compares two taxonomies component by
 * component.
 */
using com.zenteza.www._2003._11.oneStep.encodedTypes;

namespace com.zenteza.runtime.query.result
{

	public class Taxonomy
	{
		protected internal string[] comps;

		public Taxonomy(string[] comps)
		{
			// The array is stored by reference, so later changes to the caller's array show
			// through Components.
			this.comps = comps;
		}

		public virtual string[] Components
		{
			get
			{
				return comps;
			}
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Taxonomy))
				return false;
			Taxonomy tax = (Taxonomy)obj;
			// Taxonomies are equal only when their lengths match and every position holds an equal
			// string; order matters.
			if (this.comps.Length != tax.comps.Length)
				return false;
			for (var i = 0; i < this.comps.Length; i++)
				if (!this.comps[i].Equals(tax.comps[i]))
					return false;
			return true;
		}

		protected internal Taxonomy(com.zenteza.www._2003._11.oneStep.encodedTypes.Taxonomy val)
		{
			this.comps = val.comps;
		}
	}
}
