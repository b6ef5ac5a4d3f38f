/*
 * Result of a licensing call: its response type, message and activation key.
 */
namespace Prirenor.Interfaces.Licensing.Model
{
	public class Response
	{
		public ResponseType ResponseType { get; set; }
		public string Message { get; set; }
		public string ActivationKey { get; set; }
	}
}
