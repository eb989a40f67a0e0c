/*
 * Stores display strings by key in a hashtable and joins string arrays into a readable list;
 * getString returns an empty string when the key is absent or its value is null.
 */
using System;
using System.Collections;
namespace com.zenteza.onestep.beans
{
	
	public class Prose
	{
		public string getString(System.String strKey)
		{
			System.String tempStr = (System.String) strMap[strKey];
			return tempStr != null?tempStr:"";
		}
		
		public void  setString(System.String strKey, System.String strValue)
		{
			strMap[strKey] = strValue;
		}
		
		/// <summary>
		/// For ["a","b","c"] with "and" and ", ", the result is "a, b&amp;nbsp;and&amp;nbsp;c"; one
		/// item returns that item, and an empty array returns "".
		/// </summary>
		public static System.String getFormattedStringArray(System.String[] strArray, System.String lastDlm, System.String otherDlm)
		{
			int numStrings = strArray.Length;
			System.String outStr = "";
			
			for (int i = 0; i < numStrings; i++)
			{
				outStr += strArray[i];
				if (i < (numStrings - 1))
				{
					if (i == (numStrings - 2))
						outStr = outStr + "&nbsp;" + lastDlm + "&nbsp;"; // use nbsp's b/c Nav 4.N doesn't recognize this
					else
						outStr += otherDlm;
				}
				else
					break;
			}
			return outStr;
		}
		
		protected System.Collections.Hashtable strMap = new System.Collections.Hashtable(130);
	}
}
