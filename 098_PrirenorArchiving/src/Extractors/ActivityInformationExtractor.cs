using Prirenor.Archiving.Data;
using Prirenor.Archiving.DateService;
using Prirenor.Archiving.UserDataSource;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prirenor.Archiving.Extractors
{
    /// <summary>
    /// This extractor is used to extract the information related to transitions that case had.  
    /// </summary>
    internal class ActivityInformationExtractor : IExtractor
    {
        //The name of the main property that we are going to use
        public string LogName
        {
            get
            {
                return "ActivityInformationList";
            }
        } 

        /// <summary>
        /// Builds the JSON for one case's transition log as a single object whose only property is
        /// LogName.
        /// </summary>
        public string Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id)
        {          
             using (DataSet data = GetData(source, id))
            {
                JObject jsonData = GetJSonData(data, userSource);
                return jsonData.ToString();
            }
        }

        /// <summary>
        /// Retrieves all the information needed to create the transition info.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="idCase"></param>
        /// <returns></returns>
        private DataSet GetData(IArchivingDataSourceFactory source, CaseInfo idCase)
        {            
            DataSet dataSet = null;
            try
            {
                dataSet = new DataSet();               
                LogData transitions = source.GetData(EDataSourceTable.ActivityLog, idCase);
                dataSet.Tables.Add(transitions.Data);
                // The data source decides the table name. It is kept on the instance so
                // GetJSonData reads the same table, and each call replaces it.
                _transitions = transitions.TableName;                
                return dataSet;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (dataSet != null)
                {                  
                    dataSet.Dispose();
                }
            }
        }

        /// <summary>
        /// Create position structure, where there are listed all the positions that the user have
        /// </summary>
        /// <param name="curUser"></param>
        /// <returns></returns>
        private JContainer CreatePositions(UserData curUser)
        {
            JArray positions = new JArray();
            // One entry per position, in the order the user's list holds them. No positions gives
            // an empty array.
            curUser.Positions.ForEach((posInfo) =>
            {
                var position = new JObject();
                position.Add(new JProperty("Id", posInfo.Id));
                position.Add(new JProperty("Guid", posInfo.Guid));
                position.Add(new JProperty("Name", posInfo.Name));
                positions.Add(position);
            });
            return positions;
        }

        /// <summary>
        /// Create area structure 
        /// </summary>
        /// <param name="curUser"></param>
        /// <returns></returns>
        private JContainer CreateArea(UserData curUser)
        {
            var area = new JObject();
            // Only the first area is archived. A user with no area gets an empty object {} rather
            // than null.
            var curUserArea = curUser.Areas.FirstOrDefault();
            if (curUserArea != null)
            {
                area.Add(new JProperty("Id", curUserArea.Id));
                area.Add(new JProperty("Guid", curUserArea.Guid));
                area.Add(new JProperty("Name", curUserArea.Name));
                area.Add(new JProperty("DisplayName", curUserArea.DisplayName));
            }
            return area;
        }

        /// <summary>
        /// Create location structure
        /// </summary>
        /// <param name="curUser"></param>
        /// <returns></returns>
        private JContainer CreateLocation(UserData curUser)
        {
            var location = new JObject();
            // Only the first location is archived. With none, the result is an empty object {}.
            var curUserLocation = curUser.Locations.FirstOrDefault();
            if (curUserLocation != null)
            {
                location.Add(new JProperty("Id", curUserLocation.Id));
                location.Add(new JProperty("Guid", curUserLocation.Guid));
                location.Add(new JProperty("Name", curUserLocation.Name));
                location.Add(new JProperty("DisplayName", curUserLocation.DisplayName));
            }
            return location;
        }

        /// <summary>
        /// Create the final JObject by adding all the structures that were created in previous methods. Also retrieves the Jobject
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private JObject GetJSonData(DataSet dataSet, IUserLocator userData)
        {
            JArray log = new JArray();
            foreach (DataRow item in dataSet.Tables[_transitions].Rows)
            {
                // TryParse leaves 0 when the value is DBNull (its ToString is empty) or not
                // numeric, so a missing id is archived as 0, not null.
                long idWorkItemFrom = 0;
                long idWorkItemTo = 0;
                long idTransitionLog = 0;
                int idTransition = 0;               
                int.TryParse(item["idTransition"].ToString(), out idTransition);
                long.TryParse(item["idWorkItemFrom"].ToString(), out idWorkItemFrom);
                long.TryParse(item["idWorkItemTo"].ToString(), out idWorkItemTo);
                long.TryParse(item["idTransitionLog"].ToString(), out idTransitionLog);
                // Guid.Parse throws on an empty or malformed value, so one row without
                // guidTransition stops the whole extraction.
                var guid_transition = Guid.Parse(item["guidTransition"].ToString());             
                var activity = new JObject(
                        new JProperty("IdTransition", idTransition),
                        new JProperty("guidTransition", guid_transition),
                        new JProperty("IdTransitionLog", idTransitionLog),
                        new JProperty("IdWorkitemFrom", idWorkItemFrom),
                        new JProperty("IdWorkitemTo", idWorkItemTo),
                        new JProperty("TaskFrom", CreateTaskFrom(item)),
                        new JProperty("TaskTo", CreateTaskTo(item)),
                        new JProperty("TransitionType", GetTransitionType(item["idTransitionType"])),
                        new JProperty("Date", ExtractionServiceHelper.ConvertDate(item["tlEntryDate"])),
                        new JProperty("UserFrom", CreateUserFrom(item, userData)),
                        new JProperty("UserTo", CreateUserTo(item,userData))
                    );
                log.Add(activity);
            }           
            var archivingEntry = new JObject(new JProperty(LogName, log));
            return archivingEntry;
        }

        /// <summary>
        /// Generates a json structure for the task from
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private JObject CreateTaskFrom(DataRow row)
        {
            // These are the "from" column names. CreateTaskTo passes the matching "to" columns.
            return CreateTask(row, "idTaskFrom", "guidTaskFrom", "TaskFromDisplayName", "TaskFromName", "idTaskFromType");                                    
        }

        /// <summary>
        /// Generates a json structure for the task to
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private JObject CreateTaskTo(DataRow row)
        {
            return CreateTask(row, "idTaskTo", "guidTaskTo", "TaskToDisplayName", "TaskToName", "idTaskToType");                                                
        }

        /// <summary>
        /// Create a json structure for the task if it is in the deffinition needed to create a task structure.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="idTask"></param>
        /// <param name="guidTask"></param>
        /// <param name="displayName"></param>
        /// <param name="taskName"></param>
        /// <param name="taskType"></param>
        /// <returns></returns>
        private JObject CreateTask(DataRow row,string idTask, string guidTask,string displayName, string taskName, string taskType)
        {
            // Id and Guid are parsed strictly and throw on DBNull. DisplayName falls back to the
            // task name when the display name is null or DBNull. TaskType is copied raw.
            return new JObject(
                         new JProperty("Id", int.Parse(row[idTask].ToString())),
                         new JProperty("Guid", Guid.Parse(row[guidTask].ToString())),
                         new JProperty("DisplayName",
                            ExtractionServiceHelper.SetNullValue(row[displayName],
                                                                   row[taskName])),
                         new JProperty("TaskType", row[taskType]));
        }

        /// <summary>
        /// Retrieves the string value of transition type
        /// </summary>
        /// <param name="transitionType"></param>
        /// <returns></returns>
        private string GetTransitionType(object transitionType)
        {
            try
            {
                // Enum.Parse accepts both names and digits. A number with no member, e.g. 42,
                // parses without error and ToString("G") gives "42". Only null, empty or
                // non-numeric text reaches "Unknown".
                ETransitionType transitionTypeEnum = (ETransitionType)Enum.Parse(typeof(ETransitionType), transitionType.ToString());
                return transitionTypeEnum.ToString("G");
            }
            catch
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Generates a json structure for the user from
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private JObject CreateUserFrom(DataRow row, IUserLocator userData)
        {
            // Convert.ToInt32 throws on DBNull, so every transition row needs idUser.
            int userId = Convert.ToInt32(row["idUser"]);   
            var curUser = userData.GetUserInfo(userId);
            var userInfo = ExtractionServiceHelper.CreateShortUser(curUser.Id.ToString(), curUser.UserName, curUser.FullName, curUser.Domain);
            AddUserDetailInfo(userInfo, curUser);
            return userInfo;                                    
        }

        /// <summary>
        /// Generates a json structure for the user to
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private JObject CreateUserTo(DataRow row, IUserLocator userData)
        {
            // The receiving user comes from the idUser_1 column. It must also be non-null.
            int userId = Convert.ToInt32(row["idUser_1"]);
            var curUser = userData.GetUserInfo(userId);
            var userInfo = ExtractionServiceHelper.CreateShortUser(curUser.Id.ToString(), curUser.UserName, curUser.FullName, curUser.Domain);
            AddUserDetailInfo(userInfo, curUser);
            return userInfo;
        }

        /// <summary>
        /// It adds all the needed information for the user that was provided, the information consists in:
        /// Area
        /// Location
        /// Positions of the user
        /// </summary>
        /// <param name="userInfo"></param>
        /// <param name="userData"></param>
        private void AddUserDetailInfo(JObject userInfo, UserData userData)
        {
            // The properties are always added in this order: Area, Location, then Positions.
            userInfo.Add(new JProperty("Area", CreateArea(userData)));
            userInfo.Add(new JProperty("Location", CreateLocation(userData)));
            userInfo.Add(new JProperty("Positions", CreatePositions(userData)));
        }

        public void Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id, IJsonBuilder builder)
        {
            builder.AddCaseInfo(Extract(source, userSource, id));
        }

        public void Delete(IArchivingDataSourceFactory source, IEnumerable<CaseInfo> cases)
        {
            source.DeleteData(EDataSourceTable.ActivityLog, cases);            
        }              

        private enum ETransitionType
        {
            /// <summary>
            /// Numbering starts at 1, and the rest follow in order: Exception = 2 up to SignalEvent
            /// = 10. The values must match the stored idTransitionType codes.
            /// </summary>
            Normal = 1,
            Exception,
            Compensation,            
            Cancellation,            
            SubprocessException,
            Relation,
            TimerEvent,
            Event,
            MessageEvent,
            SignalEvent
        }       
        /// <summary>
        /// This default applies only until GetData stores the table name returned by the source.
        /// </summary>
        private string _transitions = "Transitions";
    }
}
