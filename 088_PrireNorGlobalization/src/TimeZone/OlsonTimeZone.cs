using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PrireNor.Globalization.TimeZone
{
	/// <summary>
	/// A time zone of the Olson (tz) database, named like "Europe/Madrid" and read from the
	/// compiled zone files under ZoneInfoDir. Times are converted on the wall clock: the Kind of a
	/// DateTime passed in is not looked at.
	/// </summary>
	public class OlsonTimeZone : System.TimeZone
	{
		#region Definitions

		internal static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Earliest time handled: the least 32-bit Unix time, 1901-12-13 20:45:52.
		/// </summary>
		public static readonly DateTime MinTime = new DateTime(UnixEpoch.AddSeconds(int.MinValue).Ticks);

		/// <summary>
		/// Latest time handled: the greatest 32-bit Unix time, 2038-01-19 03:14:07.
		/// </summary>
		public static readonly DateTime MaxTime = new DateTime(UnixEpoch.AddSeconds(int.MaxValue).Ticks);

		private const string DefaultZoneInfoDir = "/usr/share/zoneinfo";

		private static readonly Dictionary<string, OlsonTimeZone> m_Zones = new Dictionary<string, OlsonTimeZone>();

		#endregion
		#region Attributes

		private string m_Name;
		private ZoneInfo m_ZoneInfo;
		private string m_StandardName;
		private string m_DaylightName;

		#endregion
		#region Constructors

		/// <summary>
		/// Loads the zone of the given name, such as "America/New_York" or "UTC".
		/// </summary>
		public OlsonTimeZone(string name)
		{
			string fileName = Path.Combine(ZoneInfoDir, name);
			if (!File.Exists(fileName))
				throw new ArgumentException("Unknown time zone: " + name, "name");

			m_Name = name;
			m_ZoneInfo = new ZoneInfo(fileName);

			// The names are the abbreviations in use at the latest change of each kind.
			ZoneInfo.LocalTimeType first = m_ZoneInfo.GetTypeAt(long.MinValue);
			m_StandardName = first.Abbreviation;
			m_DaylightName = first.Abbreviation;
			bool standardFound = false, daylightFound = false;
			for (int i = m_ZoneInfo.Transitions.Count - 1; i >= 0 && !(standardFound && daylightFound); i--)
			{
				ZoneInfo.LocalTimeType type = m_ZoneInfo.GetTypeAt(m_ZoneInfo.Transitions[i]);
				if (type.IsDst && !daylightFound) { m_DaylightName = type.Abbreviation; daylightFound = true; }
				if (!type.IsDst && !standardFound) { m_StandardName = type.Abbreviation; standardFound = true; }
			}
			if (!daylightFound) m_DaylightName = m_StandardName;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Folder of the compiled tz database: TZDIR when set, else /usr/share/zoneinfo.
		/// </summary>
		public static string ZoneInfoDir
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("TZDIR");
				return string.IsNullOrEmpty(dir) ? DefaultZoneInfoDir : dir;
			}
		}

		/// <summary>
		/// The machine's zone: the one TZ names, else /etc/timezone, else the system's own zone id,
		/// else UTC.
		/// </summary>
		public static OlsonTimeZone CurrentTimeZone
		{
			get { return GetTimeZone(GetCurrentZoneName()); }
		}

		/// <summary>
		/// The tz database name of the zone.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
		}

		public override string StandardName
		{
			get { return m_StandardName; }
		}

		public override string DaylightName
		{
			get { return m_DaylightName; }
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// The zone of the given name, loaded once and then shared.
		/// </summary>
		public static OlsonTimeZone GetTimeZone(string name)
		{
			lock (m_Zones)
			{
				OlsonTimeZone zone;
				if (!m_Zones.TryGetValue(name, out zone))
				{
					zone = new OlsonTimeZone(name);
					m_Zones[name] = zone;
				}
				return zone;
			}
		}

		/// <summary>
		/// Whether the wall-clock time exists once in this zone, and lies between MinTime and
		/// MaxTime.
		/// </summary>
		public TimeCheckResult Check(DateTime time)
		{
			if (time < MinTime) return TimeCheckResult.LessThanUnixMin;
			if (time > MaxTime) return TimeCheckResult.GreaterThanUnixMax;

			List<int> offsets = m_ZoneInfo.GetOffsetsForLocal(ZoneInfo.ToUnixSeconds(time));
			if (offsets.Count == 0) return TimeCheckResult.InSpringForwardGap;
			if (offsets.Count > 1) return TimeCheckResult.InFallBackRange;
			return TimeCheckResult.Valid;
		}

		/// <summary>
		/// Offset from UTC of the given wall-clock time. A time that happened twice is taken as
		/// standard time, the later one; a time in a spring-forward gap takes the offset before
		/// the gap.
		/// </summary>
		public override TimeSpan GetUtcOffset(DateTime time)
		{
			long localSeconds = ZoneInfo.ToUnixSeconds(time);
			List<int> offsets = m_ZoneInfo.GetOffsetsForLocal(localSeconds);
			int offset = offsets.Count > 0 ? offsets[offsets.Count - 1] : m_ZoneInfo.GetTypeAt(localSeconds - 86400).UtcOffset;
			return TimeSpan.FromSeconds(offset);
		}

		/// <summary>
		/// Converts a wall-clock time of this zone to UTC.
		/// </summary>
		public override DateTime ToUniversalTime(DateTime time)
		{
			return new DateTime(time.Ticks - GetUtcOffset(time).Ticks, DateTimeKind.Utc);
		}

		/// <summary>
		/// Converts a UTC time to the wall clock of this zone.
		/// </summary>
		public override DateTime ToLocalTime(DateTime time)
		{
			int offset = m_ZoneInfo.GetTypeAt(ZoneInfo.ToUnixSeconds(time)).UtcOffset;
			return new DateTime(time.Ticks + offset * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
		}

		/// <summary>
		/// The first change to daylight time and the first change back in the given year, on the
		/// wall clock in force before each change.
		/// </summary>
		public override DaylightTime GetDaylightChanges(int year)
		{
			long from = ZoneInfo.ToUnixSeconds(new DateTime(year, 1, 1)) - 86400;
			long to = ZoneInfo.ToUnixSeconds(new DateTime(year, 12, 31)) + 2 * 86400;
			DateTime start = DateTime.MinValue, end = DateTime.MinValue;
			TimeSpan delta = TimeSpan.Zero;
			bool startFound = false, endFound = false;

			foreach (long change in m_ZoneInfo.Transitions)
			{
				if (change < from || change > to) continue;
				ZoneInfo.LocalTimeType before = m_ZoneInfo.GetTypeAt(change - 1);
				ZoneInfo.LocalTimeType after = m_ZoneInfo.GetTypeAt(change);
				DateTime local = ZoneInfo.FromUnixSeconds(change + before.UtcOffset);
				if (local.Year != year) continue;
				if (!before.IsDst && after.IsDst && !startFound)
				{
					start = local;
					delta = TimeSpan.FromSeconds(after.UtcOffset - before.UtcOffset);
					startFound = true;
				}
				else if (before.IsDst && !after.IsDst && !endFound)
				{
					end = local;
					endFound = true;
				}
			}
			return new DaylightTime(start, end, delta);
		}

		#endregion
		#region Private Methods

		private static string GetCurrentZoneName()
		{
			string name = Environment.GetEnvironmentVariable("TZ");
			if (!string.IsNullOrEmpty(name))
			{
				name = name.TrimStart(':');
				if (name.StartsWith(ZoneInfoDir + "/")) name = name.Substring(ZoneInfoDir.Length + 1);
				if (IsZoneName(name)) return name;
			}

			if (File.Exists("/etc/timezone"))
			{
				name = File.ReadAllText("/etc/timezone").Trim();
				if (IsZoneName(name)) return name;
			}

			name = TimeZoneInfo.Local.Id;
			if (IsZoneName(name)) return name;

			return "UTC";
		}

		private static bool IsZoneName(string name)
		{
			return name.Length > 0 && !Path.IsPathRooted(name) && File.Exists(Path.Combine(ZoneInfoDir, name));
		}

		#endregion
	}
}
