/*
 * Converts dates between three named time zones held per instance (server, client and user) and
 * orders dates that each carry their own zone. The constructor takes the server zone from the
 * "ServerTimeZone" setting or the machine's current zone, then lets user fall back to server and
 * client fall back to user. Each directional method hands its pair of cached OlsonTimeZone objects
 * to the private ToTimeZone, which converts through universal time. The static helpers turn every
 * DateTimeAndZone into universal time through its zone name before comparing, so dates in
 * different zones compare by instant.
 */
using System;
using System.Collections;
using System.Globalization;
using Prirenor.Settings;

namespace PrireNor.Globalization.TimeZone
{
	/// <summary>
	/// This is a helper class. Used to manage all TimeZone conversion
	/// </summary>
	public class CTimeZoneManager
	{
		#region Definitions

		/// <summary>
		/// Pairs a wall-clock time with the name of the zone it is expressed in; the static helpers
		/// resolve that name through OlsonTimeZone.GetTimeZone.
		/// </summary>
		public struct DateTimeAndZone
		{
			DateTime m_DateTime;
			string m_TimeZone;

			public DateTimeAndZone(DateTime dateTime,string timeZoneName)
			{
				m_DateTime = dateTime;
				m_TimeZone = timeZoneName;
			}

			public DateTime Date
			{
				get{return m_DateTime;}
			}

			public string TimeZoneName
			{
				get{return m_TimeZone;}
			}

			public override string ToString() 
			{
				return Date.ToString() + " " + TimeZoneName;
			}
		}

		#endregion
		#region Attributes

		/// <summary>
		/// These names start as "UTC", but the constructor overwrites all three in every path.
		/// </summary>
		private string m_ServerTimeZoneName = "UTC";
		private string m_ClientTimeZoneName = "UTC";
		private string m_UserTimeZoneName = "UTC";
		
		/// <summary>
		/// Each zone object is built from the matching name; a null field means the name was
		/// changed, and the property getter rebuilds the zone on next access.
		/// </summary>
		private OlsonTimeZone m_ServerTimeZone;
		private OlsonTimeZone m_ClientTimeZone;
		private OlsonTimeZone m_UserTimeZone;

		#endregion
		#region Constructors

		public CTimeZoneManager(string sUserTimeZoneName,string sClientTimeZoneName)
		{

			// A null or whitespace-only setting falls back to the machine's current zone, and that
			// zone's name becomes the server name.
			if ( CSettingsFactory.Settings["ServerTimeZone"]!= null && CSettingsFactory.Settings["ServerTimeZone"].Trim() != "")
			{
				this.m_ServerTimeZoneName = CSettingsFactory.Settings["ServerTimeZone"];			
				this.m_ServerTimeZone = new OlsonTimeZone (m_ServerTimeZoneName);
			}
			else
			{
				this.m_ServerTimeZone = OlsonTimeZone.CurrentTimeZone;
				this.m_ServerTimeZoneName = m_ServerTimeZone.Name;
			}

			// With both arguments empty, all three zones end up equal, e.g. a setting of
			// "America/New_York" gives server, user and client all "America/New_York". A null
			// argument throws NullReferenceException on Length.
			if (sUserTimeZoneName.Length>0)	this.m_UserTimeZoneName = sUserTimeZoneName;
			else this.m_UserTimeZoneName = m_ServerTimeZoneName;
			this.m_UserTimeZone = new OlsonTimeZone (m_UserTimeZoneName);

			if (sClientTimeZoneName.Length>0) this.m_ClientTimeZoneName = sClientTimeZoneName;
			else this.m_ClientTimeZoneName = m_UserTimeZoneName;
			this.m_ClientTimeZone = new OlsonTimeZone (m_ClientTimeZoneName);
			
		}
		#endregion	
		#region Properties

		public string ServerTimeZoneName
		{
			get{return m_ServerTimeZoneName;}
			// Clearing the cached zone keeps it in step with the new name; ServerTimeZone rebuilds
			// it lazily.
			set{m_ServerTimeZone = null; m_ServerTimeZoneName = value;}
		}
		public OlsonTimeZone ServerTimeZone
		{
			get
			{
				if (m_ServerTimeZone == null) m_ServerTimeZone = new OlsonTimeZone(m_ServerTimeZoneName);
				return m_ServerTimeZone;
			}
		}

