using System;
using System.Text;
using System.Data;
using Prirenor.DA.Exceptions;
using Prirenor.DA;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using Prirenor.MD.Services;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities.Values;

namespace PrireNor.Organization.DA
{
    /// <summary>
    /// Data access for the calendar preferences of a user, resolved through the user's location.
    /// </summary>
    public class CUserPreferenceDA : IDisposable
    {
        private bool disposed = false;

        public CUserPreferenceDA()
        {
        }

        /// <summary>
        /// This method returns the HolidaySchemaID (int) to use in calculate expediting
        /// dates.
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <returns>int: Holiday schema associated with an User. Value = 0 if not exists.
        public int getHolidaySchemaId(int userId)
        {
            int holidaySchemaId = 0;
            string sql = "SELECT WFUSER.idLocation FROM WFUSER WHERE WFUSER.idUser = @idUser";
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, userId);
                // RunQueryScalar returns null or a DB null when the user does not exist or has no
                // location; in both cases the result stays 0.
                object queryResult  = dataProvider.RunQueryScalar(sql);
                if ( !UtilCommons.IsNull( queryResult))
                {
                    // The location id read from WFUSER is translated to its guid because the
                    // metadata manager looks locations up by guid, not by id.
                    Guid guidLocation = Prirenor.MD.Services.Util.GetObjectID(Vision.DA.CConfiguration.DefaultConfiguration, "LOCATION", "idLocation", "guidLocation", Convert.ToInt32(queryResult));
                    Guid guidHoliday = this.GetHolidayByLocation(guidLocation);
                    // An empty guid means no location up the chain has a holiday schema, so the
                    // method returns 0.
                    if (!guidHoliday.Equals(Guid.Empty))
                    {
                        holidaySchemaId = Prirenor.MD.Services.Util.GetObjectCompatibilityID(Vision.DA.CConfiguration.DefaultConfiguration, "HOLIDAYSCHEMA", "idHolidaySchema", "guidHolidaySchema", guidHoliday);
                    }                    
                }
            
