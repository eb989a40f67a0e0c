/*
 * Extends feature metadata with tally results: a list of values and an optional constrained value,
 * each the root of a tree of Value nodes built recursively from wire-format TallyFeatureValue
 * objects. Each Value holds a count, a converted feature value and constraint type, op and label.
 * From these it can build a Constraint for a caller-supplied feature id, and it adjusts the
 * SUMMARIZED flag depending on whether its constraint type is a range type.
 */
using System;
using com.zenteza.runtime.query;
using com.zenteza.www._2003._11.oneStep.encodedTypes;
using com.zenteza.runtime.query.constraint;

namespace com.zenteza.runtime.query.result
{

	public class TallyFeature : FeatureMetaData
	{
		public class Value
		{
			protected internal object featureValue;
			protected internal int tallyCount;
			protected internal string constraintType;
			protected internal string constraintOp;
			protected internal string constraintLabel;
			protected internal Value[] children;

			public virtual object FeatureValue
			{
				get
				{
					return featureValue;
				}
			}

			public virtual int TallyCount
			{
				get
				{
					return tallyCount;
				}
			}

			public virtual string ConstraintType
			{
				get
				{
					return constraintType;
				}
			}

			public virtual string ConstraintOp
			{
				get
				{
					return constraintOp;
				}
			}

			public virtual string ConstraintLabel
			{
				get
				{
					return constraintLabel;
				}
			}

			/// <summary>
			/// The constraint is built from the stored fields plus the featureId passed in, because
			/// a Value does not know its own feature id.
			/// </summary>
			public virtual Constraint getConstraint(string featureId)
			{
				return Constraint.newInstance(this.ConstraintType, this.ConstraintOp, featureId, this.FeatureValue, this.ConstraintLabel);
			}

			public virtual Value[] Children
			{
				get
				{
					return children;
				}
			}

			public virtual object[] Components
			{
				// Only a Taxonomy value has components; any other value, including null, yields an
				// empty array.
				get
				{
					if (featureValue is Taxonomy)
						return ((Taxonomy)featureValue).Components;
					else
						return new object[0];
				}
			}

			public virtual int getFlags(FeatureMetaData meta)
			{
				return fixFlags(meta.getFlags());
			}

			/// <summary>
			/// A range constraint type sets SUMMARIZED, any other non-null type clears it, and a
			/// null type leaves flags unchanged; for example, SUMMARIZED set with a non-range type
			/// comes back cleared.
			/// </summary>
			protected internal virtual int fixFlags(int flags)
			{
				if (this.constraintType != null)
					if (Constraint.isRangeConstraintType(constraintType))
						flags |= FeatureMetaData.Flags.SUMMARIZED;
					else
						flags &= ~FeatureMetaData.Flags.SUMMARIZED;
				return flags;
			}

			/// <summary>
			/// Children are compared pairwise in order before the scalar fields, so the same
			/// children in a different order make two values unequal.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is Value))
					return false;
				Value tvo = (Value)obj;
				if (children.Length != tvo.children.Length)
					return false;
				for (var i = 0; i < children.Length; i++)
					if (!children[i].Equals(tvo.children[i]))
						return false;
				return object.Equals(this.featureValue, tvo.featureValue) && this.tallyCount == tvo.tallyCount && object.Equals(this.constraintType, tvo.constraintType) && object.Equals(this.constraintOp, tvo.constraintOp) && object.Equals(this.constraintLabel, tvo.constraintLabel);
			}

			protected internal Value(com.zenteza.www._2003._11.oneStep.encodedTypes.TallyFeatureValue val, int baseType, int flags)
			{
				this.constraintType = val.constraintType;
				this.constraintOp = val.constraintOp;
				this.constraintLabel = val.label;
				// fixFlags reads constraintType, so that field must be assigned above this line;
				// TALLIED is removed before the raw value is converted.
				this.featureValue = FeatureMetaData.newValue(val.featureValue, baseType, fixFlags(flags) & ~FeatureMetaData.Flags.TALLIED);
				this.tallyCount = val.tallyCount;
				com.zenteza.www._2003._11.oneStep.encodedTypes.TallyFeatureValue[] children = val.children;
				// A null child list becomes an empty array, which keeps Equals from reading a null
				// children array.
				this.children = new Value[children == null ? 0 : children.Length];
				for (var i = 0; i < this.children.Length; i++)
					this.children[i] = new Value(children[i], baseType, flags);
			}
		}

		protected internal Value constrainedValue;
		protected internal Value[] values;

		public virtual Value ConstrainedValue
		{
			get
			{
				return constrainedValue;
			}
		}

		public virtual Value[] Values
		{
			get
			{
				return values;
			}
		}

		/// <summary>
		/// baseType and flags are fields set by the base constructor, which runs before this body
		/// reads them.
		/// </summary>
		protected internal TallyFeature(com.zenteza.www._2003._11.oneStep.encodedTypes.TallyFeature tallyFeature) : base(tallyFeature)
		{
			com.zenteza.www._2003._11.oneStep.encodedTypes.TallyFeatureValue cval = tallyFeature.constrainedValue;
			// A missing constrained value stays null, while a missing values list becomes an empty
			// array.
			this.constrainedValue = cval == null ? null : new Value(cval, baseType, flags);
			com.zenteza.www._2003._11.oneStep.encodedTypes.TallyFeatureValue[] values = tallyFeature.values;
			this.values = new Value[values == null ? 0 : values.Length];
			for (var i = 0; i < this.values.Length; i++)
				this.values[i] = new Value(values[i], baseType, flags);
		}
	}
}
