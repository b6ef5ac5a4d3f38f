/*
 * Buffers serialized events in memory in bulk-index form, each document preceded by an empty index
 * action line. It posts the buffer with HTTP Basic authentication to the bulk endpoint for
 * TargetIndex under FacetFlowBaseUrl. A flush happens before any write that would push the buffer
 * past 16384 bytes or once the buffer is older than three seconds, and on Close when anything is
 * pending.
 */
using System;

using System.IO;
using System.Linq;
using System.Text;
using System.Net.Http;

using Prirenor.Diagnostics.Collector.Serializers.Objects;

namespace Prirenor.Diagnostics.Collector
{
	internal class FacetFlowStorage : EventStorage
	{
		#region Constants
		private static byte[] IndexMark = Encoding.UTF8.GetBytes("{\"index\":{}}");
		#endregion

		#region Variable declarations
		private DateTime streamtime;
		private MemoryStream stream;
		private HttpClient _httpClient;
		#endregion

		#region Constructors
		internal FacetFlowStorage(string name) : base(name)
		{
			this.stream = new MemoryStream();
			this.streamtime = DateTime.Now;
			//Configures HttpClient
			this._httpClient = new HttpClient();
			// The credentials are FacetFlowKey with an empty password, so the encoded text is the
			// key followed by a colon.
			this._httpClient.DefaultRequestHeaders.Add("Authorization", "Basic " + System.Convert.ToBase64String(Encoding.UTF8.GetBytes( DiagnosticsCollectorSettings.FacetFlowKey + ":")));
		}
		#endregion

		#region Methods
		private void FlushStream()
		{
			string elasticsearchURI = DiagnosticsCollectorSettings.FacetFlowBaseUrl + DiagnosticsCollectorSettings.TargetIndex + "/Prirenor_Log/_bulk";
			// Blocks the writer until the post completes; a new buffer and start time follow only
			// after it returns.
			this._httpClient.PostAsync(elasticsearchURI, new ByteArrayContent(this.stream.ToArray())).Wait();
			this.stream = new MemoryStream();
			this.streamtime = DateTime.Now;
		}
		#endregion

		#region EventStorage implementation
		internal override void Write(SerializedEvent evt)
		{
			//First send the stream when the current event (with its index mark and line breaks) would not fit in 16384 bytes (16Kb),
			//or when the stream has been open for more than 3 seconds.
			if (this.stream.Length + IndexMark.Length + evt.GetValue<byte[]>().Length + 2 > 16384 || DateTime.Now.Subtract(this.streamtime).TotalSeconds > 3)
				this.FlushStream();

			// Each record is the index line, a line break, the event bytes and a closing line
			// break, giving newline-delimited action and document pairs.
			this.stream.Write(FacetFlowStorage.IndexMark, 0, FacetFlowStorage.IndexMark.Length);
			this.stream.Write(DiagnosticsCollectorSettings.BreakBytes, 0, DiagnosticsCollectorSettings.BreakBytes.Length);
			this.stream.Write(evt.GetValue<byte[]>(), 0, evt.GetValue<byte[]>().Length);
			this.stream.Write(DiagnosticsCollectorSettings.BreakBytes, 0, DiagnosticsCollectorSettings.BreakBytes.Length);

		}

		/// <summary>
		/// The age limit is checked only on Write, so an idle buffer is sent with the next event or
		/// here.
		/// </summary>
		internal override void Close()
		{
			if (this.stream.Length > 0)
				this.FlushStream();
		}
		#endregion
	}
}
