/*
 * Produces outline numbers for four heading levels from shared static counters, so calls must come
 * in document order. Asking for a level resets every deeper counter, and ClearNumerators restarts
 * numbering from zero.
 */
namespace PrireNor.PM.BusinessLogic.Documentation.PDF
{
	public static class PDFTitleNumerator
	{
		#region Attributes

		private static int _h1Counter;
		private static int _h2Counter;
		private static int _h3Counter;
		private static int _h4Counter;

		#endregion

		#region Public functions

		public static string GetH1Numerator ()
		{
			_h2Counter = 0;
			_h3Counter = 0;
			_h4Counter = 0;

			_h1Counter++;

			return _h1Counter.ToString ();
		}

		public static string GetH2Numerator ()
		{
			_h3Counter = 0;
			_h4Counter = 0;

			_h2Counter++;

			return string.Format ("\t{0}.{1}", _h1Counter, _h2Counter);
		}

		public static string GetH3Numerator ()
		{
			_h4Counter = 0;

			_h3Counter++;

			return string.Format ("\t\t{0}.{1}.{2}", _h1Counter, _h2Counter, _h3Counter);
		}

		public static string GetH4Numerator ()
		{
			_h4Counter++;

			return string.Format ("\t\t\t{0}.{1}.{2}.{3}", _h1Counter, _h2Counter, _h3Counter, _h4Counter);
		}

		public static void ClearNumerators ()
		{
			_h1Counter = 0;
			_h2Counter = 0;
			_h3Counter = 0;
			_h4Counter = 0;
		}

		#endregion
	}
}
