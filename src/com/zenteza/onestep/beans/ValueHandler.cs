/*
 * Wraps one feature value from a query result in a typed view chosen by an integer type code. Init
 * creates the nested value object for that code and stores it in both its typed field and the
 * shared value field, so at most one typed accessor is non-null. The nested types check the
 * summarized flag and throw LayoutsException when a single-value accessor meets a summary
 * aggregate, or the reverse. CreateInstance builds a handler from feature metadata, while the
 * one-argument constructor infers the type from the object's runtime type.
 */
using System;
using System.Text;
namespace com.zenteza.onestep.beans
{
	
	using Constraint = com.zenteza.runtime.query.constraint.Constraint;
	using Example = com.zenteza.runtime.query.constraint.Example;
	using Calendar = com.zenteza.runtime.Calendar;
	using FeatureMetaData = com.zenteza.runtime.query.result.FeatureMetaData;
	using ImageUrl = com.zenteza.runtime.query.result.ImageUrl;
	using Link = com.zenteza.runtime.query.result.Link;
	using Summarized = com.zenteza.runtime.query.result.Summarized;
	using TallyFeature = com.zenteza.runtime.query.result.TallyFeature;
	using TextExtract = com.zenteza.runtime.query.result.TextExtract;
	using Taxonomy = com.zenteza.runtime.query.result.Taxonomy;
	
	public class ValueHandler
	{
		/// <summary>
		/// The numeric codes match the int type passed to Init and feature.BaseType. A code not
		/// listed here matches no case in Init, so no value object is created and IsNull is true.
		/// </summary>
		private enum FeatureType
		{
			BOOL = 0,
			DATETIME = 1,
			FLOAT = 2,
			INT = 3,
			TEXT = 4,
			TEXTEXTRACT = 5,
			TAXONOMY = 6,
			LINK = 7,
			IMAGE = 8,
			CUSTOM = int.MaxValue
		}
		
		/// <summary>
		/// Zero unless set; CreateInstance copies it from a tallied input and TallyValueHandler
		/// assigns it in its constructor.
		/// </summary>
		virtual public int TallyCount
		{
			get
			{
				return tallyCount;
			}
			
			set
			{
				this.tallyCount = value;
			}
			
		}
		virtual public string FeatureId
		{
			get
			{
				return featureId;
			}
		}
		virtual public BaseValue Value
		{
			get
			{
				return value;
			}
		}
		/// <summary>
		/// Null when InitConstraint has not been called or was given null.
		/// </summary>
		virtual public string ConstraintLabel
		{
			get
			{
				if (constraint != null)
					return constraint.ConstraintLabel;
				else
					return null;
			}
		}
		/// <summary>
		/// Returns the raw wrapped object, which for a summarized value is the Summarized aggregate
		/// rather than a single value.
		/// </summary>
		virtual public System.Object FeatureValue
		{
			get
			{
				if (IsNull)
					return null;
				else
					return Value.Object;
			}
		}
		/// <summary>
		/// True when Init created no value object (an unlisted type code) or the wrapped object is
		/// null; TextExtractValue widens this to extracts without spans.
		/// </summary>
		virtual public bool IsNull
		{
			get
			{
				return value == null || value.IsNull;
			}
		}
		virtual public bool IsTallied
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// False when no value object exists; callers branch on this to choose between Value and
		/// the Summarized accessors.
		/// </summary>
		virtual public bool IsSummarized
		{
			get
			{
				if (value == null)
					return false;
				else
					return value.IsSummarized;
			}
		}
		/// <summary>
		/// Each typed accessor returns null unless Init chose that type; use Value for the
		/// type-independent view.
		/// </summary>
		virtual public BooleanValue Bool
		{
			get
			{
				return boolValue;
			}
		}
		virtual public DateTimeValue DateTime
		{
			get
			{
				return dateTimeValue;
			}
		}
		virtual public FloatValue Float
		{
			get
			{
				return floatValue;
			}
		}
		virtual public IntValue Int
		{
			get
			{
				return intValue;
			}
		}
		virtual public TaxonomyValue Taxonomy
		{
			get
			{
				return taxonomyValue;
			}
		}
		virtual public TextExtractValue TextExtract
		{
			get
			{
				return textExtractValue;
			}
		}
		virtual public TextValue Text
		{
			get
			{
				return textValue;
			}
		}
		virtual public LinkValue Link
		{
			get
			{
				return linkValue;
			}
		}
		virtual public ImageUrlValue ImageUrl
		{
			get
			{
				return imageValue;
			}
		}
		virtual public CustomValue Custom
		{
			get
			{
				return customValue;
			}
		}
		virtual public Constraint Constraint
		{
			get
			{
				return constraint;
			}
		}
		/// <summary>
		/// Only InitConstraint sets this; CreateInstance and VoiceOver.Item both pass false.
		/// </summary>
		virtual public bool MatchesConstraint
		{
			get
			{
				return matchesConstraint;
			}
		}
		virtual public bool Null
		{
			get
			{
				return IsNull;
			}
		}
		private BaseValue value = null;
		private BooleanValue boolValue = null;
		private DateTimeValue dateTimeValue = null;
		private FloatValue floatValue = null;
		private IntValue intValue = null;
		private TextValue textValue = null;
		private TextExtractValue textExtractValue = null;
		private TaxonomyValue taxonomyValue = null;
		private LinkValue linkValue = null;
		private ImageUrlValue imageValue = null;
		private CustomValue customValue = null;
		private Constraint constraint = null;
		private bool matchesConstraint = false;
		
