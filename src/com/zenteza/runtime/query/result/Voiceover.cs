/*
 * Converts wire-format voiceover data into runtime objects. This covers respelling, synonym
 * expansions, expanded words, stopwords, backoff state and concepts without content. Nested
 * Respelling and WordExpansion types each convert their own wire types. String arrays pass through
 * Tools.Clone, and a null list of expansions or respelled words becomes an empty array.
 */
using com.zenteza.runtime.query;
using com.zenteza.www._2003._11.oneStep.encodedTypes;

namespace com.zenteza.runtime.query.result
{

	public class Voiceover
	{
		protected internal Respelling respelling;
		protected internal WordExpansion[] synonymExpansions;
		protected internal string[] expandedWords;
		protected internal string[] stopwords;
		protected internal bool wasBackoff;
		protected internal string[] backoffPhrases;
		protected internal string[] noContentKnownConcepts;

		public virtual Respelling RespellingValue
		{
			get
			{
				return respelling;
			}
		}

		public virtual WordExpansion[] SynonymExpansions
		{
			get
			{
				return synonymExpansions;
			}
		}

		public virtual string[] ExpandedWords
		{
			get
			{
				return expandedWords;
			}
		}

		public virtual string[] Stopwords
		{
			get
			{
				return stopwords;
			}
		}

		public virtual bool WasBackoff
		{
			get
			{
				return wasBackoff;
			}
		}

		public virtual string[] BackoffPhrases
		{
			get
			{
				return backoffPhrases;
			}
		}

		public virtual string[] NoContentKnownConcepts
		{
			get
			{
				return noContentKnownConcepts;
			}
		}

		protected internal Voiceover(com.zenteza.www._2003._11.oneStep.encodedTypes.Voiceover voiceover)
		{
			// A Respelling is always created, even for a null source, so RespellingValue is never
			// null; the nested constructor handles the null case.
			respelling = new Respelling(voiceover.respelling);
			com.zenteza.www._2003._11.oneStep.encodedTypes.WordExpansion[] expansions = voiceover.synonymExpansions;
			synonymExpansions = new WordExpansion[expansions == null ? 0 : expansions.Length];
			for (var i = 0; i < synonymExpansions.Length; i++)
				synonymExpansions[i] = new WordExpansion(expansions[i]);
			expandedWords = Tools.Clone(voiceover.expandedWords);
			stopwords = Tools.Clone(voiceover.stopwords);
			wasBackoff = voiceover.wasBackoff;
			backoffPhrases = Tools.Clone(voiceover.backoffPhrases);
			// The wire field noContent is exposed here under the name NoContentKnownConcepts.
			noContentKnownConcepts = Tools.Clone(voiceover.noContent);
		}

		public class Respelling
		{
			/// <summary>
			/// PROPOSED is tested as a bit in flags by wasApplied and as the whole value by
			/// IsDidYouMeanMode.
			/// </summary>
			protected internal const int PROPOSED = 1;
			protected internal int flags;
			protected internal string respelledQuery;
			protected internal RespelledWord[] respelledWords;

			/// <summary>
			/// Applied means the PROPOSED bit is clear: flags 1 gives false and flags 0 gives true,
			/// so an absent respelling reports applied.
			/// </summary>
			public virtual bool wasApplied()
			{
				return (PROPOSED & flags) == 0;
			}

			public virtual string RespelledQuery
			{
				get
				{
					return respelledQuery;
				}
			}

			public virtual RespelledWord[] RespelledWords
			{
				get
				{
					return respelledWords;
				}
			}

			protected internal Respelling(com.zenteza.www._2003._11.oneStep.encodedTypes.Respelling respelling)
			{
				// For a null source, flags stays 0 and respelledQuery stays null, and only the
				// word list is set, to an empty array.
				if (respelling == null)
				{
					this.respelledWords = new RespelledWord[0];
				}
				else
				{
					this.flags = respelling.flag;
					this.respelledQuery = respelling.respelledQuery;
					com.zenteza.www._2003._11.oneStep.encodedTypes.RespelledWord[] words = respelling.respelledWords;
					this.respelledWords = new RespelledWord[words == null ? 0 : words.Length];
					for (var i = 0; i < this.respelledWords.Length; i++)
					{
						this.respelledWords[i] = new RespelledWord(words[i]);
					}
				}
			}

			/// <summary>
			/// This compares the whole flags value, so flags 1 is did-you-mean mode but flags 3 is
			/// not, although wasApplied returns false for both.
			/// </summary>
			public virtual bool IsDidYouMeanMode
			{
				get
				{
					return flags == PROPOSED;
				}
			}

			public class RespelledWord
			{
				protected internal string original;
				protected internal string respelled;

				public virtual string Original
				{
					get
					{
						return original;
					}
				}

				public virtual string Respelled
				{
					get
					{
						return respelled;
					}
				}

				protected internal RespelledWord(com.zenteza.www._2003._11.oneStep.encodedTypes.RespelledWord respelledWord)
				{
					this.original = respelledWord.original;
					this.respelled = respelledWord.respelled;
				}
			}
		}

		public class WordExpansion
		{
			protected internal string word;
			protected internal string[] expansions;

			public virtual string Word
			{
				get
				{
					return word;
				}
			}

			public virtual string[] Expansions
			{
				get
				{
					return expansions;
				}
			}

			protected internal WordExpansion(com.zenteza.www._2003._11.oneStep.encodedTypes.WordExpansion wordExpansion)
			{
				// The wire field concept becomes Word, and the expansion strings pass through
				// Tools.Clone.
				this.word = wordExpansion.concept;
				this.expansions = Tools.Clone(wordExpansion.expansions);
			}
		}
	}
}
