namespace PrireNor.Log
{
    using System;
    using System.Data;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using PrireNor.Log.DA;
    using PrireNor.Defs;

    /// <summary>
    /// Builds and reads the daily encrypted list of user ids that logged in, and combines those
    /// lists into period reports.
    /// </summary>
    public class CUserCounter
    {
        private CUserCounterDA m_DA;

        public CUserCounter()
        {
            this.m_DA = new CUserCounterDA();
        }

        /// <summary>
        /// Master function that tries to create a list of all the users that logged into the project.
        /// </summary>
        public void DailyExecution()
        {
            // Only one list is stored per calendar day; later calls on the same day do nothing.
            if (!this.m_DA.ExistsList(DateTime.Today))
            {
                //The key was not generated today
                this.CreateTodayList(this.GetUsersList());
            }
        }

        /// <summary>
        /// Gets the current usersList and return an string with the encryption format.
        /// </summary>
        /// <returns></returns>
        private string GetUsersList()
        {
            DataTable dtUsers = null;

            try
            {
                dtUsers = this.m_DA.GetUsersList();
                // The key is the date itself, so each day's list can only be decrypted with the
                // same date, which GetPeriodUsersList rebuilds from entryDate.
                return this.EncryptString(this.FormatKey(DateTime.Today), this.GetRangeEncodedList(dtUsers));
            }
            catch (Exception)
            {
                throw;
            }
        }

		/// <summary>
		/// Creates an encoded string with the ids of the users contained in the table.
		/// </summary>
		/// <param name="dtUsers">DataTable containing te users that made any login</param>
		/// <example>new CUserCounter().GetRangeEncodedList(dtUSers);</example>
		/// <returns>It is composed by strings with this format: '234,235.239,241.243,345.380,400.600</returns> 
        public string GetRangeEncodedList(DataTable dtUsers)
        {
            // Ids are taken in table row order; the range encoding below only merges runs if the
            // rows are sorted ascending.
            ArrayList alIds = new ArrayList();
            //Primero los recorro
            foreach (DataRow row in dtUsers.Rows)
                alIds.Add(Convert.ToInt32(row["idUser"]));

            return GetRangeEncodedList(alIds);
        }

		/// <summary>
		/// Receives an array list and creates an encoded string.
		/// </summary>
		/// <param name="alItems">ArrayList containing the users that ever logged into the project</param>
		/// <example>CUserCounter.GetRangeEncodedList(alItems);</example>
		/// <returns>It is composed by strings with this format: '234,235.239,241.243,345.380,400.600</returns> 
		public static string GetRangeEncodedList(ArrayList alItems)
		{
			// -1 marks that no run is open, so an id of -1 cannot be encoded as part of a run.
			int iLowerLimit = -1;
			int iUpperLimit = -1;

			StringBuilder sbStringList = new StringBuilder();

			//Recorro cada uno de los elementos del arreglo
			for (int i=0; i < alItems.Count; i++)
			{
				// The next item is -1 at the end of the list, so the last id always closes any
				// open run.
				int iItem = Convert.ToInt32(alItems[i]);

				//Verifico si el siguiente item existe
				int iNextItem = ((i+1) == alItems.Count) ? -1 : Convert.ToInt32(alItems[i+1]);

				//Verifico si el elemento actual + 1 es igual al item
				//Esto indica que son secuencia
				if ((iNextItem - iItem) == 1)
				{
					//Aun no esta inicializada
					if (iLowerLimit == -1)
						iLowerLimit = iItem;
				}
				else if (iLowerLimit != -1) //Son diferentes, verifico si lo anterior estaba en secuencia
				{			
					//Termina la secuencia
					iUpperLimit = iItem;
					// A run of just two ids is written as "a,b" rather than "a.b", so "a.b" always
					// spans at least three values.
					if (iUpperLimit - iLowerLimit == 1)
					{
						//Lo adiciono como dos elementos separados
						sbStringList.Append(iLowerLimit.ToString() + ",");
						sbStringList.Append(iUpperLimit.ToString() + ",");
					}
					else
					{
						// Example: 5,6,7,8 becomes "5.8"; 1,2 becomes "1,2"; 1,2,3,9 becomes
						// "1.3,9".
						sbStringList.AppendFormat("{0}.{1},",iLowerLimit ,iUpperLimit);
					}					
					iLowerLimit = -1;
					iUpperLimit = -1;
				}
				else
				{
					//Indica que lo anterior no estaba en secuencia
					//Solamente adicioino el elemento actual
					sbStringList.AppendFormat("{0},",iItem);						
				}
			}
			//Finaliza la corrida
			//La borro la ultima coma
			if (sbStringList.Length > 0)
				sbStringList.Remove(sbStringList.Length - 1,1);

			// An empty list gives an empty string.
			return sbStringList.ToString();
		}

