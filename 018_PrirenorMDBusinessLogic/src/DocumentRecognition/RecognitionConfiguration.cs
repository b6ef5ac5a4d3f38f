using Prirenor.Metadata.Interop.DocumentRecognition;

namespace Prirenor.MD.BusinessLogic.DocumentRecognition
{
	/// <summary>
	/// Recognition Configuration
	/// </summary>
	public class RecognitionConfiguration
	{
		/// <summary>
		/// Gets or sets the block.
		/// </summary>
		/// <value>The block.</value>
		public RecognitionBlock RecognitionBlock { get; set; }

		/// <summary>
		/// Gets or sets the expected value.
		/// </summary>
		/// <value>The expected value.</value>
		public string ValueExpected { get; set; }

		/// <summary>
		/// Gets or sets the value result.
		/// </summary>
		/// <value>The value result.</value>
		public string ValueResult { get; set; }

		/// <summary>
		/// Gets or sets the percentage.
		/// </summary>
		/// <value>The percentage.</value>
		public decimal Percentage { get; set; }
	}
}