		/// <summary>
		/// Protected internal so TallyValueHandler can assign it in its constructor.
		/// </summary>
		protected internal int tallyCount = 0;
		/// <summary>
		/// Stays empty for handlers built by the inferring constructor, such as link anchors and
		/// VoiceOver items.
		/// </summary>
		private string featureId = "";
		/// <summary>
		/// Set only by CreateInstance; every constructor leaves it false.
		/// </summary>
		private bool shouldEscape = false;
		
		/// <summary>
		/// Holds the raw object and whether it is a Summarized aggregate. Subclasses cast the
		/// object to the type they expect, so a mismatched object shows up as an
		/// InvalidCastException on access.
		/// </summary>
		public class BaseValue
		{
			virtual public bool IsNull
			{
				get
				{
					// Only a null object counts as null here; TextExtractValue overrides this.
					return value == null;
				}
			}
			virtual public bool Null
			{
				get
				{
					return IsNull;
				}
			}
			virtual public bool IsSummarized
			{
				get
				{
					return summarized;
				}
			}
			virtual public System.Object Object
			{
				get
				{
					return value;
				}
			}
			protected internal System.Object value;
			protected internal bool summarized;
			
			public BaseValue(System.Object obj, bool summarized)
			{
				this.value = obj;
				this.summarized = summarized;
			}
			
			/// <summary>
			/// Guards the Summarized accessors; the exception message includes this object's
			/// ToString.
			/// </summary>
			public virtual void  EnsureSummarized()
			{
				if (!summarized)
					throw new com.zenteza.onestep.exception.LayoutsException(this + ": expected to be summarized by ValueHandler");
			}
			
			/// <summary>
			/// Guards the single-value accessors, which cast the object to a plain type.
			/// </summary>
			public virtual void  EnsureNotSummarized()
			{
				if (summarized)
					throw new com.zenteza.onestep.exception.LayoutsException(this + ": expected to be non-summarized by ValueHandler");
			}
		}
		
		public class BooleanValue:BaseValue
		{
			virtual public bool Value
			{
				get
				{
					EnsureNotSummarized();
					// Unboxing needs a boxed bool; a null object throws, so check IsNull first.
					return (bool) value;
				}
				
			}
			virtual public bool SummarizedHasTrue
			{
				get
				{
					EnsureSummarized();
					Summarized.Bool b = (Summarized.Bool) value;
					return b.HasTrue;
				}
				
			}
			virtual public bool SummarizedHasFalse
			{
				get
				{
					EnsureSummarized();
					Summarized.Bool b = (Summarized.Bool) value;
					return b.HasFalse;
				}
				
			}
			
