/*
 * Trims surrounding whitespace, then keeps at most p_MaxLength characters, and null stays null;
 * for example, " abcd " with 2 gives "ab".
 */
using System;

namespace Welrotec.Compliance.Importer.DDMIAgent.Logic
{
	class StringHelper
	{
		public static string TrimAndTruncate(string p_value, int p_MaxLength)
		{
			if (p_value == null) { return null; }

			var trimmedValue = p_value.Trim();
			if (trimmedValue.Length > p_MaxLength) { trimmedValue = trimmedValue.Substring(0, p_MaxLength); }

			return trimmedValue;
		}
	}
}
