/*
 * Converts a wire-format text extract into a sequence of Span objects, each holding a piece of
 * text and an integer attribute value, together with a link URL. Equality compares the spans in
 * order and ignores the link URL.
 */
using System;
using com.zenteza.www._2003._11.oneStep.encodedTypes;

namespace com.zenteza.runtime.query.result
{

	public class TextExtract
	{

		/// <summary>
		/// Attributes of Span objects.
		/// </summary>
		public class Atts
		{
			public const int WORD = 1;
			public const int SENTENCE = 2;
		}

		public class Span
		{
			protected internal string text;
			protected internal int atts;

			public virtual string Text
			{
				get
				{
					return text;
				}
			}

			public virtual int Atts
			{
				get
				{
					return atts;
				}
			}

			/// <summary>
			/// Text is compared with string.Equals, which is ordinal and case-sensitive, and the
			/// attribute values must match exactly.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is Span))
					return false;
				Span spn = (Span)obj;
				return this.text.Equals(spn.text) && this.atts == spn.atts;
			}

			protected internal Span(com.zenteza.www._2003._11.oneStep.encodedTypes.Span span)
			{
				this.text = span.@string;
				this.atts = span.atts;
			}
		}

		protected internal Span[] spans;
		protected internal string linkUrl;

		public virtual Span[] Spans
		{
			get
			{
				return spans;
			}
		}

		public virtual string LinkUrl
		{
			get
			{
				return linkUrl;
			}
		}

		/// <summary>
		/// Two extracts that differ only in linkUrl are equal, because only the spans are compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TextExtract))
				return false;
			TextExtract text = (TextExtract)obj;
			if (this.spans.Length != text.spans.Length)
				return false;
			for (var i = 0; i < this.spans.Length; i++)
				if (!this.spans[i].Equals(text.spans[i]))
					return false;
			return true;
		}

		/// <summary>
		/// Spans are converted one to one in source order, and linkUrl is copied as given without
		/// the cleanUrl step used by Table.
		/// </summary>
		protected internal TextExtract(com.zenteza.www._2003._11.oneStep.encodedTypes.TextExtract val)
		{
			var spans = val.spans;
			this.linkUrl = val.linkUrl;
			this.spans = new Span[spans.Length];
			for (var i = 0; i < this.spans.Length; i++)
				this.spans[i] = new Span(spans[i]);
		}
	}
}
