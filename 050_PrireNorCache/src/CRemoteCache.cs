/*
 * Keeps each process's local cache in step with the other nodes of a farm, using one of three
 * mechanisms picked from the REMOTE_CACHE_SYNCHRONIZATION_TYPE setting. With UDP_SYNC, a
 * background thread listens for framed datagrams and flushes or trims the local cache, and the
 * ClearRemote/Flush methods broadcast the same frames. With DB_SYNC, the same methods insert
 * commands through CCacheDA, and CheckCacheSynchronization polls for rows newer than the last
 * applied id and replays them locally. The UDP reader keeps its position in shared static buffer
 * fields, so only the single listener thread may call the read helpers. Farm-node helpers build
 * the Cache web-service URLs from configuration.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Caching;
using System.Text;
using System.Threading;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.DataServices.Catalog;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Scheduler.Management;
using Prirenor.Interfaces.Settings;
using Prirenor.Metadata.Configuration;
using Prirenor.Settings;
using PrireNor.Cache.localhost;
using PrireNor.Commons;
using static PrireNor.Defs.BaseApplicationException;
using PrireNor.Defs.Settings.Environment;
using PrireNor.Defs.Clustering;
using Prirenor.BusinessEntities.Clustering;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.Cache
{
	/// <summary>
	/// Interaction with the web cache
	/// </summary>
	public class CRemoteCache
	{
		private static Thread __ListenerThread = null;
		private static Thread __DbSyncChacheThread = null;
		/// <summary>
		/// Loop flag for Listen; set before the listener thread starts and cleared by Dispose.
		/// </summary>
		private static bool __running;
		/// <summary>
		/// Resolved from the TraceManager on every access rather than cached.
		/// </summary>
		public static Prirenor.Trace.Tracer Tracer
		{
			get {return Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Cache);}
		}
		/// <summary>
		/// Starts with an empty handler, so CheckCacheSynchronization can raise it without a null
		/// check even when nothing has subscribed.
		/// </summary>
		public static event Action<string, string, string> ApplicationRefreshEvent = (x, y, z) => {};

		private static ConcurrentDictionary<string, bool> prefixAlreadySubscribed = new ConcurrentDictionary<string, bool>();
		/// <summary>
		/// Ids of UDP messages already handled or sent by this process, kept for
		/// PacketTimeoutPolicy seconds, so a repeated datagram or this node's own broadcast is
		/// applied at most once in that window.
		/// </summary>
		static readonly MemoryCache ProcessedMessageIdsCache = new MemoryCache("UDPPacketIds");
		const int PacketTimeoutPolicy = 30;
		private const string FLUSH_REDIS_CHANNEL = "FLUSH_REDIS_CHANNEL";

		/// <summary>
		/// Holds the last received datagram; _bufferPos is the next unread byte and _bufferSize is
		/// the count received, and the read helpers advance through it.
		/// </summary>
		static byte[] _buffer;
		static int STREAM_BUFFER_SIZE = 10000;
		static int _bufferSize = 0;
		static int _bufferPos = 0;

		private static readonly object checkCacheSynchronizationLock = new object();

		/// <summary>
		/// One decoded UDP frame: message id, encrypted dsn marker, operation, and for CLEANUP the
		/// text "prefix,key".
		/// </summary>
		class Command
		{
			public string guid;
			public string dsn;
			public MESSAGEOPERATION operation;
			public string additionalInfo;
		}

		/// <summary>
		/// Remote cache synchronization type
		/// </summary>
		private static RemoteCacheSynchronization _syncType;

		/// <summary>
		/// Re-reads the setting on every access, with NONE as the default. DB_SYNC and NONE both
		/// map to DB_SYNC and re-run InitDBConf each time. Any other value leaves _syncType as it
		/// was, and IsPubSubSync reads that cached field.
		/// </summary>
		private static RemoteCacheSynchronization SynchronizationType
		{
			get 
			{
				string sync = ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingsValueService>.Service.GetValidValue("REMOTE_CACHE_SYNCHRONIZATION_TYPE",RemoteCacheSynchronization.NONE.GetDescription() ).ToUpper();
				if (sync == RemoteCacheSynchronization.UDP_SYNC.GetDescription())
				{
					_syncType = RemoteCacheSynchronization.UDP_SYNC;
				}
				else if(sync == RemoteCacheSynchronization.REDIS_PUBSUB.GetDescription())
				{
					_syncType = RemoteCacheSynchronization.REDIS_PUBSUB;
				}
				else if (sync == RemoteCacheSynchronization.DB_SYNC.GetDescription() || sync == RemoteCacheSynchronization.NONE.GetDescription())
				{
					_syncType = RemoteCacheSynchronization.DB_SYNC;
					InitDBConf();
				}
				return _syncType;
			}
		}

		/// <summary>
		/// Data access for the DB_SYNC command table; created by InitDBConf, so DB_SYNC paths
		/// depend on SynchronizationType having been read first.
		/// </summary>
		private static CCacheDA _cacheDA;
		/// <summary>
		/// -1 means no baseline yet; CheckCacheSynchronization then only records the current last
		/// id.
		/// </summary>
		private static int _lastCacheSynchronizationId = -1;
		/// <summary>
		/// Minimum seconds between two DB polls.
		/// </summary>
		private static int _dbSynchCacheInterval = -1;
		/// <summary>
		/// Starts at DateTime.MinValue, so the first check always passes the interval test.
		/// </summary>
		private static DateTime _lastCacheSynchronizationDateTime;

		/// <summary>
		/// A DBSynchCacheInterval of 0 means "use the default": 1 second in a WEB_SERVICE
		/// environment, 5 seconds elsewhere; any other value is taken as the interval in seconds.
		/// </summary>
		private static void InitDBConf()
		{
			_cacheDA = new CCacheDA();
			int setting_dbSynchCacheInterval = ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingsValueService>.Service.GetValidValue("DBSynchCacheInterval", 0);
			if ( setting_dbSynchCacheInterval == 0 )
			{
				var env = ServiceLocator
							.GlobalLazyComponentForLegacyCode<PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService>
							.Service
							.GetCurrentEnvironment();
				if ( env.EnvType == Defs.EnvironmentType.WEB_SERVICE )
				{
					_dbSynchCacheInterval = 1;
				}
				else
				{
					_dbSynchCacheInterval = 5;
				}
			}
			else
			{
				_dbSynchCacheInterval = Convert.ToInt32(setting_dbSynchCacheInterval);
			}			
		}

		/// <summary>
		/// Initializes UDP remote listening for remote commands
		/// </summary>
		public static void Initialize()
		{
			// Starts the UDP listener thread or the DB sync thread, as a background thread so it
			// does not keep the process alive; REDIS_PUBSUB starts neither here.
			if ( SynchronizationType == RemoteCacheSynchronization.UDP_SYNC )
			{
				__ListenerThread = new Thread(Listen);
				__ListenerThread.IsBackground = true;
				__running = true;

				_buffer = new byte[STREAM_BUFFER_SIZE];
				__ListenerThread.Start();
			}

			if ( SynchronizationType == RemoteCacheSynchronization.DB_SYNC )
			{
				__DbSyncChacheThread = new Thread(CDBSyncCacheUtil.run);
				__DbSyncChacheThread.IsBackground = true;
				__DbSyncChacheThread.Start();
			}
		}

		/// <summary>
		/// Falls back to 11000 when WEBGARDEN_UDP_PORT is missing or empty; sending and listening
		/// both use this port.
		/// </summary>
		private static int GetUDPPort()
        {
            string sUDPPort = CSettingsFactory.Settings["WEBGARDEN_UDP_PORT"];
            int port = 11000;

            if (sUDPPort != null && sUDPPort.Length > 0)
            {
                port = Convert.ToInt32(sUDPPort);
			}

			return port;
        }

		/// <summary>
		/// Listen for UDP messages
		/// </summary>
		public static void Listen()
		{
			// We will use the same port number for both sending and recieving.  
			UdpClient udp = new UdpClient();
			// ReuseAddress lets several processes on one machine bind the same port, so each of
			// them receives the broadcast.
			udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			IPEndPoint iep = new IPEndPoint(IPAddress.Any, GetUDPPort());
			udp.EnableBroadcast = true;
			udp.Client.Bind(iep);

			if (Tracer.IsLevelEnabled(TraceLevel.Info))
			{
				Tracer.TraceInformation(string.Format("CRemoteCache initialized, listening on port: {0}", GetUDPPort()));
			}

			// Each iteration decodes and applies one frame, with ProcessMessage blocking in
			// Receive when the buffer is empty.
			while (__running)
			{
				try
				{
					ProcessMessage(udp.Client);
				}
				catch (Exception ex)
				{
					// Skips whatever is left of the current datagram, so the next frame is parsed
					// from a freshly received packet rather than from a misaligned position.
					_bufferPos = _bufferSize;
					ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Error in CRemoteCache.Listen, Stack: " + UtilCommons.GetFullExceptionMessage(ex));
				}
			}
		}

		/// <summary>
		/// Read bytes from the remote UDP listener socket
		/// </summary>
		/// <param name="socket">Socket</param>
		/// <param name="len">Number of bytes to be read</param>
		/// <returns>Byte array read from the socket</returns>
		private static byte[] ReadBytes(Socket socket, int len)
		{
			// Copies len bytes out of the shared buffer, pulling a new datagram whenever the
			// current one is used up, so a field can span the datagram boundary.
			int readedBytes = 0;
			byte[] buf = new byte[len];
			while (readedBytes < len)
			{
				if (WaitAvailable(socket, 10) < 0) throw new ApplicationException("Timeout");
				int rb = len - readedBytes;
				// Takes no more than what remains in the buffer; for example, 4 bytes wanted with
				// 2 left copies 2 now and the rest after the next receive.
				if (_bufferSize - _bufferPos < rb) rb = _bufferSize - _bufferPos;
				System.Buffer.BlockCopy(_buffer, _bufferPos, buf, readedBytes, rb);
                _bufferPos += rb;
				readedBytes += rb;
			}
			return buf;
		}

		/// <summary>
		/// Available bytes from a socket
		/// </summary>
		/// <param name="socket">Socket</param>
		/// <param name="timeout">Wait time in miliseconds</param>
		/// <returns>Number of bytes read</returns>
		private static int WaitAvailable(Socket socket, int timeout)
		{
			// Returns the unread count while bytes remain; only an empty buffer triggers a
			// blocking receive.
			if (_bufferPos < _bufferSize)
				return _bufferSize - _bufferPos;

			return FillBuffer(socket, timeout);
		}

		private static void Memset(byte[] buffer, byte val, int size)
		{
			for (int i = 0; i < size; i++)
			{
				buffer[i] = val;
			}
		}
		/// <summary>
		/// Fill byte buffer from socket content
		/// </summary>
		/// <param name="socket">Socket</param>
		/// <param name="timeout">Wait time in miliseconds</param>
		/// <returns>Number of bytes filled></returns>
		private static int FillBuffer(Socket socket, int timeout)
		{
			// Zeroes the whole buffer so no bytes from a longer earlier datagram linger past the
			// new packet's end.
			Memset(_buffer, 0, STREAM_BUFFER_SIZE);

			// A UDP receive returns one whole datagram, truncated to the buffer size; the position
			// then resets to its start.
			int nrBytes = socket.Receive(_buffer);
			_bufferPos = 0;
			_bufferSize = nrBytes;
			return nrBytes;
		}

		/// <summary>
		/// Reads UDP message from the bytes socket
		/// </summary>
		/// <param name="socket">Socket</param>
		/// <returns>Command</returns>
		private static Command ReadCommand(Socket socket)
		{
			Command command = new Command();

			// The id is a 36-character ASCII GUID string, as written by BuildMessage.
			command.guid = Encoding.ASCII.GetString(ReadBytes(socket, 36));

			// Each later field is a 4-byte length followed by that many ASCII bytes; a rejected
			// length abandons the frame with null.
			int i_dsn_length = ReadLength(socket);
			if (i_dsn_length < 0) return null;
			command.dsn = Encoding.ASCII.GetString(ReadBytes(socket, i_dsn_length));

			int i_operation_length = ReadLength(socket);
			if (i_operation_length < 0) return null;
			string s_oper = Encoding.ASCII.GetString(ReadBytes(socket, i_operation_length));
			// Only the exact names FLUSH and CLEANUP are matched; any other name leaves the field
			// at the enum's first value, FLUSH.
			if (s_oper == "FLUSH")
			{
				command.operation = MESSAGEOPERATION.FLUSH;
			}
			if (s_oper == "CLEANUP")
			{
				command.operation = MESSAGEOPERATION.CLEANUP;
			}

			// Only CLEANUP frames carry the additional-info field, so FLUSH frames end after the
			// operation name.
			if (command.operation == MESSAGEOPERATION.CLEANUP)
			{
				int i_additionalInfo_length = ReadLength(socket);
				if (i_additionalInfo_length < 0) return null;
				command.additionalInfo = Encoding.ASCII.GetString(ReadBytes(socket, i_additionalInfo_length));
			}

			return command;
		}

		/// <summary>
		/// Reads a length field; returns -1 and drops the current packet if it is out of range
		/// </summary>
		private static int ReadLength(Socket socket)
		{
			// BitConverter uses host byte order, matching BuildMessage on the sender.
			int len = BitConverter.ToInt32(ReadBytes(socket, 4), 0);
			// Lengths outside 0..STREAM_BUFFER_SIZE discard the rest of the datagram and signal
			// the caller to drop the frame.
			if (len < 0 || len > STREAM_BUFFER_SIZE)
			{
				_bufferPos = _bufferSize;
				return -1;
			}
			return len;
		}

		/// <summary>
		/// Process UDP message from the bytes socket and proceeds to take action on local cache
		/// </summary>
		/// <param name="socket">Socket</param>
		private static void ProcessMessage(Socket socket)
		{
			// A null command means the frame was dropped by ReadLength, so nothing is applied.
			Command command = ReadCommand(socket);
			if (command == null)
			{
				return;
			}

			//First check if the message is from the same cache id
			string receivedDsn = command.dsn;

			// Recomputes the marker the way BuildMessage does, from the DSNDB setting; frames from
			// nodes with a different DSNDB give a different value and are ignored.
			Cryptography cips = new Cryptography();
			byte[] secboiz = Encoding.ASCII.GetBytes("DSN_KEY_PLACEHOLDER");
			var dnsdbSetting = CSettingsFactory.Settings["DSNDB"];
			string secretDsnKey = cips.EncryptData(Encoding.ASCII.GetString(secboiz), dnsdbSetting);
			if (receivedDsn != secretDsnKey)
			{
				return;
			}

            string messageId = command.guid;

            // Drops repeats and this node's own broadcasts, whose ids SendMessage recorded before
            // sending.
            if (ProcessedMessageIdsCache.Contains(messageId))
            {
                return;
            }

			// The id is recorded before the operation runs, so a failure during the cache call
			// still prevents re-applying the same message.
			ProcessedMessageIdsCache.Add(messageId, messageId, new CacheItemPolicy { AbsoluteExpiration = DateTime.UtcNow.AddSeconds(PacketTimeoutPolicy) });

			switch(command.operation)
			{
				case MESSAGEOPERATION.FLUSH:
					if (Tracer.IsLevelEnabled(TraceLevel.Info))
					{
						Tracer.TraceInformation("Remote command received, Flushing local cache");
					}

					CCacheManager.GlobalCache.FlushLocalCache();

					break;
				case MESSAGEOPERATION.CLEANUP:
					string prefix = "";
					string key = "";

					// Expects "prefix,key": "LBL,Home" gives prefix LBL and key Home, while text
					// with no comma gives an empty key; parts after the second are ignored.
					string[] array = command.additionalInfo.Split(',');
					prefix = array[0];
					if(array.Length > 1)
					{
						key = array[1];
					}

					if (Tracer.IsLevelEnabled(TraceLevel.Info))
					{
						Tracer.TraceInformation(string.Format("Remote command received, Removing local cache prefix: {0}, key: {1}", prefix, key));
					}

					CCacheManager.GlobalCache.RemoveLocalCache(prefix, key);

					break;
			}
		}

		/// <summary>
		/// Disposes object
		/// </summary>
		public void Dispose()
		{
			// Clears the static loop flag shared by all instances; Listen stops once its current
			// iteration returns.
			__running = false;
		}

		//Simple operations.
		private enum MESSAGEOPERATION
		{
			FLUSH,
			CLEANUP
		}
        
		#region Farm Configuration
		
		/// <summary>
		/// Web-service file name used by GetUrl.
		/// </summary>
		protected static string	m_sCacheWebServiceName = "Cache";
		protected static System.Collections.Specialized.NameValueCollection m_nvcFarmNodes = null;
		protected static string m_sTraceCategory = "RemoteCache";
		/// <summary>
		/// Set to true only by GetFarmNodes when FarmAbsolute is true.
		/// </summary>
		protected static bool m_bAbsoluteNames = false;

		/// <summary>
		/// Returns a name/value collection of WebGardens that creates the web farm.
		/// </summary>
		public static System.Collections.Specialized.NameValueCollection FarmNodes
		{
			get
			{
				// Built once on first access and reused afterwards.
				if(m_nvcFarmNodes == null)
					m_nvcFarmNodes = GetFarmNodes();
				return m_nvcFarmNodes;
			}
		}

		/// <summary>
		/// Returns true if the web farm is defined.
		/// </summary>
		public static bool HasFarm
		{
			// Reading this triggers the lazy node lookup.
			get{return FarmNodes.Count>0;}
		}

		/// <summary>
		/// Returns if web service url is absolute or relative.
		/// </summary>
		public static bool AbsoluteNames
		{
			get{return m_bAbsoluteNames;}
		}

		#endregion

		#region Flush Remote Cache

		/// <summary>
		/// Sends "prefix,key" as one CLEANUP frame under UDP_SYNC, or inserts a REMOVE row under
		/// DB_SYNC; REDIS_PUBSUB does nothing here.
		/// </summary>
		public static void ClearRemoteFarmCache(string sPrefix, string sKey)
		{
			if ( SynchronizationType == RemoteCacheSynchronization.UDP_SYNC )
			{
				SendMessage(MESSAGEOPERATION.CLEANUP, sPrefix + "," + sKey);
			}
			else if ( SynchronizationType == RemoteCacheSynchronization.DB_SYNC )
			{
				_cacheDA.InsertCacheCommand("REMOVE", sPrefix, sKey);				
			}
		}
		
		/// <summary>
		/// Under UDP_SYNC, sends one datagram per item; under DB_SYNC, inserts all items in a
		/// single data-access call.
		/// </summary>
		public static void ClearRemoteFarmCacheList(List<CachePrefixAndKey> items)
		{
			if ( SynchronizationType == RemoteCacheSynchronization.UDP_SYNC )
			{
				foreach (var item in items)
				{
					SendMessage(MESSAGEOPERATION.CLEANUP, item.Prefix + "," + item.Key);
				}
			}
			else if ( SynchronizationType == RemoteCacheSynchronization.DB_SYNC )
			{
				_cacheDA.InsertCacheCommands("REMOVE", items);				
			}
		}

		public static IPAddress GetBroadcastAddress(IPAddress ipAddress, IPAddress subnetMask)
		{
			var ipAdressBytes = ipAddress.GetAddressBytes();
			var subnetMaskBytes = subnetMask.GetAddressBytes();

			if ( ipAdressBytes.Length != subnetMaskBytes.Length )
				throw new ArgumentException(
					"Both IP address and subnet mask should be of the same length");

			var broadcastAddress = new byte[ipAdressBytes.Length];
			for ( var i = 0 ; i < broadcastAddress.Length ; i++ )
			{
				broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
			}
			return new IPAddress(broadcastAddress);
		}

		#endregion

		/// <summary>
		/// Checks for the cache synchronization
		/// </summary>
		public static void CheckCacheSynchronization()
		{
			// The interval test runs outside the lock, so a second caller that passes it waits and
			// then polls again from the advanced id.
			TimeSpan timeSharp = DateTime.Now - _lastCacheSynchronizationDateTime;
			if (SynchronizationType == RemoteCacheSynchronization.DB_SYNC && timeSharp.TotalSeconds >= _dbSynchCacheInterval)
			{  
				lock (checkCacheSynchronizationLock)
				{
					// The first call only records the newest existing id and returns without
					// updating the timestamp, so only commands written after that point are
					// replayed.
					if (_lastCacheSynchronizationId ==  -1)
					{
						_lastCacheSynchronizationId = _cacheDA.GetLastId();
						return;
					}

					// Reads the rows after the last applied id; the cursor below advances one row
					// at a time.
					var enumerator = _cacheDA.GetLastOperations(_lastCacheSynchronizationId).Rows.GetEnumerator();
					// Raised for the whole replay and cleared in finally, so other code can tell
					// that synchronization is running.
					CDBSyncCacheUtil.SYNCHRONIZING = true;

					var changeProcessStructure = false;
					
					try
					{
						while (enumerator.MoveNext())
						{
							DataRow row = (DataRow)enumerator.Current;
							
							string command = Convert.ToString(row["cscommand"]);
							string prefix = Convert.ToString(row["csprefix"]);
							string key = Convert.ToString(row["cskey"]);

							switch(command)
							{
								case "DEPLOY":
									CCacheManager.GlobalCache.FlushLocalCacheExceptComponentLibrary();
									ApplicationRefreshEvent(command, "*", "*");
									changeProcessStructure = true;
									break;
								case "FLUSH":
									CCacheManager.GlobalCache.FlushLocalCache();
									break;
								case "REMOVE":
									// With DisableRestartWhenRulesChanged on, removals for RUL,
									// LBL and LBLRUL are skipped entirely, including the blanket
									// removals and the refresh event.
									if ( (prefix == "RUL" || prefix == "LBL" || prefix == "LBLRUL") && CSettingsFactory.Settings.GetValue<bool>("DisableRestartWhenRulesChanged", false) )
									{
										break;
									}
									
									// Runs for every applied REMOVE, whatever its prefix.
									DoMandatoryBlanketLocalCacheRemoval();
									CCacheManager.GlobalCache.RemoveLocalCache(prefix, key);
									// "*","*" means remove everything, so the render cache is also
									// deleted and jobs are re-registered after the loop.
									if ( prefix == "*" && key == "*" )
									{
										DataContext.BARenderCache.DeleteRenderCache();
										changeProcessStructure = true;
									}
									else if ( prefix == "Scheduler" ) 
									{
										changeProcessStructure = true;										
									}

									//Generic refresh event
									ApplicationRefreshEvent(command, prefix, key);
									
									//Clean entity catalog if there is some change 
									if (prefix == "EE" 
										|| prefix == "ET" 
										|| prefix == "EIR" 
										|| prefix == "EI" 
										|| prefix == "EC" 
										|| prefix == "EAM"
										|| prefix == "ENTDA"
										|| prefix == "REPDA"
										|| prefix == "XSIT"
										|| prefix == "XSGD")
									{
										CatalogCache.Instance.Clear();
									}

									CleanCacheForms(prefix);
									break;
								case "LOADDIAG":
								{
									PrirenorDiagnostics.SynchronizeSettings(prefix);
									break;
								}
							}

							// Advances after each applied row, so an exception leaves the cursor
							// on the last row that succeeded and the next poll retries from there.
							_lastCacheSynchronizationId = Convert.ToInt32(row["idBACacheSync"]);
						}
						
						var prirenorType = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.PrirenorType);
						
						// Background jobs are re-registered only in the Web application context,
						// when PrirenorType is "2" and a DEPLOY, full removal or Scheduler removal
						// occurred.
						if ( CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Web && 
							 !string.IsNullOrWhiteSpace(prirenorType) &&
							 prirenorType == "2" && 
							 changeProcessStructure )
						{
							ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobManager>.Service.RegisterMaintenanceTasks();
							ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobManager>.Service.RegisterCustomJobs();
						}

						// Set only after a full successful pass; on failure the next call polls
						// again without waiting for the interval.
						_lastCacheSynchronizationDateTime = DateTime.Now;
					}
					catch (Exception ex)
					{
						string message = "Error in CheckCacheSynchronization, Stack: " + UtilCommons.GetFullExceptionMessage(ex);
						ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message);
						// Logs to the event log and rethrows, so the caller still sees the
						// failure.
						throw ex;
					}
					finally
					{
						// Cleared on both success and failure.
						CDBSyncCacheUtil.SYNCHRONIZING = false;
					}
				}
			}
		}

		/// <summary>
		/// Used to remove cached entries which effect many additional parts.
		/// Note that these should also be covered by the broadcast remove local cache message.
		/// </summary>
		private static void DoMandatoryBlanketLocalCacheRemoval()
		{
			//The assumption is that as these are directly related to workflow
			//classes on the Process page, these cache removals are required.
			//The side effect is that the Process Items are removed from the
			//cache as the tree is re-built.
			CCacheManager.GlobalCache.RemoveLocalCache("PROCSS", "*");
			CCacheManager.GlobalCache.RemoveLocalCache("PROCPROP", "*");
			CCacheManager.GlobalCache.RemoveLocalCache("PROCOVERRPROP", "*");

			//Required for the Vocabulary.aspx page.
			CCacheManager.GlobalCache.RemoveLocalCache("VocabContext", "*");

			//Required for the reloading of Validation rules.
			CCacheManager.GlobalCache.RemoveLocalCache("RACP", "*");
			CCacheManager.GlobalCache.RemoveLocalCache("VSCP", "*");
		}

		/// <summary>
		/// Opens a new socket per message and sends one datagram to the limited broadcast address
		/// on the shared port.
		/// </summary>
		private static void SendMessage(MESSAGEOPERATION operation, string additionalInfo)
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			// Enable reception of broadcast messages
			socket.SetSocketOption(SocketOptionLevel.Udp, SocketOptionName.Debug, true);
			socket.EnableBroadcast = true;
			socket.MulticastLoopback = false;
			IPAddress ip = IPAddress.Broadcast;
			Guid guid = Guid.NewGuid();
			byte[] msg = BuildMessage(operation, additionalInfo, guid);

			string messageId = guid.ToString();

            // Recording the id first makes this node's listener skip its own broadcast when it
            // arrives back.
            ProcessedMessageIdsCache.Add(messageId, messageId, new CacheItemPolicy { AbsoluteExpiration = DateTime.UtcNow.AddSeconds(PacketTimeoutPolicy) });

			IPEndPoint ep = new IPEndPoint(ip, GetUDPPort());
			socket.SendTo(msg, ep);
			if (Tracer.IsLevelEnabled(TraceLevel.Info))
			{
				Tracer.TraceInformation(string.Format("Message sent to: {0}, operation: {1}", ep.ToString(), operation));
			}

			socket.Close();
		}

		/// <summary>
		/// Writes raw bytes, used for the 4-byte length prefixes.
		/// </summary>
		private static void WriteBytes(Stream stream, byte[] b)
		{
			int len = b.Length;
			stream.Write(b, 0, len);
		}

		/// <summary>
		/// Writes a string as ASCII with no length prefix; callers write the length first.
		/// </summary>
		private static void WriteBytes(Stream stream, string s)
		{
			Byte[] b = System.Text.Encoding.ASCII.GetBytes(s);
			int len = b.Length;

			stream.Write(b, 0, len);
		}

		/// <summary>
		/// Frame layout: 36-byte GUID text, then length + encrypted DSNDB marker, length +
		/// operation name, and optionally length + additional info; ReadCommand decodes the fields
		/// in this same order.
		/// </summary>
		private static byte[] BuildMessage(MESSAGEOPERATION oper, string additionalInfo, Guid messageGuid)
		{
            using (MemoryStream stream = new MemoryStream())
            {
				WriteBytes(stream, messageGuid.ToString());

				var dsndb = CSettingsFactory.Settings["DSNDB"];
				byte[] secboi = Encoding.ASCII.GetBytes("DSN_KEY_PLACEHOLDER");
				var crypt = new Cryptography();
				string dsn = crypt.EncryptData(Encoding.ASCII.GetString(secboi), dsndb);
				// The character count equals the byte count here because the text is written as
				// ASCII.
				WriteBytes(stream, BitConverter.GetBytes(dsn.Length));
				WriteBytes(stream, dsn);

				string operName = null;
				switch (oper)
				{
					case MESSAGEOPERATION.FLUSH:
						operName = "FLUSH";
						break;
					case MESSAGEOPERATION.CLEANUP:
						operName = "CLEANUP";
						break;
					default:
						throw new ApplicationException("Unknown operation");
				}
				WriteBytes(stream, BitConverter.GetBytes(operName.Length));
				WriteBytes(stream, operName);

				// Additional info is left out when null or empty, which is how FLUSH frames are
				// sent.
				if (additionalInfo != null && additionalInfo.Length > 0)
				{
					WriteBytes(stream, BitConverter.GetBytes(additionalInfo.Length));
					WriteBytes(stream, additionalInfo);
				}

				stream.Flush();
				stream.Seek(0, SeekOrigin.Begin);

				// Copies the whole stream back out as the datagram payload.
				byte[] buf = new byte[stream.Length];
				stream.Read(buf, 0, (int)stream.Length);
                return buf;
            }
        }

		/// <summary>
		/// Clears cache for all Web gardens except for the current one.
		/// </summary>
		public static void FlushRemoteFarmCache()
		{
			// Under UDP_SYNC, broadcasts a FLUSH frame; under DB_SYNC, inserts a FLUSH row that
			// CheckCacheSynchronization replays on each node.
			if ( SynchronizationType == RemoteCacheSynchronization.UDP_SYNC )
			{
				SendMessage(MESSAGEOPERATION.FLUSH, null);
			}
			else if ( SynchronizationType == RemoteCacheSynchronization.DB_SYNC)
			{
				_cacheDA.InsertCacheCommand("FLUSH", null, null);				
			}
		}	

		/// <summary>
		/// Returns a name/value collection of WebGardens that creates the web farm.
		/// </summary>
		protected static System.Collections.Specialized.NameValueCollection GetFarmNodes()
		{
			System.Collections.Specialized.NameValueCollection	nvcReturn = new System.Collections.Specialized.NameValueCollection();
			bool	bAbsolute=false;

			// FarmAbsolute in the application settings selects absolute URLs; when missing or
			// empty, relative URLs are used.
			string _tmp = System.Configuration.ConfigurationSettings.AppSettings["FarmAbsolute"];
			if(_tmp!=null&&_tmp.Length>0)
				bAbsolute = System.Boolean.Parse(_tmp);

			if(FarmNodesManager.Manager.FarmNodesDefined)
			{
				List<FarmNode> nodeList = FarmNodesManager.Manager.GetFarmNodes();
				// With a current HTTP request, the project name comes from the request path;
				// without one, it comes from the WebProjectName setting.
				if(System.Web.HttpContext.Current!=null)
				{
					//BINARY ACTION
					if (bAbsolute==true)
					{
						CRemoteCache.m_bAbsoluteNames = true;
						foreach(FarmNode node in nodeList)
						{
							nvcReturn[node.NodeIdentifier] = CRemoteCache.GetUrl(node.NodeIdentifier, "", true);
						}
					}
					else //RELATIVE
					{
						//Remove all nodes with local name/IPs
						ArrayList localNames = GetLocalIPsAndAlias();
						// Removes entries matching this machine's host names, aliases and IP
						// strings, so the local node is not called.
						foreach(string localname in localNames)
						{
							for(int j=0;j<nodeList.Count;j++)
							{
								if(((FarmNode)nodeList[j]).NodeIdentifier == localname)
									nodeList.RemoveAt(j);
							}
						}

						//Set the name
						String sProjName = CRemoteCache.GetProjectName();
						foreach(FarmNode node in nodeList)
						{
							nvcReturn[node.NodeIdentifier] = CRemoteCache.GetUrl(node.NodeIdentifier, sProjName, false);
						}
					}
				}
				else
				{
					//BINARY ACTION
					if (bAbsolute==true)
					{
						CRemoteCache.m_bAbsoluteNames = true;
						foreach(FarmNode node in nodeList)
						{
							nvcReturn[node.NodeIdentifier] = CRemoteCache.GetUrl(node.NodeIdentifier, "", true);
						}
					}
					else //RELATIVE
					{
						// If WebProjectName is empty, no nodes are added and the result stays
						// empty.
						String sProjName = CSettingsFactory.Settings["WebProjectName"];
						if(!UtilCommons.IsNull(sProjName)&&sProjName.Length>0)
						{
							foreach(FarmNode node in nodeList)
							{
								nvcReturn[node.NodeIdentifier] = CRemoteCache.GetUrl(node.NodeIdentifier, sProjName, false);
							}
						}
					}
				}
			}
			return nvcReturn;
		}

		/// <summary>
		/// Returns the IP Address, hostname and Alias from the Web Server.
		/// </summary>
		/// <returns>ArrayList</returns>
		protected static System.Collections.ArrayList GetLocalIPsAndAlias()
		{
			// Collects the host name, its resolved DNS name, every address as text and every
			// alias, for comparison with node identifiers.
			System.Collections.ArrayList aReturn = new System.Collections.ArrayList();

			string hostName = Dns.GetHostName();
			aReturn.Add(hostName);

			IPHostEntry hostEntry = Dns.GetHostByName(hostName);
			aReturn.Add(hostEntry.HostName);

			foreach (System.Net.IPAddress address in hostEntry.AddressList)
			{
				aReturn.Add(address.ToString());
			}
			aReturn.AddRange(hostEntry.Aliases);

			return aReturn;
		}

		/// <summary>
		/// Returns a NetworkCredential instance with user and password for CacheWeb services web call.
		/// </summary>
		/// <returns>NetworkCredential</returns>
		protected static System.Net.ICredentials GetCredentials()
		{
			// Credentials are returned only when both user name and password are non-empty;
			// otherwise the result is null.
			string _user = CSettingsFactory.Settings["CacheWebServiceUserName"];
			string _pass = CSettingsFactory.Settings["CacheWebServicePassword"];

			if(!UtilCommons.IsNull(_user) && _user.Length > 0 &&
				!UtilCommons.IsNull(_pass) && _pass.Length > 0)
				return new System.Net.NetworkCredential(_user, _pass);

			return null;
		}

		/// <summary>
		/// Returns the Cache web services url to call for invalidation.
		/// </summary>
		/// <param name="sWebServer">Web server alias where the CacheWeb website resides.</param>
		/// <param name="sProject">Web project name under which the CacheWeb website resides.</param>
		/// <returns>String with the appropriate url.</returns>
		protected static string GetUrl(string sWebServer, string sProject, bool bAbsolute)
		{
			//Absolute Name
			if (bAbsolute==true)
			{
				// Absolute mode places the server value first, unchanged, followed by WebServices
				// and the service file.
				return System.String.Format("{0}/WebServices/{1}.asmx", sWebServer, m_sCacheWebServiceName);
			}
			//Relative name
			else
			{
				//Check values for (sWebServer) is empty or null.
				if(UtilCommons.IsNull(sWebServer) || sWebServer.Length == 0)
					throw new CCacheException(ENumberError.CRemoteCache_WebEmpty, CResources.GetResourceString("CRemoteCache_WebEmpty", "CRemoteCache - Empty Web Server Name."));

				//Check values for (sProject) is empty or null.
				if(UtilCommons.IsNull(sProject) || sProject.Length == 0)
					throw new CCacheException(ENumberError.CRemoteCache_ProjEmpty, CResources.GetResourceString("CRemoteCache_ProjEmpty", "CRemoteCache - Empty Project Name."));

				// Relative mode requires both values and builds an http URL from server, project,
				// WebServices and the service file name.
				return System.String.Format("http://{0}/{1}/WebServices/{2}.asmx", sWebServer, sProject, m_sCacheWebServiceName);
			}
		}

		/// <summary>
		/// Returns the Cache web services url to call for invalidation.
		/// </summary>
		/// <param name="sWebServer">Web server alias where the CacheWeb website resides.</param>
		/// <returns>String with the appropriate url.</returns>
		protected static string GetUrl(string sWebServer)
		{
			// Needs a current HTTP request, because GetProjectName reads it.
			return GetUrl(sWebServer, GetProjectName(), false);
		}

		/// <summary>
		/// Return the Project name from the System.Web.HttpContext.Current.Request.Url.AbsolutePath response.
		/// </summary>
		/// <returns>String.</returns>
		protected static string GetProjectName()
		{
			var prj = System.Web.HttpContext.Current.Request.Url.AbsolutePath;
			// Takes the first path segment: for "/App/Pages/x.aspx", the second slash is at 4, so
			// "/App/" is cut and then trimmed to "App"; a path with no second slash gives an empty
			// string.
			if (prj.Length < 3 || prj.IndexOf("/", 2) < 0)
				return string.Empty;
			prj = prj.Substring(0, prj.IndexOf("/", 2)+1);
			prj = prj.Substring(1, prj.Length-2);
			
			return prj;

		}

		/// <summary>
		/// Callback of the asynchronous call to the Cache.asmx web service proxy.
		/// </summary>
		private static void CacheCallback(IAsyncResult ar)
		{
			// Traces only when the call has not completed, reading the proxy from AsyncState; a
			// failed cast just leaves the URL blank.
			if (!ar.IsCompleted)
			{
				localhost.Cache oCache = null;
				try
				{
					oCache = (localhost.Cache)ar.AsyncState;
				}
				catch{}
				Trace.WriteLine(string.Format("Invalidation of Remote Cache failed (Url: {0}, UserName: {1}).", oCache != null ? oCache.Url : string.Empty, CSettingsFactory.Settings["CacheWebServiceUserName"]), m_sTraceCategory);
			}
		}

		/// <summary>
		/// Callback that removes the local cache entry for a cleanup command.
		/// </summary>
		private static void RemoveCallback(string updatedPrefix, string updatedKey, MESSAGEOPERATION command)
		{
			// Acts only for CLEANUP; any other command is ignored.
			if (MESSAGEOPERATION.CLEANUP.Equals(command))
			{
				// Update Local Cache
				CCacheManager.GlobalCache.RemoveLocalCache(updatedPrefix, updatedKey);
			}
		}

		/// <summary>
		/// Callback that flushes the local cache for a flush command.
		/// </summary>
		private static void FlushCallback(string updatedPrefix, string updatedKey, MESSAGEOPERATION command)
		{
			// Acts only for FLUSH; any other command is ignored.
			if (MESSAGEOPERATION.FLUSH.Equals(command))
			{
				// Update Local Cache
				CCacheManager.GlobalCache.FlushLocalCache();
			}
		}

		/// <summary>
		/// Reflects the value cached by the last SynchronizationType read, not the current setting;
		/// the setter discards any value.
		/// </summary>
		public static bool IsPubSubSync
		{
			get { return _syncType == RemoteCacheSynchronization.REDIS_PUBSUB; }
			private set { }
		}
		
		/// <summary>
		/// Removes the cache for rendering that contains information about fields and their positions in rendering Form page.
		/// </summary>
		/// <param name="prefix">Cache element prefix</param>
		private static void CleanCacheForms(string prefix)
		{
		    // Changes to these prefixes remove all FCMt entries through Remove.
		    if (prefix == "RJQF" ||
			    prefix == "RUP" ||
			    prefix == "RUAF" ||
			    prefix == "RAE" ||
			    prefix == "RJLN" ||
			    prefix == "RTE")
			{
			    CCacheManager.GlobalCache.Remove("FCMt", "*");
			}
		}
	}
}
