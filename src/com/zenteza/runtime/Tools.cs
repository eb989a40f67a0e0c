/*
 * Static helpers for delimiter-based string encoding, JavaScript and URL escaping, repeated
 * replacement and Calendar construction. join and escape write each delimiter inside a value
 * doubled, and split and unescape turn a doubled delimiter back into one. The one-argument URL
 * methods use a static encoding that DefaultEncoding changes for every caller.
 */
using System;
using System.Text;
using System.Web;
using System.Collections;
using System.Reflection;
using com.zenteza.runtime.exception;

namespace com.zenteza.runtime {
	public class Tools {
		/// <summary>
		/// Reports the version of the assembly that contains Tools.
		/// </summary>
		public static string Version
		{	get {
				Version ver = Assembly.GetExecutingAssembly().GetName().Version;
				return ver.ToString();
			}
		}
		public static Encoding DefaultEncoding
		{	get {
				return defaultEncoding;
			}
			set {
				defaultEncoding = value;
			}
		}
        
        /// <summary>
        /// Splits s on delim; a doubled delimiter stands for a literal one.
        /// </summary>
		public static string[] split(string s, string delim)
		{
			return split(s,delim,0);
		}

        /// <summary>
        /// Splits s on delim; a doubled delimiter stands for a literal one.
        /// When limit is positive, at most limit pieces are produced.
        /// </summary>
		public static string[] split(string s, string delim, int limit)
		{
			// When there is nothing to split, the result is a one-element array holding s itself,
			// which may be null or empty.
			if (s == null || s.Length == 0 ||
                delim == null || delim.Length == 0 ||
                s.IndexOf(delim) == -1) {
				return new string[] { s };
			}
			StringBuilder s2 = new StringBuilder();
			ArrayList strings = new ArrayList();
			char[] cbuff = s.ToCharArray();
			int i = 0;
			int dlen = delim.Length;
			int dlast = cbuff.Length - dlen;
			while (i <= dlast) {
                // With a limit, splitting stops once limit-1 pieces exist, and the rest goes
                // verbatim into the last piece with doubled delimiters left as they are: a,b,c
                // split on a comma with limit 2 gives a and b,c.
                if (limit>0 && strings.Count == limit-1)
                {
                    break;
                }
				if (delim.Equals(new string(cbuff, i, dlen)))
                {
					int j = i + dlen;
					// A doubled delimiter yields one literal delimiter: a,,b,c split on a comma
					// gives a,b and c. A trailing single delimiter adds an empty last piece.
					if (j <= dlast && delim.Equals(new string(cbuff, j, dlen)))
                    {
						s2.Append(delim);
						i += dlen + dlen;
					} else {
						strings.Add(s2.ToString());
						s2 = new StringBuilder();
						i += dlen;
					}
				} else {
					s2.Append(cbuff[i++]);
				}
			}
			while (i < cbuff.Length) {
				s2.Append(cbuff[i++]);
			}
			strings.Add(s2.ToString());
			return (string[]) strings.ToArray(typeof(string));
		}
	
		public static string join(string[] array, string delim)
		{
			if (array == null) { return null; }
			StringBuilder s = new StringBuilder();
			for (int i = 0; i < array.Length; i++) {
				if (i > 0) { s.Append(delim); }
				// Doubles delimiters inside each element. A null element adds nothing, a null
				// array returns null and an empty array returns an empty string.
				s.Append(escape(array[i], delim));
			}
			return s.ToString();
		}
	  /// <summary>
	  /// Examine a string to see if it contains single quotes (or any other characters
	  /// that are illegal in JavaScript) and, if it does, escape them with the \ character.
	  /// </summary>
		public static string escapeJS(string s)
		{
			if ((s == null) || (s.Equals(""))) { return s; }
			string s2 = "";
			// Each character is looked up in escapeChars and replaced by the replaceWith entry at
			// the same index, so it's becomes it\'s.
			for (int i = 0;  i < s.Length; ++i) {
				string ch = s[i].ToString();
				for (int j = 0; j < escapeChars.Length; ++j) {
					if (s[i] == escapeChars[j]) {
						ch = replaceWith[j];
						break;
					}
				}
				s2 += ch;
			}
			return s2;
		}
		public static string escape(string s, string delim) {
		  if ((s == null) || (s.Length == 0) || (delim == null) || (delim.Length == 0) ||
              (s.IndexOf(delim) == -1)) { return s; }
	
		  StringBuilder s2 = new StringBuilder();
		  char[] cbuff = s.ToCharArray();
		  int i = 0;
		  int dlen = delim.Length;
		  int dlast = cbuff.Length - dlen;
		  while (i <= dlast) {
			// Non-overlapping matches are found left to right and each is doubled: a,b with a
			// comma becomes a,,b.
			if (delim.Equals(new string(cbuff, i, dlen))) {
			  s2.Append(delim + delim);
			  i += dlen;
			} else {
			  s2.Append(cbuff[i++]);
			}
		  }
		  while (i < cbuff.Length) {
			s2.Append(cbuff[i++]);
		  }
		  return s2.ToString();
		}
		public static string escape(string s, params string[] delims)
		{
			if ((s == null) || (s.Length == 0) || 
			    (delims == null) || (delims.Length == 0)) { return s; }
			StringBuilder s2 = new StringBuilder();
			int i = 0;
			while (i < s.Length) {
				string dlm = "";
				// The first delimiter in array order that matches at i wins: with delims a then
				// ab, the input ab becomes aab, while ab then a gives abab.
				for (int j = 0; j < delims.Length; j++) {
					string delim = delims[j];
					if (i + delim.Length <= s.Length &&
						s.Substring(i, delim.Length) == delim) {
						dlm = delim;
						break;
					}
				}
				if (dlm != "") {
					i += dlm.Length;
					s2.Append (dlm + dlm);
				} else {
					s2.Append(s[i++]);
				}
			}
			return s2.ToString();
		}

