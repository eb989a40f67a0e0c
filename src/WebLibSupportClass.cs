using System;
using System.Collections;

/// <summary>
/// Support members that the layouts web library calls (server list, tokenizer,
/// list-to-array copies and the request's parameter names).
/// </summary>
public class WebLibSupportClass
{
	/// <summary> The list of OneStep server addresses.</summary>
	public class ListCollectionSupport : ArrayList
	{
	}

	/// <summary> Splits a string into the tokens between any of the delimiter characters.</summary>
	public class Tokenizer
	{
		private string text;
		private char[] delimiters;
		/// <summary>
		/// Index of the next unread character. It only moves forward, so each tokenizer reads its
		/// text once.
		/// </summary>
		private int position = 0;

		public Tokenizer(string text, string delimiters)
		{
			this.text = text;
			this.delimiters = delimiters.ToCharArray();
		}

		public bool HasMoreTokens()
		{
			// Delimiters are skipped before the check, so trailing delimiters never count as a
			// token: "a;;b;" yields "a" and "b" only.
			SkipDelimiters();
			return position < text.Length;
		}

		public string NextToken()
		{
			SkipDelimiters();
			// With no further delimiter, the token runs to the end of the text.
			int end = text.IndexOfAny(delimiters, position);
			if (end == -1)
				end = text.Length;
			string token = text.Substring(position, end - position);
			position = end;
			return token;
		}

		private void SkipDelimiters()
		{
			while (position < text.Length && Array.IndexOf(delimiters, text[position]) != -1)
				position++;
		}
	}

	public class ArrayListSupport
	{
		/// <summary> Copies the list into the target array and returns it.</summary>
		public static object[] ToArray(ArrayList list, object[] target)
		{
			// target must have room for list.Count items, or CopyTo throws.
			list.CopyTo(target);
			return target;
		}
	}

	public static void EnsureListCapacity(ArrayList list, int n)
	{
		if (list.Capacity < n)
			list.Capacity = n;
	}

	/// <summary> Enumerates the names of the query-string parameters, then those of the form.</summary>
	public static IEnumerator GetParameterNames(IEnumerator queryStringKeys, IEnumerator formKeys)
	{
		ArrayList names = new ArrayList();
		// Query-string names come before form names. No duplicates are removed, so a name in both
		// is listed twice.
		foreach (IEnumerator keys in new IEnumerator[] { queryStringKeys, formKeys })
			while (keys.MoveNext())
				if (keys.Current != null)
					names.Add(keys.Current);
		return names.GetEnumerator();
	}
}
