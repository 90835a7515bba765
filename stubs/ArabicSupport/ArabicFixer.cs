// Stands in for ArabicSupport's ArabicFixer: a plain stand-in that returns the text unchanged (no shaping, no reversal).
namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string str)
		{
			return str;
		}
	}
}