		public static string unescape(string s, string delim)
		{
		  if ((s == null) || (s.Length == 0) || (delim == null) || (delim.Length == 0) ||
              (s.IndexOf(delim) == -1)) { return s; }
	
		  StringBuilder s2 = new StringBuilder();
		  char[] cbuff = s.ToCharArray();
		  int i = 0;
		  int dlen = delim.Length;
		  int dlast = cbuff.Length - dlen;
		  while (i <= dlast) {
			if (delim.Equals(new string(cbuff, i, dlen))) {
			  int j = i + dlen;
			  // Only a doubled delimiter collapses to one; a lone delimiter is copied through
			  // unchanged, so a,,b,c becomes a,b,c.
			  if (j <= dlast && delim.Equals(new string(cbuff, j, dlen))) {
				s2.Append(delim);
				i += dlen + dlen;
			  } else {
				s2.Append(cbuff[i++]);
			  }
			} else {
			  s2.Append(cbuff[i++]);
			}
		  }
		  while (i < cbuff.Length) {
			s2.Append(cbuff[i++]);
		  }
		  return s2.ToString();
		}
		public static string replaceAll(string s, 
                                 string pattern, string replacement)
		{
		  if ((s == null) || (s.Length == 0) || (pattern == null) || (pattern.Length == 0) ||
              (pattern.Equals(replacement))) { return s; }
	
		  int plen = pattern.Length;
		  int rlen = (replacement == null) ? 0 : replacement.Length;
		  int p = s.IndexOf(pattern);
		  while (p != -1) {
			s = s.Substring(0, p) + replacement + s.Substring(p + plen);
			// The search resumes after the inserted text, so a replacement that contains the
			// pattern is not scanned again: aa with a replaced by ba gives baba. A null
			// replacement concatenates as empty.
			p = s.IndexOf(pattern, p + rlen);
		  }
		  return s;
		}
		public static string[] Clone(string[] source)
		{
			return copy(source);
		}
		public static string[] copy(string[] source)
		{
			// A null source gives an empty array, not null; otherwise the array is copied and
			// shares its string elements with the source.
			if (source == null) { return new string[0]; }
			string[] dest = new string[source.Length];
			Array.Copy(source, 0, dest, 0, dest.Length);
			return dest;
		}
		public static bool isTrue(string s)
		{
			// Lowercases with the current culture; a null argument throws NullReferenceException.
			s = s.ToLower();
			return (s.Equals("true") || s.Equals("1") || 
							s.Equals("on") || s.Equals("yes"));
		}
		public static Calendar newCalendar (int[] fields)
		{
		  Calendar cal = new Calendar();
		  // The cases fall through by goto from the highest field down, so an array of length n
		  // sets fields 0 to n-1, and the first Set grows the Calendar array once to its final
		  // size. A three-value array yields a date-only Time; a length of 0 or above 6 throws
		  // ArgumentError.
		  switch (fields.Length) {
			case (6):
			  cal.Set (Calendar.SECOND, fields[Calendar.SECOND]);
			  goto case 5;
			case (5):
			  cal.Set (Calendar.MINUTE, fields[Calendar.MINUTE]);
			  goto case 4;
			case (4):
			  cal.Set (Calendar.HOUR_OF_DAY, fields[Calendar.HOUR_OF_DAY]);
			  goto case 3;
			case (3):
			  cal.Set (Calendar.DAY_OF_MONTH, fields[Calendar.DAY_OF_MONTH]);
			  goto case 2;
			case (2):
			  cal.Set (Calendar.MONTH, fields[Calendar.MONTH]);
			  goto case 1;
			case (1):
			  cal.Set (Calendar.YEAR, fields[Calendar.YEAR]);
			  break;
			default:
			  throw new ArgumentError (fields + ": can't convert to Calendar, wrong # of fields " + fields.Length);
		  }
		  return cal;
		}

		public static string cleanUrl(string url)
		{
		  if ((url == null) || (url.Length == 0)) { return url; }
		  if (url.StartsWith("http://")) {
			return url;
		  }
		  string prefix = "file://";
		  if (!url.StartsWith(prefix)) {
			return url;
		  }
		  int psl = prefix.Length;
		  char ch = url[psl];
		  if (ch == '/') {
			return url;
		  }
		  if (url[psl+1] != ':') {
			return url;
		  }
		  return prefix + '/' + ch + '|' + url.Substring(psl+2);
		}
		public static string urlEncode(string s)
		{
		  return urlEncode(s, defaultEncoding);
		}
		public static string urlEncode(string s, Encoding enc)
		{
		    // HttpUtility.UrlEncode leaves ' unencoded, which breaks generated
		    // drilldown links, so it is encoded explicitly.
		    return HttpUtility.UrlEncode(s, enc).Replace("'", "%27");
		}
		public static string urlDecode(string s)
		{
		  return urlDecode(s, defaultEncoding);
		}
		public static string urlDecode(string s, Encoding enc)
		{
		  return HttpUtility.UrlDecode(s, enc);
		}
        
		/// <summary>
		/// Shared by every caller and thread; a change through DefaultEncoding affects all later
		/// one-argument urlEncode and urlDecode calls.
		/// </summary>
		private static Encoding defaultEncoding = Encoding.UTF8;
		/// <summary>
		/// Index-aligned with replaceWith: each character here is replaced by the string at the
		/// same position.
		/// </summary>
		private static char[] escapeChars = { '\\', '\'', '\"', '\r', '\n' };
		private static string[] replaceWith = { "\\\\", "\\\'", "\\\"", "\\r", "\\n" };
	}
}