		public string ClientTimeZoneName
		{
			get{return m_ClientTimeZoneName;}
			set{m_ClientTimeZone = null; m_ClientTimeZoneName = value;}
		}
		public OlsonTimeZone ClientTimeZone
		{
			get
			{
				if (m_ClientTimeZone == null) m_ClientTimeZone = new OlsonTimeZone(m_ClientTimeZoneName);
				return m_ClientTimeZone;
			}
		}

		public string UserTimeZoneName
		{
			get{return m_UserTimeZoneName;}
			set{m_UserTimeZone = null; m_UserTimeZoneName = value;}
		}
		public OlsonTimeZone UserTimeZone
		{
			get
			{
				if (m_UserTimeZone == null) m_UserTimeZone = new OlsonTimeZone(m_UserTimeZoneName);
				return m_UserTimeZone;
			}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// The six directional methods differ only in which cached zones they pass as source and
		/// target.
		/// </summary>
		public DateTime ClientDateToServerDate(DateTime clientDateTime)
		{
			return ToTimeZone(clientDateTime,ClientTimeZone,ServerTimeZone);
		}

		public DateTime UserDateToServerDate(DateTime userDateTime)
		{
			return ToTimeZone(userDateTime,UserTimeZone,ServerTimeZone);
		}

		public DateTime ServerDateToClientDate(DateTime serverDateTime)
		{
			return ToTimeZone(serverDateTime,ServerTimeZone,ClientTimeZone);
		}

		public DateTime UserDateToClientDate(DateTime userDateTime)
		{
			return ToTimeZone(userDateTime,UserTimeZone,ClientTimeZone);
		}

		public DateTime ClientDateToUserDate(DateTime clientDateTime)
		{
			return ToTimeZone(clientDateTime,ClientTimeZone,UserTimeZone);
		}

		public DateTime ServerDateToUserDate(DateTime serverDateTime)
		{
			return ToTimeZone(serverDateTime,ServerTimeZone,UserTimeZone);
		}

		/// <summary>
		/// Looks both zones up by name on every call instead of using the instance's cached zones.
		/// </summary>
		public DateTime ToTimeZone(DateTime fromDateTime,string fromTimeZone,string toTimeZone)
		{
			OlsonTimeZone from = OlsonTimeZone.GetTimeZone(fromTimeZone);
			OlsonTimeZone to = OlsonTimeZone.GetTimeZone(toTimeZone);
			return ToTimeZone(fromDateTime,from,to);
		}

		public static ArrayList GetAllZones()
		{
			// Names come from ZoneInfo reading OlsonTimeZone.ZoneInfoDir and are sorted with the
			// default comparer, so the order is by string.
			ArrayList arrTimeZones = new ArrayList(ZoneInfo.GetAllNames(OlsonTimeZone.ZoneInfoDir));
			arrTimeZones.Sort();
			return arrTimeZones;
		}

		/// <summary>
		/// Selection sort on a shallow clone: each pass removes the earliest (or latest) remaining
		/// entry, so the input list is left untouched and cost grows with the square of the count.
		/// Ties keep input order, because the index helpers pick the first extreme they find.
		/// </summary>
		public static ArrayList SortDates(ArrayList arrDates,bool Ascending)
		{
			ArrayList arrSortedDates = new ArrayList();
			ArrayList arrDatesClone = new ArrayList();
			arrDatesClone = (ArrayList)arrDates.Clone();
			
			while(arrDatesClone.Count>0)
			{
				int indexToUse = Ascending?CTimeZoneManager.EarlierDateIndex(arrDatesClone):CTimeZoneManager.LaterDateIndex(arrDatesClone);
				arrSortedDates.Add((DateTimeAndZone)arrDatesClone[indexToUse]);
				arrDatesClone.RemoveAt(indexToUse);
			}

			return arrSortedDates;
		}

		public static DateTimeAndZone EarlierDate(ArrayList arrDates)
		{
			// An empty list yields index -1, and the ArrayList indexer then throws
			// ArgumentOutOfRangeException.
			return (DateTimeAndZone)arrDates[CTimeZoneManager.EarlierDateIndex(arrDates)];
		}

		public static int EarlierDateIndex(ArrayList arrDates)
		{
			// The search starts from OlsonTimeZone.MaxTime taken as UTC, and a date replaces the
			// minimum only when strictly earlier, so a list whose dates all equal that bound
			// returns -1. For example, 10:00 in a UTC+2 zone (08:00 UTC) beats 09:00 UTC.
			DateTime gmtMaxDate = OlsonTimeZone.MaxTime;
			DateTimeAndZone greatestDate = new DateTimeAndZone(gmtMaxDate,"UTC");			
			DateTime minDateUtc = OlsonTimeZone.GetTimeZone("UTC").ToUniversalTime(gmtMaxDate);
			int minIndex = -1;

			for(int i = 0;i < arrDates.Count;i++)
			{
				DateTimeAndZone dateTimeAndZone = (DateTimeAndZone)arrDates[i];
				DateTime dateUTC = OlsonTimeZone.GetTimeZone(dateTimeAndZone.TimeZoneName).ToUniversalTime(dateTimeAndZone.Date);
				if(dateUTC < minDateUtc)
				{
					minIndex = i;
					minDateUtc = dateUTC;
				}
			}
			return minIndex;
		}

		public static DateTimeAndZone LaterDate(ArrayList arrDates)
		{
			return (DateTimeAndZone)arrDates[CTimeZoneManager.LaterDateIndex(arrDates)];
		}


		public static int LaterDateIndex(ArrayList arrDates)
		{
			// Mirrors EarlierDateIndex, starting from OlsonTimeZone.MinTime with a strict
			// greater-than test.
			DateTime gmtMinDate = OlsonTimeZone.MinTime;
			DateTimeAndZone leastDate = new DateTimeAndZone(gmtMinDate,"UTC");			
			DateTime maxDateUtc = OlsonTimeZone.GetTimeZone("UTC").ToUniversalTime(gmtMinDate);
			int maxIndex = -1;

			for(int i = 0;i < arrDates.Count;i++)
			{
				DateTimeAndZone dateTimeAndZone = (DateTimeAndZone)arrDates[i];
				DateTime dateUTC = OlsonTimeZone.GetTimeZone(dateTimeAndZone.TimeZoneName).ToUniversalTime(dateTimeAndZone.Date);
				if(dateUTC > maxDateUtc)
				{
					maxIndex = i;
					maxDateUtc = dateUTC;
				}
			}
			return maxIndex;
		}
		#endregion	
		#region Private Methods

		/// <summary>
		/// Only a Valid source time is converted, via universal time into the target zone; any
		/// other check result (outside the Unix range, in a fall-back overlap or in a
		/// spring-forward gap) returns the input unchanged.
		/// </summary>
		private DateTime ToTimeZone(DateTime fromDateTime,OlsonTimeZone fromTimeZone,OlsonTimeZone toTimeZone)
		{
			DateTime tzTest = fromDateTime;
			TimeCheckResult result = fromTimeZone.Check(fromDateTime);

			switch(result)
			{					
				case TimeCheckResult.Valid:
				{
					DateTime gmt = fromTimeZone.ToUniversalTime(fromDateTime);
					tzTest = toTimeZone.ToLocalTime(gmt);
					result = toTimeZone.Check(tzTest);
					break;
				}
				case TimeCheckResult.LessThanUnixMin:
					break;                    
				case TimeCheckResult.GreaterThanUnixMax:
					break;
				case TimeCheckResult.InFallBackRange:
					break;
				case TimeCheckResult.InSpringForwardGap:
					break;
			}
			return tzTest;
		}

		#endregion

	}

	#region StandardTime

	// <summary>
	// Time methods specifying the different components that
	// determine a time.
	// </summary>
	public class StandardTime: DaylightTime
	{

		// <summary>
		// Constructor setting up a standard time period
		// </summary>
		public StandardTime(DateTime start, DateTime end,
			TimeSpan delta):base(start, end, delta)
		{

		}

	}

	#endregion
}