		/// <summary>
		/// Write the seconds list into the database.
		/// </summary>
		/// <param name="sList"></param>
		private void CreateTodayList(string sList)
        {
            try
            {
                DateTime dtToday = DateTime.Today;
                this.m_DA.CreateTodayList(sList, dtToday);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves all the users that logged in for a period 
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <returns></returns>
        public ArrayList GetPeriodUsersList(DateTime dtStart, DateTime dtEnd)
        {
			// Each day's decoded ids are merged into this one list, so a user seen on several days
			// appears once.
			ArrayList alResult = new ArrayList();
            try
            {
                //Call to select the list of dates
				DataTable dtLists = this.m_DA.GetPeriodUsersList(dtStart, dtEnd);
			    
				//Recorro las fechas y genero el objeto ArrayList
                foreach(DataRow drList in dtLists.Rows)
				{
					DateTime dtEntryDate = Convert.ToDateTime(drList["entryDate"]);

					// The stored column is the UTF-8 bytes of the encrypted text, not the plain
					// list.
					string sDayList = Encoding.UTF8.GetString( (byte[])drList["UserActivity"]);
					// The key must be built from the same date used when the list was saved,
					// otherwise decryption fails.
					sDayList = DecryptString(this.FormatKey(dtEntryDate), sDayList);

					//Convierto el string en una lista completa
					alResult = GetFullList(sDayList, alResult);	
				}
				//Send the result
				alResult.Sort();
				// Sorted ascending, which GetRangeEncodedList needs to merge consecutive ids into
				// ranges.
				return alResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

		/// <summary>
        /// Retrieves the data of the users that logged in during a monthly period.
        /// </summary>
        /// <param name="sPeriodName">Period with the format 'year - month'</param>
        /// <returns></returns>
        public DataTable GetPeriodUsersList(string sPeriodName)
        {
			// Expects the "year - month" text made by GetPeriods, for example "2023 - 7"; a
			// missing '-' makes sPeriod[1] throw.
			string[] sPeriod = sPeriodName.Split(new char[]{'-'});
			
			int iYear  = Convert.ToInt32(sPeriod[0].Trim());
			int iMonth = Convert.ToInt32(sPeriod[1].Trim());

			DateTime dtStart = new DateTime(iYear, iMonth,1);
			// Ends one second before the next month, so the range covers the whole month, e.g. 1
			// July 00:00:00 to 31 July 23:59:59.
			DateTime dtEnd   = dtStart.AddMonths(1).AddSeconds(-1);

            try
            {
				//Obtengo la poblacion de usuarios que hicieron login dentro del periodo
	            ArrayList alComplete = new ArrayList();
				// Ids of users who logged in during the month, taken from the daily lists.
				ArrayList alFiltered = this.GetPeriodUsersList(dtStart, dtEnd);

				//Genero una copia de la lista filtrada para contar los que no aparecen en el tabla de usuarios
				//como resultado del cruce
				ArrayList alNotFiltered = new ArrayList(alFiltered);

				//Proceso el cruce
				DataTable dtAllUsers = this.m_DA.GetAllUsers();

				// Splits all known users into those not in the period, to be dropped, and those
				// found, which are struck from alNotFiltered.
				for(int i=0;i < dtAllUsers.Rows.Count; i++)	
				{
					DataRow row = dtAllUsers.Rows[i];
					int idUser = Convert.ToInt32(row["idUser"]);

					// alFiltered holds boxed ints, so Contains matches because idUser is converted
					// to int first.
					if (!alFiltered.Contains(idUser))
						alComplete.Add(row);
					else
						alNotFiltered.Remove(idUser);
				}
				
				//Borro los que no hacen parte del resultado
				//Lo hago aparte para tratar de evitar el sincronizacion con el array
				foreach(DataRow row in alComplete)
					dtAllUsers.Rows.Remove(row);

				// Rows are removed after the loop, because removing them while indexing Rows would
				// shift the indexes.
				dtAllUsers.AcceptChanges();

				//Adiciono los faltantes si hay inconsistencia
				if (alFiltered.Count > dtAllUsers.Rows.Count)
				{
					// Ids that logged in but no longer exist in the users table get placeholder
					// rows with "-" so the count still matches the logins.
					foreach(int idUser in alNotFiltered)
					{
						DataRow dr = dtAllUsers.NewRow();
						dr["idUser"]    = idUser;
						dr["fullName"]  = "-";
						dr["userName"]  = "-";
						dr["domain"]    = "-";

						dtAllUsers.Rows.Add(dr);
					}
					
					// Re-sorts by id because the placeholder rows were appended at the end.
					dtAllUsers = FilterDataTable(dtAllUsers, string.Empty, "idUser ASC");
				}


				return dtAllUsers;
            }
            catch (Exception)
            {
                throw;
            }
        }

		/// <summary>
		/// Gets the days for the selected period.
		/// </summary>
		/// <returns>Array list containing a list with the days within this period.</returns>
		public ArrayList GetPeriodDaysList(DateTime dtStart, DateTime dtEnd)
		{
			// Holds the distinct day numbers (1 to 31) that have a stored list, sorted ascending.
			ArrayList alResult = new ArrayList();
			try
			{
				//Getting all users in the period.
				DataTable dtLists = this.m_DA.GetPeriodUsersList(dtStart, dtEnd);
			    
				//Filling the arraylist with days.
				foreach(DataRow drList in dtLists.Rows)
				{
					DateTime dtEntryDate = Convert.ToDateTime(drList["entryDate"]);

					// Only the day of month is kept, so the range should not span more than one
					// month.
					if (!alResult.Contains(dtEntryDate.Day))
						alResult.Add(dtEntryDate.Day);
				}
				//Send the result
				alResult.Sort();
				return alResult;
			}
			catch (Exception)
			{
				throw;
			}
		}


		/// <summary>
		/// Gets a list and appends it to the alist.
		/// </summary>
		/// <param name="sList">String containing the encoded list.</param>
		/// <param name="alList">ArrayList containing the current list.</param>
		/// <returns>Returns an arraylist with the new values</returns>
		/// <example>GetFullList("122,234", new ArrayList()) returns (122, 234)</example>
		private ArrayList GetFullList(string sList,  ArrayList alList)
		{
			//Una lista vacia no agrega elementos
			if (sList.Length == 0)
				return alList;

			//Recorro cada uno de los elementos
			foreach (string sDay in sList.Split(','))
			{
				//Miro si contiene un punto, es de tipo a.b = ( 2.5 = 2,3,4,5 )
				if (sDay.IndexOf('.') > 0)
				{
					// A part such as "2.5" expands to 2,3,4,5; a part with more than one '.'
					// throws.
					string[] sIDs = sDay.Split('.');
					if (sIDs.Length == 2)
					{
						int iLimitInf  = Convert.ToInt32(sIDs[0]);
						int iLimitSup  = Convert.ToInt32(sIDs[1]);

						// Each id is added only if not already present, so repeated ids across
						// days are counted once.
						for (int j=iLimitInf; j <= iLimitSup; j++)
							if (!alList.Contains(j))
								alList.Add(j);
					}
					else
					{
						//Genero la excepcion
						throw new ApplicationException("Wrong sequence.");
					}					
				}
				else
				{					
					// An empty part makes Convert.ToInt32 throw.
					int iDay = Convert.ToInt32(sDay);
					if (!alList.Contains(iDay))
						alList.Add(iDay);
				}
			}
			return alList;
		}

		/// <summary>
		/// Formats the encryption key
		/// </summary>
		/// <param name="dtDate"></param>
		/// <returns></returns>
		private string FormatKey(DateTime dtDate)
		{
			// No zero padding, e.g. 5 March 2023 gives "2023-3-5"; changing the format would stop
			// older lists from decrypting.
			return String.Format("{0}-{1}-{2}", dtDate.Year, dtDate.Month, dtDate.Day);
		}
	
		/// <summary>
		/// Gets the distinct periods ('year - month') that have a users list.
		/// </summary>
		/// <returns></returns>
		public ArrayList GetPeriods()
		{
			DataTable dtDates = this.m_DA.GetAllPeriods();
			ArrayList alPeriods = new ArrayList();

			foreach(DataRow row in dtDates.Rows)
			{
				DateTime dtDate = Convert.ToDateTime(row[0]);
				// The format "year - month" with spaces is what GetPeriodUsersList(string) splits
				// on '-'.
				string  sPeriod = String.Format("{0} - {1}", dtDate.Year, dtDate.Month); 
				if (!alPeriods.Contains(sPeriod))
					alPeriods.Add(sPeriod);
			}
			return alPeriods;
		}

		/// <summary>
		/// Returns a copy of the table with the rows filtered and sorted.
		/// </summary>
		/// <param name="dtTable"></param>
		/// <param name="sFilter">Ej. code(NTT) = 'A'</param>
		/// <param name="sOrderBy">Ej. code ASC, name DESC</param>
		/// <returns></returns>
		public static DataTable FilterDataTable(DataTable dtTable, string sFilter, string sOrderBy)
		{
			DataTable dtResults = null;
			DataRow[] oReader = null;

			try
			{
				//Clonamos la definicion
				dtResults = dtTable.Clone();

				//Ordenamiento y filtrado de los datos
				oReader = dtTable.Select(sFilter, sOrderBy);

				// Rows are copied by value into the cloned schema, so the result is detached from
				// the source table.
				for (int iRow=0; iRow < oReader.Length; iRow++)
					dtResults.Rows.Add(oReader[iRow].ItemArray);

				return dtResults;
			}
			catch (Exception e)
			{
				throw new Exception("Error. [FilterDataTable]. Unable to filter the datatable.", e);				
			}
		}


		/// <summary>
		/// Decrypts a string.
		/// </summary>
		/// <param name="sCryptKey"></param>
		/// <param name="sValue"></param>
		/// <returns></returns>
		public string DecryptString(string sCryptKey, string sValue)
		{
            PrireNor.Commons.Cryptography cryptBz = new PrireNor.Commons.Cryptography();
            return cryptBz.DecryptData(sCryptKey, sValue);
        }

        /// <summary>
        /// Encrypts a string.
        /// </summary>
        /// <param name="sCryptKey"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public string EncryptString(string sCryptKey, string sValue)
        {
            try
            {
                PrireNor.Commons.Cryptography cryptBz = new PrireNor.Commons.Cryptography();
                return cryptBz.EncryptData(sCryptKey, sValue);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Unable to encrypt text. {0}",
                    e.Message), e);
            }
        }

	}
}
