/*
 * Runs one background thread that accepts TCP connections one at a time on a configured port. For
 * each connection it reads one buffer of request bytes, hands them to the RequestArrive handler
 * and writes the reply back before closing the client. A socket error while setting up the
 * listener restarts it, up to six attempts, while errors inside a connection are traced and the
 * accept loop carries on. Every step is appended to a trace file named from the FileSystemPath
 * prefix, and Stop aborts the thread.
 */
using System;

using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Prirenor.Diagnostics.Collector
{

	/// <summary>
	/// Delegate to call when a request is arrive to the listener.
	/// </summary>
	/// <param name="requestData">The request data.</param>
	/// <returns></returns>
	public delegate byte[] RequestArriveHandler(byte[] requestData);

	/// <summary>
	/// The generic server listener.
	/// </summary>
	public class ServerListener
	{
		private int _port;
		private Socket socket;

		/// <summary>
		/// Event To detect when a client gets connected to the port
		/// </summary>
		public event RequestArriveHandler RequestArrive;

		/// <summary>
		/// Stop sets this to null, so calling Start after Stop launches a fresh thread.
		/// </summary>
		public Thread listenthread;

		#region Constructors
		public ServerListener(int port)
		{
			this._port = port;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Starts a thread that listens in the current port.
		/// </summary>
		public void Start()
		{
			if (listenthread == null)
			{
				// Start does nothing while a thread is already assigned.
				this.listenthread = new Thread(new ThreadStart(ListeningMethod));
				this.listenthread.Start();
			}
		}

		private static void Trace(string text)
		{
			// Opens and closes the file in append mode for every line, so traces from earlier runs
			// accumulate.
			StreamWriter writer = new StreamWriter(DiagnosticsCollectorSettings.FileSystemPath + "_SETTINGS_LISTENER_TRACE.txt", true);
			writer.WriteLine(text);
			writer.Close();
		}

		private void ListeningMethod()
		{
			Trace("Starting Listening Method");
			Trace("Solving Host IP");
			// Resolves the first IPv4 address of the host; if there is none, First throws before
			// the recovery loop starts.
			IPEndPoint endPoint = new IPEndPoint(Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(ad => ad.AddressFamily == AddressFamily.InterNetwork).First(), this._port);
			TcpListener myListener = null;
			int recoveryattempts = 0;
			Trace("Starting Recovery Loop");
			while (true)
			{
				//Allow any thread abort as soon as the recovery loop start
				Thread.Sleep(100);

				// Checked before each attempt: attempts 1 to 6 run, and the seventh pass breaks
				// out.
				if (recoveryattempts > 5)
				{
					Trace("Number of attempts exceeded limit. The application needs to open a TCP port (" + DiagnosticsCollectorSettings.SettingsServicePort + ") in order to process settings changes. Check the firewall and any other environment issues that could be preventing the process to perform this action. See the _TCP_LISTENER_ log files for more information about this error.");
					break;
				}
				try
				{
					recoveryattempts++;
					//1) a new instance
					if (myListener != null)
					{
						// Tears down the previous listener and its socket before a retry binds the
						// same port again.
						Trace("Stoping Settings Listener");
						myListener.Stop();
						if (myListener.Server != null)
						{
							Trace("Disposing Socket");
							myListener.Server.Dispose();
						}
					}
					Trace("Creating a new Listener");
					// The int-only constructor binds to all local addresses on the port.
					myListener = new TcpListener(this._port);

					//2) start listening
					Trace("Starting Listener");
					myListener.Start();

					// Ordinary errors never end this loop, because the catch below handles every
					// exception from accepting or serving a client; only a thread abort leaves it.
					while (true)
					{
						Thread.Sleep(10);

						try
						{
							Trace("START ACCEPTING CONNECTIONS");
							TcpClient hostClient = myListener.AcceptTcpClient();

							Trace("Connection accepted");
							//3) get stream
							Trace("Retrieving Stream");
							NetworkStream networkStream = hostClient.GetStream();

							try
							{
								//4) get request
								byte[] requestBytes = new byte[hostClient.ReceiveBufferSize];
								// A single Read: the request is whatever it returns, up to
								// ReceiveBufferSize bytes, and readbytes trims the buffer before
								// the handler sees it.
								int readbytes = networkStream.Read(requestBytes, 0, hostClient.ReceiveBufferSize);
								Trace("REQUEST DATA:");
								Trace(Encoding.ASCII.GetString(requestBytes, 0, readbytes));

								//5) send response
								if (this.RequestArrive != null)
								{
									// Only the handler's reply is sent; with no subscriber the
									// connection closes without a response.
									byte[] responseBytes = this.RequestArrive(requestBytes.Take(readbytes).ToArray());
									Trace("RESPONSE DATA:");
									Trace(Encoding.ASCII.GetString(responseBytes));

									hostClient.SendBufferSize = responseBytes.Length;
									Trace("Writing response to the Network stream");
									networkStream.Write(responseBytes, 0, responseBytes.Length);
								}

								Trace("Closing Network Stream");
								networkStream.Close();
							}
							catch (System.Threading.ThreadAbortException thex)
							{
								Trace("A THREAD ABORT EXCEPTION HAS BEEN RAISED PROCESSING THE INCOMING REQUEST");
								Trace("Exception Data:");
								Trace(thex.ToString());
								// Rethrown so that an abort from Stop unwinds the thread instead
								// of taking the error-reply path.
								throw;
							}
							catch (Exception ex)
							{
								Trace("ANY OTHER EXCEPTION PROCESSING REQUEST");
								Trace("Exception Data:");
								Trace(ex.ToString());
								// Error replies start with "ERROR:" and use the system default
								// encoding, whereas handler replies use whatever encoding the
								// handler chose.
								byte[] errorBytes = System.Text.Encoding.Default.GetBytes("ERROR:" + ex.Message);

								hostClient.SendBufferSize = errorBytes.Length;
								networkStream.Write(errorBytes, 0, errorBytes.Length);
							}
							finally
							{
								Trace("Closing TCP Client");
								// Closes the client on every path, including after an error reply.
								hostClient.Close();
							}
						}
						catch (Exception ex)
						{
							Trace("EXCEPTION INSIDE THE CONNECTION PROCESSING LOOP");
							Trace("Exception Data:");
							Trace(ex.ToString());
						}
					}
				}
				catch (SocketException scex)
				{
					Trace("SOCKET EXCEPTION IN THE RECOVERY LOOP");
					Trace("Exception Data:");
					Trace(scex.ToString());
				}
				finally
				{
					// Runs on every exit from an attempt, including a thread abort, so the port is
					// released.
					Trace("Stopping Listener Finally");
					if (myListener != null)
						myListener.Stop();
				}
			}
			Trace("Listening Method Finished");
		}

		/// <summary>
		/// Closes the server listener.
		/// </summary>
		public void Stop()
		{
			if (this.socket != null)
				this.socket.Close();
			// Abort raises ThreadAbortException in the listening thread, which unwinds through the
			// finally blocks that stop the listener.
			if (this.listenthread != null && this.listenthread.IsAlive)
				this.listenthread.Abort();
			this.listenthread = null;
		}
		#endregion
	}
}