                return holidaySchemaId;
            }
            catch(ProviderException)
            {
                throw;                
            }
        }

        /// <summary>
        /// This method returns the WorkingTimeSchemaID (int) to use in calculate expediting
        /// dates.
        /// </summary>
        /// <param name="iUserId">User ID</param>
        /// <returns>int: WokingTimeSchema associated with an User. Value = 0 if not exists.
        public int getWorkingTimeSchemaId(int iUserId)
        {
            int iWorkingTimeSchemaId = 0;
            int iLocationId = 0;
            try
            {
                // Returns 0 when the user has no location, which skips the hierarchy walk
                // entirely.
                iLocationId = this.LocationIdByUser(iUserId);
                if (iLocationId != 0)
                {
                    // The result is the schema id found on the nearest location that has one, not
                    // a location id, despite the callee's name.
                    iWorkingTimeSchemaId = this.getLocationWithWorkingTimeSchema(iLocationId);
                }
            }
            catch (ProviderException)
            {
                throw;
            }

            return iWorkingTimeSchemaId;
        }

        /// <summary>
        /// Returns a dataTable object that contains all working time schema stablished by user.
        /// </summary>
        /// <param name="iWorkingTimeSchema">Current user working time schema</param>
        /// <returns>dataTable that contains all working time schema stablished by user.</returns>
        public DataTable getWorkingTimeSchema(int iWorkingTimeSchema)
        {
            try
            {
                using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
                {
                    StringBuilder sql = new StringBuilder("SELECT * ");
                    sql.Append(" FROM WORKINGTIMESCHEMA ");
                    sql.Append(" WHERE idWorkingTimeSchema = @idWorkingTimeSchema");
                    dataProvider.AddParameter("@idWorkingTimeSchema", EDataType.Int, 0, iWorkingTimeSchema);
                    // Returns an empty table, not null, when no schema has the given id.
                    return dataProvider.RunQuery(sql.ToString(), "WORKINGTIMESCHEMA").Tables["WORKINGTIMESCHEMA"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Return WorkCalendar guid that is associated with a locations. 
        /// If the location doesn't have a calendar assigned, then the method searchs for the
        /// first calendar assigned in the parent location of the current location, following
        /// the location parent/child hierarchy.
        /// </summary>
        /// <param name="iduser">User id</param>
        /// <returns>Guid</returns>
        public Guid WorkCalendarByUser(int iduser)
        {
            Guid guidCalendar = Guid.Empty;
            // A user with no location gets Guid.Empty.
            int idLocation = this.LocationIdByUser(iduser);
            if (idLocation != 0)
            {
                guidCalendar = this.WorkCalendarByLocation(idLocation);
            }

            return guidCalendar;
        }

        /// <summary>
        /// Returns the holidaySchema Guid. The method search the holidaySchema assigned to
        /// location during the physical/parent location hierarchy.
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <returns>Holidays schema Guid</returns>
        public Guid HolidaysByUser(int userId)
        {
            Guid hSchemaId = Guid.Empty;
            int idLocation = this.LocationIdByUser(userId);
            if (idLocation != 0)
            {
                // HolidaysByLocation throws a ProviderException when no location in the chain has
                // a holiday schema, so this method throws rather than return Guid.Empty in that
                // case.
                hSchemaId = this.HolidaysByLocation(idLocation);
            }

            return hSchemaId;
        }

        #region private

        /// <summary>
        /// Returns 0 when the user row is missing or its idLocation is null; callers treat 0 as "no
        /// location".
        /// </summary>
        private int LocationIdByUser(int idUser)
        {
            int idLocation = 0;  
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                object scalar;
                StringBuilder sql = new StringBuilder("SELECT WFUSER.idLocation ");
                sql.Append(" FROM WFUSER ");
                sql.Append(" WHERE WFUSER.idUser = @idUser ");

                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                scalar = dataProvider.RunQueryScalar(sql.ToString());
                if (!UtilCommons.IsNull(scalar))
                {
                    // Location associated with user
                    idLocation = int.Parse(scalar.ToString());                    
                }                
            }
            catch (ProviderException)
            {
                throw;
            }

            return idLocation;
        }

        /// <summary>
        /// Return the holiday schema guid associated with a location, following the parent locations
        /// </summary>
        /// <param name="guidLocation">Location guid</param>
        /// <returns>Holiday schema guid</returns>
        private Guid GetHolidayByLocation(Guid guidLocation)
        {
            // The lookup goes through the metadata layer, unlike the other resolvers here, which
            // query the LOCATION table directly.
            EntityValue locationValue = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetById<EntityValue>(guidLocation, LoadType.FullLoad);
            Guid guidHolidaySchema = Guid.Empty;  
            if (locationValue != null)
            {                
                if (locationValue.HolidaySchema.HasValue)
                {                    
                    guidHolidaySchema = locationValue.HolidaySchema.Value;
                }
                else
                {                    
                    // Field id of the parent-location reference on the location entity; a location
                    // without this field ends the walk with Guid.Empty.
                    Guid guid_LOCATION_parentLocation = new Guid("f82b2506-af62-40c1-9885-026b61396345");
                    if (((System.Collections.Generic.Dictionary<Guid, object>)locationValue.Fields).ContainsKey(guid_LOCATION_parentLocation))
                    {
                        object oParentLocationGuid = ((System.Collections.Generic.Dictionary<Guid, object>)locationValue.Fields)[guid_LOCATION_parentLocation];
                        Guid guidParentLocation = new Guid(oParentLocationGuid.ToString());
                        // Recurses once per level of the hierarchy; a cycle in parent links would
                        // never end.
                        guidHolidaySchema = GetHolidayByLocation(guidParentLocation); 
                    }                    
                }                
            }
            
            return guidHolidaySchema;
        }

        /// <summary>
        /// Returns a int value that represents a locationId with working time schema
        /// defined.
        /// </summary>
        /// <param name="iLocationId">Current location Id</param>
        /// <returns>Location id with working time schema defined.</returns>
        private int getLocationWithWorkingTimeSchema(int iLocationId)
        {
            object sWorkingTimeSchema = null;
            object sLocationID = null;
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();                
                string sql = "SELECT idWorkingTimeSchema  FROM LOCATION  WHERE idLocation = @iLocationId ";
                dataProvider.AddParameter("@iLocationId", EDataType.Int, 0, iLocationId);
                // A null schema on this location means it inherits from its parent.
                sWorkingTimeSchema = dataProvider.RunQueryScalar(sql.ToString());
                if (UtilCommons.IsNull(sWorkingTimeSchema))
                {
                    sql = "SELECT idParentLocation FROM LOCATION WHERE idLocation = @iLocationId ";
                    // Each lookup adds the same parameter name to the same provider, so a reused
                    // provider would hold it twice.
                    dataProvider.AddParameter("@iLocationId", EDataType.Int, 0, iLocationId);
                    sLocationID = dataProvider.RunQueryScalar(sql.ToString());
                    if (UtilCommons.IsNull(sLocationID))
                    {                        
                        // The root location was reached without any schema, so 0 signals "none".
                        return 0;
                    }
                    else
                    {
                        // One query pair and one stack frame per ancestor; a cyclic parent chain
                        // would recurse until the stack overflows.
                        return getLocationWithWorkingTimeSchema(int.Parse(sLocationID.ToString()));
                    }
                }
                else
                {
                    
                    return int.Parse(sWorkingTimeSchema.ToString());
                }
            }
            catch (ProviderException)
            {
                throw;
            }
            
        }

        /// <summary>
        /// Return WorkCalendar guid that is associated with a locations. 
        /// If the location doesn't have a calendar assigned, then the method searchs for the
        /// first calendar assigned in the parent location of the current location, following
        /// the location parent/child hierarchy.
        /// </summary>
        /// <param name="location">Location Id</param>
        /// <returns>Guid</returns>
        private Guid WorkCalendarByLocation(int location)
        {            
            object idCalendar = null;
            object idLocationParent = null;
            Guid guidCalendar = Guid.Empty;
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();                
                StringBuilder sql = new StringBuilder("SELECT guidWorkCalendar  ");
                sql.Append(" FROM LOCATION ");
                sql.Append(" WHERE idLocation = @idLocation ");
                dataProvider.AddParameter("@idLocation", EDataType.Int, 0, location);
                idCalendar = dataProvider.RunQueryScalar(sql.ToString());
                // A null calendar defers to the parent; reaching the root leaves Guid.Empty.
                if (UtilCommons.IsNull(idCalendar))
                {                    
                    sql = new StringBuilder("SELECT idParentLocation ");
                    sql.Append(" FROM LOCATION ");
                    sql.Append(" WHERE idLocation = @idLocation ");
                    dataProvider.AddParameter("@idLocation", EDataType.Int, 0, location);
                    idLocationParent = dataProvider.RunQueryScalar(sql.ToString());
                    if (!UtilCommons.IsNull(idLocationParent))
                    {
                        guidCalendar = WorkCalendarByLocation(int.Parse(idLocationParent.ToString()));
                    }
                }
                else
                {
                    guidCalendar = new Guid(idCalendar.ToString());
                }                
            }
            catch (ProviderException)
            {
                throw;
            }

            return guidCalendar;
        }

        /// <summary>
        /// Returns the holidaySchema guid given a locationId. The method searchs on the all 
        /// location/parent hierarchy to find the first location with a holiday schema assigned.
        /// </summary>
        /// <param name="idLocation">Current location to search</param>
        /// <returns>Guid of holiday schema assigned.</returns>
        private Guid HolidaysByLocation(int idLocation)
        {
            Guid hSchemaId = Guid.Empty;
            object hSchema = null;
            object idLocationParent = null;
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                StringBuilder sql = new StringBuilder("SELECT guidHolidaySchema ");
                sql.Append(" FROM HOLIDAYSCHEMALOCATION ");
                sql.Append(" WHERE idLocation = @idLocation ");
                dataProvider.AddParameter("@idLocation", EDataType.Int, 0, idLocation);

                // Holiday schemas come from the HOLIDAYSCHEMALOCATION link table, not from a
                // column on LOCATION.
                hSchema = dataProvider.RunQueryScalar(sql.ToString());
                if (UtilCommons.IsNull(hSchema))
                {                    
                    sql = new StringBuilder("SELECT idParentLocation ");
                    sql.Append(" FROM LOCATION ");
                    sql.Append(" WHERE idLocation = @idLocation ");
                    dataProvider.AddParameter("@idLocation", EDataType.Int, 0, idLocation);
                    idLocationParent = dataProvider.RunQueryScalar(sql.ToString());
                    if (UtilCommons.IsNull(idLocationParent))
                    {
                        // Thrown as ProviderException so it passes through the rethrow below
                        // unchanged.
                        throw new ProviderException(CResources.GetResourceString("CUserPrefDA_NotParentLocation", "Parent location with holiday schema not found for location ") + idLocation);
                    }
                    else
                    {
                        hSchemaId = this.HolidaysByLocation(int.Parse(idLocationParent.ToString()));
                    }
                }
                else
                {
                    hSchemaId = new Guid(hSchema.ToString());
                }                
            }
            catch (ProviderException)
            {
                throw;
            }

            return hSchemaId;
        }

        /// <summary>
        /// Returns the sTimeZone string, given a specific user via iTimeZoneId or iUserId if iTimeZoneId is equal
        /// to 0.
        /// </summary>
        /// <param name="iUserId">User ID</param>
        /// <param name="iTimeZoneId">Time zone associated with a user</param>
        /// <returns>TimeZone string</returns>
        public string getTimeZone(int iUserId, int iTimeZoneId)
        {
            string sTimezone = "";
            int iLocationId = 0;
            object oLocationId = null;
            string sql = null;
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                // An explicit time zone id wins over the user's location chain.
                if (iTimeZoneId != 0)
                {
                    sql = "SELECT tzName FROM BATIMEZONE WHERE idBATimeZone = @iTimeZoneId ";
                    dataProvider.AddParameter("@iTimeZoneId", EDataType.Int, 0, iTimeZoneId);
                    // Calling ToString on the scalar throws NullReferenceException if the id has
                    // no BATIMEZONE row.
                    sTimezone = dataProvider.RunQueryScalar(sql.ToString()).ToString();
                }
                else
                {
                    sql = "SELECT WFUSER.idLocation FROM WFUSER WHERE WFUSER.idUser = @iUserId ";
                    dataProvider.AddParameter("@iUserId", EDataType.Int, 0, iUserId);
                    oLocationId = dataProvider.RunQueryScalar(sql.ToString());
                    // A user without a location gets an empty string.
                    if (!UtilCommons.IsNull(oLocationId))
                    {
                        iLocationId = int.Parse(oLocationId.ToString());
                        sTimezone = this.getLocationWithTimeZone(iLocationId);
                    }                   
                }

                return sTimezone;
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a TimeZone string defined on the value in the Location recursively
        /// when a location timeZone is null.
        /// </summary>
        /// <param name="iLocationId">Current Location Id</param>
        /// <returns>Timezone  string</returns>
        private string getLocationWithTimeZone(int iLocationId)
        {
            object oTimeZoneByLocation = null;
            object oLocationId = null;
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();                
                StringBuilder sql = new StringBuilder("SELECT idTimeZone ");
                sql.Append(" FROM LOCATION ");
                sql.Append(" WHERE idLocation = @idLocation ");
                dataProvider.AddParameter("@idLocation", EDataType.Int, 0, iLocationId);
                oTimeZoneByLocation = dataProvider.RunQueryScalar(sql.ToString());
                if (UtilCommons.IsNull(oTimeZoneByLocation))
                {                    
                    sql = new StringBuilder("SELECT idParentLocation ");
                    sql.Append(" FROM LOCATION ");
                    sql.Append(" WHERE idLocation = @idLocation ");
                    dataProvider.AddParameter("@idLocation", EDataType.Int, 0, iLocationId);
                    oLocationId = dataProvider.RunQueryScalar(sql.ToString());
                    if (UtilCommons.IsNull(oLocationId))
                    {
                        // Empty string means no location up to the root defines a time zone.
                        return "";
                    }
                    else
                    {
                        return this.getLocationWithTimeZone(Convert.ToInt32(oLocationId.ToString()));
                    }
                }
                else
                {
                    sql = new StringBuilder("SELECT tzName ");
                    sql.Append(" FROM BATIMEZONE ");
                    sql.Append(" WHERE idBATimeZone = @idBATimeZone ");
                    dataProvider.AddParameter("@idBATimeZone", EDataType.Int, 0, Convert.ToInt32(oTimeZoneByLocation.ToString()));
                    // The location stores a BATIMEZONE id; its tzName is what is returned.
                    return dataProvider.RunQueryScalar(sql.ToString()).ToString();
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }
        #endregion

        #region IDisposable Members
         /// <summary>
         /// No unmanaged resources are held; this only marks the instance disposed.
         /// </summary>
         public void Dispose()
         {
             if (!this.disposed)
             {
                 disposed = true;
             }
         }
        #endregion
    }
}
