using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PrireNor.Globalization.TimeZone
{
	/// <summary>
	/// One zone of the tz database, read from its compiled TZif file (RFC 8536), for example
	/// /usr/share/zoneinfo/Europe/Madrid. Holds the UTC instants at which the zone's offset changes
	/// and the offset that applies after each one. Times after the last stored change follow the
	/// POSIX TZ rule in the file's footer, expanded here into changes up to OlsonTimeZone.MaxTime.
	/// </summary>
	public class ZoneInfo
	{
		#region Definitions

		/// <summary>
		/// A local time type of the zone: its offset from UTC, whether it is daylight time, and its
		/// abbreviation.
		/// </summary>
		public struct LocalTimeType
		{
			public int UtcOffset;
			public bool IsDst;
			public string Abbreviation;

			public LocalTimeType(int utcOffset, bool isDst, string abbreviation)
			{
				UtcOffset = utcOffset;
				IsDst = isDst;
				Abbreviation = abbreviation;
			}
		}

		private static readonly byte[] Magic = Encoding.ASCII.GetBytes("TZif");

		// Files and folders of the database that hold no zone of their own.
		private static readonly string[] SkippedNames = { "posix", "right", "localtime", "posixrules", "Factory" };

		#endregion
		#region Attributes

		private List<long> m_Transitions = new List<long>();
		private List<int> m_TransitionTypes = new List<int>();
		private List<LocalTimeType> m_Types = new List<LocalTimeType>();

		#endregion
		#region Constructors

		/// <summary>
		/// Reads a TZif file. Version 2 and later files are read from their 64-bit block.
		/// </summary>
		public ZoneInfo(string fileName)
		{
			byte[] data = File.ReadAllBytes(fileName);
			if (!IsTzif(data))
				throw new InvalidDataException("Not a TZif file: " + fileName);

			int pos = 0;
			int timeSize = 4;
			// A version 2+ file repeats its data with 64-bit times after the 32-bit block.
			if (data[4] >= (byte)'2')
			{
				pos = SkipBlock(data, 0, 4);
				timeSize = 8;
			}
			pos = ReadBlock(data, pos, timeSize);

			if (timeSize == 8)
			{
				// Footer: a POSIX TZ string between two newlines.
				int start = pos + 1;
				int end = Array.IndexOf(data, (byte)'\n', start);
				if (start < data.Length && end > start)
					ApplyRule(Encoding.ASCII.GetString(data, start, end - start));
			}
		}

		#endregion
		#region Properties

		/// <summary>
		/// UTC instants, in seconds since 1970-01-01, at which the local time type changes.
		/// </summary>
		public IList<long> Transitions
		{
			get { return m_Transitions; }
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Names of every zone under the given tz database folder, such as "Europe/Madrid", with '/'
		/// as separator.
		/// </summary>
		public static string[] GetAllNames(string zoneInfoDir)
		{
			List<string> names = new List<string>();
			AddNames(zoneInfoDir, "", names);
			return names.ToArray();
		}

		/// <summary>
		/// The local time type in force at the given UTC instant (seconds since 1970-01-01).
		/// Before the first change the zone's first type applies.
		/// </summary>
		public LocalTimeType GetTypeAt(long utcSeconds)
		{
			int index = m_Transitions.BinarySearch(utcSeconds);
			// An instant equal to a change already belongs to the new type.
			if (index < 0) index = ~index - 1;
			if (index < 0) return m_Types[0];
			return m_Types[m_TransitionTypes[index]];
		}

		/// <summary>
		/// UTC offsets, in seconds, under which the given wall-clock time (seconds since
		/// 1970-01-01 on the local clock) really occurs, earliest instant first. None means the time
		/// falls in a spring-forward gap; two mean it falls in a fall-back hour.
		/// </summary>
		public List<int> GetOffsetsForLocal(long localSeconds)
		{
			// Offsets never reach two days, so only changes within two days of the time matter.
			const long window = 2 * 86400;
			List<int> candidates = new List<int>();
			candidates.Add(GetTypeAt(localSeconds - window).UtcOffset);
			int index = m_Transitions.BinarySearch(localSeconds - window);
			if (index < 0) index = ~index;
			for (; index < m_Transitions.Count && m_Transitions[index] <= localSeconds + window; index++)
			{
				int offset = m_Types[m_TransitionTypes[index]].UtcOffset;
				if (!candidates.Contains(offset)) candidates.Add(offset);
			}

			List<int> offsets = new List<int>();
			foreach (int offset in candidates)
			{
				if (GetTypeAt(localSeconds - offset).UtcOffset == offset) offsets.Add(offset);
			}
			// The larger offset gives the earlier instant.
			offsets.Sort((a, b) => b.CompareTo(a));
			return offsets;
		}

		#endregion
		#region Private Methods

		private static bool IsTzif(byte[] data)
		{
			if (data.Length < 44) return false;
			for (int i = 0; i < Magic.Length; i++)
			{
				if (data[i] != Magic[i]) return false;
			}
			return true;
		}

		private static void AddNames(string dir, string prefix, List<string> names)
		{
			foreach (string subDir in Directory.GetDirectories(dir))
			{
				string name = Path.GetFileName(subDir);
				if (Array.IndexOf(SkippedNames, name) >= 0) continue;
				AddNames(subDir, prefix + name + "/", names);
			}
			foreach (string file in Directory.GetFiles(dir))
			{
				string name = Path.GetFileName(file);
				if (Array.IndexOf(SkippedNames, name) >= 0) continue;
				if (StartsWithMagic(file)) names.Add(prefix + name);
			}
		}

		private static bool StartsWithMagic(string file)
		{
			byte[] head = new byte[Magic.Length];
			using (FileStream stream = File.OpenRead(file))
			{
				if (stream.Read(head, 0, head.Length) != head.Length) return false;
			}
			for (int i = 0; i < Magic.Length; i++)
			{
				if (head[i] != Magic[i]) return false;
			}
			return true;
		}

		// Header counts, in file order: isutcnt, isstdcnt, leapcnt, timecnt, typecnt, charcnt.
		private static int[] ReadCounts(byte[] data, int pos)
		{
			int[] counts = new int[6];
			for (int i = 0; i < 6; i++)
				counts[i] = EndianBitConverter.Big.ToInt32(data, pos + 20 + 4 * i);
			return counts;
		}

		private static int SkipBlock(byte[] data, int pos, int timeSize)
		{
			int[] c = ReadCounts(data, pos);
			return pos + 44 + c[3] * timeSize + c[3] + c[4] * 6 + c[5] + c[2] * (timeSize + 4) + c[1] + c[0];
		}

		private int ReadBlock(byte[] data, int pos, int timeSize)
		{
			int[] c = ReadCounts(data, pos);
			int timeCount = c[3], typeCount = c[4], charCount = c[5];
			int p = pos + 44;
			for (int i = 0; i < timeCount; i++, p += timeSize)
			{
				m_Transitions.Add(timeSize == 8 ? EndianBitConverter.Big.ToInt64(data, p) : EndianBitConverter.Big.ToInt32(data, p));
			}
			for (int i = 0; i < timeCount; i++, p++)
			{
				m_TransitionTypes.Add(data[p]);
			}
			int charsStart = p + typeCount * 6;
			for (int i = 0; i < typeCount; i++, p += 6)
			{
				int abbreviationStart = charsStart + data[p + 5];
				int abbreviationEnd = Array.IndexOf(data, (byte)0, abbreviationStart, charCount - data[p + 5]);
				m_Types.Add(new LocalTimeType(EndianBitConverter.Big.ToInt32(data, p), data[p + 4] != 0,
					Encoding.ASCII.GetString(data, abbreviationStart, abbreviationEnd - abbreviationStart)));
			}
			return SkipBlock(data, pos, timeSize);
		}

		/// <summary>
		/// Adds the changes the POSIX TZ rule (for example "CET-1CEST,M3.5.0,M10.5.0/3") makes after
		/// the last stored change, up to the last year OlsonTimeZone handles.
		/// </summary>
		private void ApplyRule(string rule)
		{
			int pos = 0;
			string stdName = ReadName(rule, ref pos);
			if (stdName.Length == 0) return;
			int stdOffset = -ReadTime(rule, ref pos);
			// A zone without daylight time keeps the type of its last stored change.
			if (pos >= rule.Length) return;

			string dstName = ReadName(rule, ref pos);
			int dstOffset = stdOffset + 3600;
			if (pos < rule.Length && rule[pos] != ',') dstOffset = -ReadTime(rule, ref pos);
			if (pos >= rule.Length || rule[pos] != ',') return;
			pos++;
			string startDate = ReadDate(rule, ref pos);
			int startTime = 7200;
			if (pos < rule.Length && rule[pos] == '/') { pos++; startTime = ReadTime(rule, ref pos); }
			if (pos >= rule.Length || rule[pos] != ',') return;
			pos++;
			string endDate = ReadDate(rule, ref pos);
			int endTime = 7200;
			if (pos < rule.Length && rule[pos] == '/') { pos++; endTime = ReadTime(rule, ref pos); }

			int stdType = FindOrAddType(new LocalTimeType(stdOffset, false, stdName));
			int dstType = FindOrAddType(new LocalTimeType(dstOffset, true, dstName));
			long last = m_Transitions.Count > 0 ? m_Transitions[m_Transitions.Count - 1] : long.MinValue;
			int firstYear = last < ToUnixSeconds(OlsonTimeZone.MinTime) ? OlsonTimeZone.MinTime.Year : FromUnixSeconds(last).Year;
			for (int year = firstYear; year <= OlsonTimeZone.MaxTime.Year; year++)
			{
				// The change to daylight time is given in standard time, and the change back in
				// daylight time.
				long start = DayOfRule(year, startDate) + startTime - stdOffset;
				long end = DayOfRule(year, endDate) + endTime - dstOffset;
				List<KeyValuePair<long, int>> changes = new List<KeyValuePair<long, int>>();
				changes.Add(new KeyValuePair<long, int>(start, dstType));
				changes.Add(new KeyValuePair<long, int>(end, stdType));
				changes.Sort((a, b) => a.Key.CompareTo(b.Key));
				foreach (KeyValuePair<long, int> change in changes)
				{
					if (change.Key <= last) continue;
					m_Transitions.Add(change.Key);
					m_TransitionTypes.Add(change.Value);
				}
			}
		}

		private int FindOrAddType(LocalTimeType type)
		{
			for (int i = 0; i < m_Types.Count; i++)
			{
				if (m_Types[i].UtcOffset == type.UtcOffset && m_Types[i].IsDst == type.IsDst && m_Types[i].Abbreviation == type.Abbreviation) return i;
			}
			m_Types.Add(type);
			return m_Types.Count - 1;
		}

		private static string ReadName(string rule, ref int pos)
		{
			int start = pos;
			if (pos < rule.Length && rule[pos] == '<')
			{
				int end = rule.IndexOf('>', pos);
				pos = end + 1;
				return rule.Substring(start + 1, end - start - 1);
			}
			while (pos < rule.Length && char.IsLetter(rule[pos])) pos++;
			return rule.Substring(start, pos - start);
		}

		// [+|-]hh[:mm[:ss]], in seconds.
		private static int ReadTime(string rule, ref int pos)
		{
			int sign = 1;
			if (pos < rule.Length && (rule[pos] == '+' || rule[pos] == '-'))
			{
				if (rule[pos] == '-') sign = -1;
				pos++;
			}
			int seconds = 0;
			int factor = 3600;
			while (factor >= 1)
			{
				int value = 0;
				while (pos < rule.Length && char.IsDigit(rule[pos])) value = value * 10 + (rule[pos++] - '0');
				seconds += value * factor;
				if (pos < rule.Length && rule[pos] == ':' && factor > 1) { pos++; factor /= 60; }
				else break;
			}
			return sign * seconds;
		}

		private static string ReadDate(string rule, ref int pos)
		{
			int start = pos;
			while (pos < rule.Length && rule[pos] != ',' && rule[pos] != '/') pos++;
			return rule.Substring(start, pos - start);
		}

		// Start of the rule's day in the given year, in seconds since 1970-01-01 on the local clock.
		private static long DayOfRule(int year, string date)
		{
			DateTime day;
			if (date.StartsWith("M"))
			{
				// Mm.w.d: day d (0 = Sunday) of week w (5 = last) of month m.
				string[] parts = date.Substring(1).Split('.');
				int month = int.Parse(parts[0]), week = int.Parse(parts[1]), weekDay = int.Parse(parts[2]);
				day = new DateTime(year, month, 1);
				day = day.AddDays((weekDay - (int)day.DayOfWeek + 7) % 7 + 7 * (week - 1));
				while (day.Month != month) day = day.AddDays(-7);
			}
			else if (date.StartsWith("J"))
			{
				// Jn: day 1..365, February 29 never counted.
				int n = int.Parse(date.Substring(1));
				day = new DateTime(year, 1, 1).AddDays(n - 1);
				if (DateTime.IsLeapYear(year) && n >= 60) day = day.AddDays(1);
			}
			else
			{
				// n: day 0..365, February 29 counted.
				day = new DateTime(year, 1, 1).AddDays(int.Parse(date));
			}
			return ToUnixSeconds(day);
		}

		internal static long ToUnixSeconds(DateTime time)
		{
			long ticks = time.Ticks - OlsonTimeZone.UnixEpoch.Ticks;
			long seconds = ticks / TimeSpan.TicksPerSecond;
			// Rounds down, so a time before 1970 falls in the second that contains it.
			if (ticks % TimeSpan.TicksPerSecond < 0) seconds--;
			return seconds;
		}

		internal static DateTime FromUnixSeconds(long seconds)
		{
			return new DateTime(OlsonTimeZone.UnixEpoch.Ticks + seconds * TimeSpan.TicksPerSecond);
		}

		#endregion
	}
}