			public BooleanValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		public class DateTimeValue:BaseValue
		{
			virtual public Calendar Value
			{
				get
				{
					EnsureNotSummarized();
					return (Calendar) value;
				}
				
			}
			virtual public Calendar SummarizedMin
			{
				get
				{
					EnsureSummarized();
					Summarized.DateTime Dt = (Summarized.DateTime) value;
					return Dt.Min;
				}
				
			}
			virtual public Calendar SummarizedMax
			{
				get
				{
					EnsureSummarized();
					Summarized.DateTime Dt = (Summarized.DateTime) value;
					return Dt.Max;
				}
				
			}
			/// <summary>
			/// True when the summarized range covers one instant, that is, Min equals Max; it
			/// throws if Min is null.
			/// </summary>
			virtual public bool SummarizedMaxEqualsMin
			{
				get
				{
					EnsureSummarized();
					return SummarizedMin.Equals(SummarizedMax);
				}
				
			}
			
			public DateTimeValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		public class FloatValue:BaseValue
		{
			virtual public float Value
			{
				get
				{
					EnsureNotSummarized();
					// Accepts a boxed float or double; a double is narrowed, so 0.1d becomes the
					// nearest float and the extra precision is lost. Any other object, null
					// included, gives 0.
					float f = 0;
					if (value is float)
					{
						f = (float) value;
					}
					else if (value is double)
					{
						double df = (double) value;
						f = (float) df;
					}
					return f;
				}
				
			}
			virtual public float SummarizedMin
			{
				get
				{
					EnsureSummarized();
					Summarized.Float F = (Summarized.Float) value;
					// The explicit cast narrows the aggregate bound if it is wider than float.
					return (float) F.Min;
				}
				
			}
			virtual public float SummarizedMax
			{
				get
				{
					EnsureSummarized();
					Summarized.Float F = (Summarized.Float) value;
					return (float) F.Max;
				}
				
			}
			
			public FloatValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		public class IntValue:BaseValue
		{
			virtual public int Value
			{
				get
				{
					EnsureNotSummarized();
					// Unboxing needs exactly a boxed int; a boxed long or a null object throws.
					return (int) value;
				}
				
			}
			virtual public int SummarizedMin
			{
				get
				{
					EnsureSummarized();
					Summarized.Int I = (Summarized.Int) value;
					return I.Min;
				}
				
			}
			virtual public int SummarizedMax
			{
				get
				{
					EnsureSummarized();
					Summarized.Int I = (Summarized.Int) value;
					return I.Max;
				}
				
			}
			
			public IntValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		public class TextValue:BaseValue
		{
			virtual public TextValue[] SummarizedValues
			{
				get
				{
					EnsureSummarized();
					Summarized.Text T = (Summarized.Text) value;
					string[] s = T.Strings;
					// Each string of the aggregate becomes a non-summarized TextValue, so callers
					// can read Value on the elements; an empty aggregate gives an empty array.
					TextValue[] ts = new TextValue[s.Length];
					for (int i = 0; i < s.Length; i++)
						ts[i] = new TextValue(s[i], false);
					return ts;
				}
				
			}
			virtual public string Value
			{
				get
				{
					EnsureNotSummarized();
					return (string) value;
				}
				
			}
			virtual public int Length
			{
				get
				{
					EnsureNotSummarized();
					string str = (string) value;
					// Throws on a null object; check IsNull first.
					return str.Length;
				}
				
			}
			
			public TextValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		public class TextExtractValue:BaseValue
		{
			virtual public TextExtract Value
			{
				get
				{
					EnsureNotSummarized();
					return (TextExtract) value;
				}
				
			}
			virtual public TextExtractValue[] SummarizedValues
			{
				get
				{
					EnsureSummarized();
					Summarized.TextExtract Te = (Summarized.TextExtract) value;
                    TextExtract[] textE = Te.Extracts;
					// Same pattern as text: each extract is wrapped as a non-summarized
					// TextExtractValue.
					TextExtractValue[] tes = new TextExtractValue[textE.Length];
					for (int i = 0; i < textE.Length; i++)
						tes[i] = new TextExtractValue(textE[i], false);
					return tes;
				}
				
			}
			/// <summary>
			/// A non-summarized extract with a null or empty span array counts as null, so it
			/// behaves like a missing value. A non-null summarized aggregate is never null.
			/// </summary>
			public override bool IsNull
			{
				get
				{
					if (value == null)
						return true;
					else
					{
						if (!IsSummarized)
						{
							TextExtract te = (TextExtract) value;
                            TextExtract.Span[] spans = te.Spans;
							if (spans == null || spans.Length == 0)
								return true;
						}
						return false;
					}
				}
				
			}
			
			public TextExtractValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		public class TaxonomyValue:BaseValue
		{
			virtual public string[] Components
			{
				get
				{
					EnsureNotSummarized();
					Taxonomy tx = (Taxonomy) value;
					return tx.Components;
				}
				
			}
			/// <summary>
			/// Returns the deepest component, e.g. "C" for {"A","B","C"}. A null array gives "",
			/// and indexing Length - 1 needs at least one component.
			/// </summary>
			virtual public string LastComponent
			{
				get
				{
					EnsureNotSummarized();
					Taxonomy tx = (Taxonomy) value;
					string[] comps = tx.Components;
					if (comps == null)
						return "";
					else
						return comps[comps.Length - 1];
				}
				
			}
			virtual public TaxonomyValue[] SummarizedValues
			{
				get
				{
					EnsureSummarized();
					Summarized.Taxonomy st = (Summarized.Taxonomy) value;
					Taxonomy[] t = st.Taxonomies;
					TaxonomyValue[] tv = new TaxonomyValue[t.Length];
					for (int i = 0; i < t.Length; i++)
						tv[i] = new TaxonomyValue(t[i], false);
					return tv;
				}
				
			}
			
			public TaxonomyValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		public class LinkValue:BaseValue
		{
			/// <summary>
			/// Wraps the anchor with the inferring constructor, so the anchor can be text, an image
			/// or any other recognized type. The new handler has an empty feature id and
			/// ShouldEscape false.
			/// </summary>
			virtual public ValueHandler Anchor
			{
				get
				{
					EnsureNotSummarized();
					Link li = (Link) value;
					return new ValueHandler(li.Anchor);
				}
				
			}
			virtual public string Href
			{
				get
				{
					EnsureNotSummarized();
					Link l = (Link) value;
					return l.Href;
				}
				
			}
			virtual public LinkValue[] SummarizedValues
			{
				get
				{
					EnsureSummarized();
					Summarized.Link sl = (Summarized.Link) value;
					Link[] links = sl.Links;
					LinkValue[] th = new LinkValue[links.Length];
					// Each link is rewrapped as non-summarized and inherits this value's
					// click-through flag.
					for (int i = 0; i < links.Length; i++)
						th[i] = new LinkValue(links[i], false, logClickThrough);
					return th;
				}
				
			}
			virtual public bool IsLogClickThrough
			{
				get
				{
					return logClickThrough;
				}
				
			}
			/// <summary>
			/// Set only through the constructor; Init passes in the handler's logClickThrough
			/// argument.
			/// </summary>
			private bool logClickThrough = false;
			
			public LinkValue(System.Object obj, bool summarized, bool logClickThrough):base(obj, summarized)
			{
				this.logClickThrough = logClickThrough;
			}
		}
		
		public class ImageUrlValue:BaseValue
		{
			virtual public string Alt
			{
				get
				{
					EnsureNotSummarized();
					ImageUrl imgurl = (ImageUrl) value;
					string s = imgurl.Alt;
					// A null alt text is replaced by "", so this getter always returns a string.
					if (s == null)
						s = "";
					return s;
				}
				
			}
			virtual public string Src
			{
				get
				{
					EnsureNotSummarized();
					ImageUrl imgurl = (ImageUrl) value;
					// Src is passed through unchanged, with no null substitution.
					return imgurl.Src;
				}
				
			}
			virtual public ImageUrlValue[] SummarizedValues
			{
				get
				{
					EnsureSummarized();
					Summarized.ImageUrl sli = (Summarized.ImageUrl) value;
					ImageUrl[] imageUrls = sli.ImageUrls;
					ImageUrlValue[] iuvs = new ImageUrlValue[imageUrls.Length];
					for (int i = 0; i < imageUrls.Length; i++)
						iuvs[i] = new ImageUrlValue(imageUrls[i], false);
					return iuvs;
				}
				
			}
			
			public ImageUrlValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		public class CustomValue:BaseValue
		{
			virtual public System.Object Value
			{
				get
				{
					EnsureNotSummarized();
					return value;
				}
				
			}
			
			public CustomValue(System.Object obj, bool summarized):base(obj, summarized)
			{
			}
		}
		
		
		/// <summary>
		/// Uses the caller's type code as given, with no inference from obj. The summarized flag
		/// must match the object, or the typed accessors will throw or fail their casts.
		/// </summary>
		public ValueHandler(System.Object obj, int type, bool summarized, string featureId, bool logClickThrough)
		{
			Init(obj, type, summarized, featureId, logClickThrough);
		}
		
		
		/// <summary>
		/// Builds the handler for one result value of a feature. For a TallyFeature.Value it wraps
		/// the inner feature value, takes the summarized flag from that value's own flags rather
		/// than from the feature, and copies its tally count. Any other object is wrapped with the
		/// feature's settings.
		/// </summary>
		public static ValueHandler CreateInstance(FeatureMetaData feature, System.Object obj)
		{
			ValueHandler handler;
			if (obj is TallyFeature.Value)
			{
				TallyFeature.Value tallyValue = (TallyFeature.Value) obj;
				int flags = tallyValue.getFlags(feature);
				handler = new ValueHandler(tallyValue.FeatureValue, feature.BaseType, FeatureMetaData.isSummarized(flags), feature.Id, feature.IsLogClickThrough);
				handler.TallyCount = tallyValue.TallyCount;
			}
			else
				handler = new ValueHandler(obj, feature.BaseType, feature.IsSummarized, feature.Id, feature.IsLogClickThrough);
			
			// Identifier features get an Example constraint built from obj.ToString(). Here obj is
			// the original argument, which for tallied input is the TallyFeature.Value wrapper and
			// not the inner value.
			if (obj != null && feature.IsIdentifier)
			{
				Constraint c = new Example(feature.Id, obj.ToString(), new string[0]);
				handler.InitConstraint(c, false);
			}
			
			System.String mimetype;
			// A mimetype of "text/html" turns escaping off and any other mimetype turns it on;
			// with no mimetype attribute the default of false stays.
			if ((mimetype = (string) feature.Attributes["mimetype"]) != null)
				handler.shouldEscape = !mimetype.Equals("text/html");
			// Runs after the mimetype check, so text extracts are never escaped whatever their
			// mimetype says.
			if (feature.BaseType == (int) FeatureType.TEXTEXTRACT)
				handler.shouldEscape = false;

			return handler;
		}
		
		/// <summary>
		/// Sets featureId first, then one typed field plus value; for a code missing from
		/// FeatureType every typed field stays null.
		/// </summary>
		protected internal virtual void  Init(System.Object obj, int type, bool summarized, string featureId, bool logClickThrough)
		{
			this.featureId = featureId;
            switch ((FeatureType)type)
			{
                
				case FeatureType.BOOL: 
					boolValue = new BooleanValue(obj, summarized);
					value = boolValue;
					break;
				
				case FeatureType.DATETIME: 
					dateTimeValue = new DateTimeValue(obj, summarized);
					value = dateTimeValue;
					break;
				
				case FeatureType.FLOAT: 
					floatValue = new FloatValue(obj, summarized);
					value = floatValue;
					break;
				
				case FeatureType.INT: 
					intValue = new IntValue(obj, summarized);
					value = intValue;
					break;
				
				case FeatureType.TEXT: 
					textValue = new TextValue(obj, summarized);
					value = textValue;
					break;
				
				case FeatureType.TEXTEXTRACT: 
					textExtractValue = new TextExtractValue(obj, summarized);
					value = textExtractValue;
					break;
				
				case FeatureType.TAXONOMY: 
					taxonomyValue = new TaxonomyValue(obj, summarized);
					value = taxonomyValue;
					break;
				
				case FeatureType.LINK: 
					linkValue = new LinkValue(obj, summarized, logClickThrough);
					value = linkValue;
					break;
				
				case FeatureType.IMAGE: 
					imageValue = new ImageUrlValue(obj, summarized);
					value = imageValue;
					break;

				case FeatureType.CUSTOM: 
					customValue = new CustomValue(obj, summarized);
					value = customValue;
					break;
			}
		}
		
		/// <summary>
		/// Infers the type and summarized flag from the runtime type. Plain values map to their
		/// type, Summarized aggregates map to the same type with summarized true, and anything else
		/// maps to CUSTOM. Example: a double 3.5 gives FLOAT unsummarized, and a Summarized.Int
		/// gives INT summarized.
		/// </summary>
		public ValueHandler(System.Object value)
		{
			bool summarized = false;
			// TEXT is the default, so a null value yields a TextValue that wraps null, and IsNull
			// is true.
			int type = (int) FeatureType.TEXT;
			if (value != null)
			{
				if (value is bool)
					type = (int) FeatureType.BOOL;
				else if (value is Summarized.Bool)
				{
					type = (int) FeatureType.BOOL;
					summarized = true;
				}
				else if (value is Calendar)
					type = (int) FeatureType.DATETIME;
				else if (value is Summarized.DateTime)
				{
					type = (int) FeatureType.DATETIME;
					summarized = true;
				}
				else if (value is double || value is float)
					type = (int) FeatureType.FLOAT;
				else if (value is Summarized.Float)
				{
					type = (int) FeatureType.FLOAT;
					summarized = true;
				}
				else if (value is int)
					type = (int) FeatureType.INT;
				else if (value is Summarized.Int)
				{
					type = (int) FeatureType.INT;
					summarized = true;
				}
				else if (value is string)
					type = (int) FeatureType.TEXT;
				else if (value is Summarized.Text)
				{
					type = (int) FeatureType.TEXT;
					summarized = true;
				}
				else if (value is TextExtract)
					type = (int) FeatureType.TEXTEXTRACT;
				else if (value is Summarized.TextExtract)
				{
					type = (int) FeatureType.TEXTEXTRACT;
					summarized = true;
				}
				else if (value is Taxonomy)
					type = (int) FeatureType.TAXONOMY;
				else if (value is Summarized.Taxonomy)
				{
					type = (int) FeatureType.TAXONOMY;
					summarized = true;
				}
				else if (value is Link)
					type = (int) FeatureType.LINK;
				else if (value is Summarized.Link)
				{
					type = (int) FeatureType.LINK;
					summarized = true;
				}
				else if (value is ImageUrl)
					type = (int) FeatureType.IMAGE;
				else if (value is Summarized.ImageUrl)
				{
					type = (int) FeatureType.IMAGE;
					summarized = true;
				}
				else
					type = (int) FeatureType.CUSTOM;
			}
			// Inferred handlers have an empty feature id and no click-through logging.
			Init(value, type, summarized, "", false);
		}
		
		/// <summary>
		/// Replaces the four markup characters, a fixed list of Latin-1 letters and symbols, and
		/// the euro sign with named entities. Every other character, including the apostrophe, is
		/// copied unchanged. Example: "Tom &amp; \"Jerry\"" becomes "Tom &amp;amp;
		/// &amp;quot;Jerry&amp;quot;". A null string throws at s.Length.
		/// </summary>
		public static string escapeHTML(string s)
		{
			StringBuilder sb = new StringBuilder();
			int n = s.Length;
			for (int i = 0; i < n; i++)
			{
				char c = s[i];
				switch (c)
				{
					
					case '<':  sb.Append("&lt;"); break;
					
					case '>':  sb.Append("&gt;"); break;
					
					case '&':  sb.Append("&amp;"); break;
					
					case '\"':  sb.Append("&quot;"); break;

					case '\u00e0':  sb.Append("&agrave;"); break;
					case '\u00c0':  sb.Append("&Agrave;"); break;
					case '\u00e2':  sb.Append("&acirc;"); break;
					case '\u00c2':  sb.Append("&Acirc;"); break;
					case '\u00e4':  sb.Append("&auml;"); break;
					case '\u00c4':  sb.Append("&Auml;"); break;
					case '\u00e5':  sb.Append("&aring;"); break;
					case '\u00c5':  sb.Append("&Aring;"); break;
					case '\u00e6':  sb.Append("&aelig;"); break;
					case '\u00c6':  sb.Append("&AElig;"); break;
					case '\u00e7':  sb.Append("&ccedil;"); break;
					case '\u00c7':  sb.Append("&Ccedil;"); break;
					case '\u00e9':  sb.Append("&eacute;"); break;
					case '\u00c9':  sb.Append("&Eacute;"); break;
					case '\u00e8':  sb.Append("&egrave;"); break;
					case '\u00c8':  sb.Append("&Egrave;"); break;
					case '\u00ea':  sb.Append("&ecirc;"); break;
					case '\u00ca':  sb.Append("&Ecirc;"); break;
					case '\u00eb':  sb.Append("&euml;"); break;
					case '\u00cb':  sb.Append("&Euml;"); break;
					case '\u00ef':  sb.Append("&iuml;"); break;
					case '\u00cf':  sb.Append("&Iuml;"); break;
					case '\u00f4':  sb.Append("&ocirc;"); break;
					case '\u00d4':  sb.Append("&Ocirc;"); break;
					case '\u00f6':  sb.Append("&ouml;"); break;
					case '\u00d6':  sb.Append("&Ouml;"); break;
					case '\u00f8':  sb.Append("&oslash;"); break;
					case '\u00d8':  sb.Append("&Oslash;"); break;
					case '\u00df':  sb.Append("&szlig;"); break;
					case '\u00f9':  sb.Append("&ugrave;"); break;
					case '\u00d9':  sb.Append("&Ugrave;"); break;
					case '\u00fb':  sb.Append("&ucirc;"); break;
					case '\u00db':  sb.Append("&Ucirc;"); break;
					case '\u00fc':  sb.Append("&uuml;"); break;
					case '\u00dc':  sb.Append("&Uuml;"); break;
					case '\u00ae':  sb.Append("&reg;"); break;
					case '\u00a9':  sb.Append("&copy;"); break;
					case '\u20ac':  sb.Append("&euro;"); break;
					
					default:  
						sb.Append(c); 
						break;
					
				}
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Replaces any earlier constraint and match flag; the ConstraintLabel getter reads from
		/// this constraint.
		/// </summary>
		virtual public void  InitConstraint(Constraint constraint, bool matchesConstraint)
		{
			this.constraint = constraint;
			this.matchesConstraint = matchesConstraint;
		}

		/// <summary>
		/// True only when CreateInstance found a mimetype other than text/html on a feature whose
		/// base type is not TEXTEXTRACT.
		/// </summary>
		public bool ShouldEscape { get { return shouldEscape; } }
	}
}
