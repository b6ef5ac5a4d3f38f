/*
 * Models one user record read from or written to JSON through Newtonsoft attributes, where most
 * numeric and yes/no values travel as strings. Read-only typed views marked JsonIgnore parse those
 * strings on demand, so only the string forms appear in JSON. The int and float views keep their
 * first successful parse in private nullable fields, while the bool views re-check their string on
 * every read. A lazily built DataTable holds per-user property rows, and Equals and GetHashCode
 * identify a record by its Domain and UserName pair, so records can be matched in sets and
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Newtonsoft.Json;

namespace PrireNor.Organization.UserSync
{
	public class UserSyncRecord
	{
		/// <summary>
		/// Caches for the parsed views below; null means not parsed yet or the last parse failed,
		/// so a failing string is parsed again on every read.
		/// </summary>
		private int? _idDelegateUser;
		private int? _twoDigitYearMax;
		private int? _twoDigitYearMaxDelta;
		private int? _userStartPage;
		private float? _normalCost;
		private float? _overtimeCost;
		/// <summary>
		/// Backing table for UserProperties; stays null until the property is first read or set.
		/// </summary>
		private DataTable _userProperties;

		[JsonProperty("idUser")]
		public long IdUser { get; set; }

		[JsonProperty("guidUser")]
		public Guid GuidUser { get; set; }

		[JsonProperty("domain")]
		public string Domain { get; set; }

		[JsonProperty("userName")]
		public string UserName { get; set; }

		[JsonProperty("delegateUserName")]
		public string DelegateUserName { get; set; }

		[JsonProperty("language")]
		public string Language { get; set; }

		[JsonProperty("symbol")]
		public string Symbol { get; set; }

		[JsonProperty("decimalSeparator")]
		public string DecimalSeparator { get; set; }

		[JsonProperty("groupSeparator")]
		public string GroupSeparator { get; set; }

		[JsonProperty("decimalDigits")]
		public string DecimalDigits { get; set; }

		[JsonProperty("shortDateFormat")]
		public string ShortDateFormat { get; set; }

		[JsonProperty("timeFormat")]
		public string TimeFormat { get; set; }

		[JsonProperty("longDateFormat")]
		public string LongDateFormat { get; set; }

		[JsonProperty("uploadMaxFileSize")]
		public string UploadMaxFileSize { get; set; }

		[JsonProperty("area")]
		public string Area { get; set; }

		[JsonProperty("positionName")]
		public string PositionName { get; set; }

		[JsonProperty("positionDisplayName")]
		public string PositionDisplayName { get; set; }

		[JsonProperty("organizations")]
		public string Organizations { get; set; }

		[JsonProperty("userPicture")]
		public string UserPicture { get; set; }

		[JsonProperty("fullName")]
		public string FullName { get; set; }

		[JsonProperty("contactMessenger")]
		public string ContactMessenger { get; set; }

		[JsonProperty("contactEmail")]
		public string ContactEmail { get; set; }

		[JsonProperty("contactCell")]
		public string ContactCell { get; set; }

		/// <summary>
		/// Raw JSON text of the delegate user id; IdDelegateUser gives the parsed form.
		/// </summary>
		[JsonProperty("idDelegateUser")]
		public string IdDelegateUserAsString { get; set; }

		/// <summary>
		/// A missing roles key leaves this null rather than an empty list.
		/// </summary>
		[JsonProperty("roles")]
		public List<int> Roles {get;set;}

		/// <summary>
		/// A missing manager key leaves this at 0.
		/// </summary>
		[JsonProperty("manager")]
		public int Manager { get; set; }

		/// <summary>
		/// Uses int.TryParse with the current culture: "42" gives 42 and caches it, while null or
		/// "4x" give null and cache nothing. Once a value is cached it wins, so later changes to
		/// IdDelegateUserAsString are not seen.
		/// </summary>
		[JsonIgnore]
		public int? IdDelegateUser => _idDelegateUser ?? (int.TryParse(IdDelegateUserAsString, out var intValue) ? _idDelegateUser = intValue : default(int?));

		[JsonProperty("twoDigitYearMax")]
		public string TwoDigitYearMaxAsString { get; set; }

		/// <summary>
		/// Same parse-and-cache rule as IdDelegateUser, read from TwoDigitYearMaxAsString.
		/// </summary>
		[JsonIgnore]
		public int? TwoDigitYearMax => _twoDigitYearMax ?? (int.TryParse(TwoDigitYearMaxAsString, out var intValue) ? _twoDigitYearMax = intValue : default(int?));

		[JsonProperty("twoDigitYearMaxDelta")]
		public string TwoDigitYearMaxDeltaAsString { get; set; }

		/// <summary>
		/// Same parse-and-cache rule as IdDelegateUser, read from TwoDigitYearMaxDeltaAsString.
		/// </summary>
		[JsonIgnore]
		public int? TwoDigitYearMaxDelta => _twoDigitYearMaxDelta ?? (int.TryParse(TwoDigitYearMaxDeltaAsString, out var intValue) ? _twoDigitYearMaxDelta = intValue : default(int?));

		[JsonProperty("userStartPage")]
		public string UserStartPageAsString { get; set; }

		/// <summary>
		/// Same parse-and-cache rule as IdDelegateUser, read from UserStartPageAsString.
		/// </summary>
		[JsonIgnore]
		public int? UserStartPage => _userStartPage ?? (int.TryParse(UserStartPageAsString, out var intValue) ? _userStartPage = intValue : default(int?));

		[JsonProperty("normalCost")]
		public string NormalCostAsString { get; set; }

		/// <summary>
		/// Parsed with float.TryParse using the invariant culture: "12" gives 12, and "12.5" gives
		/// 12.5.
		/// </summary>
		[JsonIgnore]
		public float? NormalCost => _normalCost ?? (float.TryParse(NormalCostAsString, NumberStyles.Float, CultureInfo.InvariantCulture, out var floatValue) ? _normalCost = floatValue : default(float?));

		/// <summary>
		/// Bound to the JSON key exactly as spelled here, so a payload carrying "overtimeCost"
		/// instead leaves this and OvertimeCost null.
		/// </summary>
		[JsonProperty("overtiemCost")]
		public string OvertiemCostAsString { get; set; }

		/// <summary>
		/// Same parsing and caching as NormalCost. "7" gives 7, and "7.25" gives 7.25.
		/// </summary>
		[JsonIgnore]
		public float? OvertimeCost => _overtimeCost ?? (float.TryParse(OvertiemCostAsString, NumberStyles.Float, CultureInfo.InvariantCulture, out var floatValue) ? _overtimeCost = floatValue : default(float?));

		[JsonProperty("isMultiOrganization")]
		public string IsMultiOrganizationAsString { get; set; }

		/// <summary>
		/// True only for exactly "1" or for "true" in any casing, such as "TRUE"; null, "0", "yes"
		/// and " true" with a leading space all give false. Nothing is cached, so the result
		/// follows the string on each read.
		/// </summary>
		[JsonIgnore]
		public bool IsMultiOrganization => (IsMultiOrganizationAsString != null) && (IsMultiOrganizationAsString.Equals("1") || IsMultiOrganizationAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("enabled")]
		public string EnabledAsString { get; set; }

		/// <summary>
		/// Same "1" or case-insensitive "true" rule as IsMultiOrganization; anything else, null
		/// included, is false.
		/// </summary>
		[JsonIgnore]
		public bool Enabled => (EnabledAsString != null) && (EnabledAsString.Equals("1") || EnabledAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("enabledForAssignation")]
		public string EnabledForAssignationAsString { get; set; }

		[JsonIgnore]
		public bool EnabledForAssignation => (EnabledForAssignationAsString != null) && (EnabledForAssignationAsString.Equals("1") || EnabledForAssignationAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("allowSaveCredentials")]
		public string AllowSaveCredentialsAsString { get; set; }

		[JsonIgnore]
		public bool AllowSaveCredentials => (AllowSaveCredentialsAsString != null) && (AllowSaveCredentialsAsString.Equals("1") || AllowSaveCredentialsAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("offlineForms")]
		public string OfflineFormsAsString { get; set; }

		[JsonIgnore]
		public bool OfflineForms => (OfflineFormsAsString != null) && (OfflineFormsAsString.Equals("1") || OfflineFormsAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("notifByEmail")]
		public string NotifyByEmailAsString { get; set; }

		/// <summary>
		/// Backed by the JSON key notifByEmail; same "1" or "true" rule as the other flags.
		/// </summary>
		[JsonIgnore]
		public bool NotifyByEmail => (NotifyByEmailAsString != null) && (NotifyByEmailAsString.Equals("1") || NotifyByEmailAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("notifByMessenger")]
		public string NotifByMessengerAsString { get; set; }

		[JsonIgnore]
		public bool NotifByMessenger => (NotifByMessengerAsString != null) && (NotifByMessengerAsString.Equals("1") || NotifByMessengerAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("DelegateEnabled")]
		public string DelegateEnabledAsString { get; set; }

		/// <summary>
		/// Same "1" or case-insensitive "true" rule, read from the string bound to the key
		/// DelegateEnabled.
		/// </summary>
		[JsonIgnore]
		public bool DelegateEnabled => (DelegateEnabledAsString != null) && (DelegateEnabledAsString.Equals("1") || DelegateEnabledAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("enableExpireAccount")]
		public string EnableExpireAccountAsString { get; set; }

		[JsonIgnore]
		public bool EnableExpireAccount => (EnableExpireAccountAsString != null) && (EnableExpireAccountAsString.Equals("1") || EnableExpireAccountAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("removableFromUserGroup")]
		public string RemovableFromUserGroupAsString { get; set; }

		[JsonIgnore]
		public bool RemovableFromUserGroup => (RemovableFromUserGroupAsString != null) && (RemovableFromUserGroupAsString.Equals("1") || RemovableFromUserGroupAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		[JsonProperty("createdCasesSkipAssigRules")]
		public string CreatedCasesSkipAssigRulesAsString { get; set; }

		[JsonIgnore]
		public bool CreatedCasesSkipAssigRules => (CreatedCasesSkipAssigRulesAsString != null) && (CreatedCasesSkipAssigRulesAsString.Equals("1") || CreatedCasesSkipAssigRulesAsString.Equals("true", StringComparison.InvariantCultureIgnoreCase));

		/// <summary>
		/// Never read from or written to JSON; stays 0 unless code sets it.
		/// </summary>
		[JsonIgnore]
		public long BaCreatedTime { get; set; }

		/// <summary>
		/// Like BaCreatedTime, kept out of JSON and 0 until set.
		/// </summary>
		[JsonIgnore]
		public long BaLastUpdated { get; set; }

		[JsonIgnore]
		public DataTable UserProperties
		{
			get
			{
				// Built on first read with four string columns: domain, userName, propertyName and
				// value. Later reads return the same table, so rows added by callers persist.
				if (_userProperties == null)
				{
					_userProperties = new DataTable("USER_PROPERTIES");
					_userProperties.Columns.Add("domain");
					_userProperties.Columns.Add("userName");
					_userProperties.Columns.Add("propertyName");
					_userProperties.Columns.Add("value");
				}

				return _userProperties;
			}
			// Replaces the table as given; assigning null makes the next read build a fresh empty
			// one.
			set => _userProperties = value;
		}

		/// <summary>
		/// A null obj or one of another type gives false. Otherwise records are equal when Domain
		/// and UserName both match under ordinal, case-sensitive comparison, so "Dom" and "dom"
		/// differ; all other fields are ignored. A null Domain on this record throws
		/// NullReferenceException, and so does a null UserName once the domains match; nulls on the
		/// other record only make the result false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is UserSyncRecord other))
			{
				return false;
			}

			return Domain.Equals(other.Domain) && UserName.Equals(other.UserName);
		}

		public override int GetHashCode()
		{
			return (Domain + "\\" + UserName).GetHashCode();
		}
	}
}
