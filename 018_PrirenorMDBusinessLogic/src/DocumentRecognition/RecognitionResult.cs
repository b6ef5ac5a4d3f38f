namespace Prirenor.MD.BusinessLogic.DocumentRecognition
{
	/// <summary>
	/// Result DTO of recognition
	/// </summary>
	public class RecognitionResult
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Key { get; set; }

		/// <summary>
		/// Gets or sets the result.
		/// </summary>
		/// <value>The result.</value>
		public string Value { get; set; }
	}
}
