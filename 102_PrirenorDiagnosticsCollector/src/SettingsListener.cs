/*
 * Exposes EventLoggingFilter updates over TCP. When RaiseSettingsService is on, constructing an
 * instance starts a ServerListener on SettingsServicePort whose requests are UTF-8 JSON filter
 * settings applied to the default filter. Each reply is a small JSON object whose result is
 * succeed or error, with the exception text added on error.
 */
using System;

using System.Net.Sockets;
using System.Text;

using Newtonsoft.Json.Linq;

namespace Prirenor.Diagnostics.Collector
{
	public class SettingsListener
	{
		#region Variable declaration
		/// <summary>
		/// Created for every instance but started only when the service is enabled.
		/// </summary>
		private ServerListener listener = new ServerListener(DiagnosticsCollectorSettings.SettingsServicePort);
		#endregion Variable declaration

		#region Constructors
		public SettingsListener()
		{
			if (DiagnosticsCollectorSettings.RaiseSettingsService)
			{
				this.listener.RequestArrive += new RequestArriveHandler(listener_RequestArrive);
				this.listener.Start();
			}
		}
		#endregion Constructors

		#region Methods
		private byte[] listener_RequestArrive(byte[] requestData)
		{
			JObject resultObject = new JObject();
			string requestStr = Encoding.UTF8.GetString(requestData);
			try
			{
				JObject dataObject = JObject.Parse(requestStr);
				// The reply is succeed even when diagnostics are disabled and UpdateFilterSettings
				// ignores the request.
				EventLoggingFilter.Default.UpdateFilterSettings(dataObject);
				resultObject.Add("result", "succeed");
			}
			catch (Exception ex)
			{
				resultObject.Add("result", "error");
				resultObject.Add("exception", ex.ToString());
			}
			return Encoding.UTF8.GetBytes(resultObject.ToString());
		}
		#endregion Methods
	}
}
