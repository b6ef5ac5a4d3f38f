/*
 * Manages rows of BADELEGATE, each linking a user (idUser) to a delegate user (idDelegateUser) for
 * one WFCLASS process and a start-to-end date range, with a sub-delegation flag. Every public
 * method opens its own provider on the default configuration, binds named parameters and runs one
 * statement. The exception is InsertUserMultiplesDelegates, which runs one insert per process
 * inside a transaction. Listing queries join WFUSER twice, for the owner's and the delegate's full
 * names, and WFCLASS for the process display name. Each row is then mapped by
 * GetUserDelegatesInfo, and the table is paged in memory by GetUserDelegatesList. The Validate
 * methods answer true when an overlapping delegation already exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.UserDelegate;
using PrireNor.Organization.UserDelegate;

namespace PrireNor.Organization.DA
{
    public class UserDelegatesDA : UserDelegatesService
    {
        public UserDelegatesDA()
        {

        }

        /// <summary>
        /// GetListUserDelegates
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="paginationInfo"></param>
        /// <param name="orderType"></param>
        /// <param name="orderField"></param>
        /// <returns></returns>
        public List<UserDelegateInfo> GetListUserDelegates(int idUser, PaginationInfo paginationInfo, String orderType, String orderField)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The joins are inner joins, so a delegation whose owner, delegate or process has
                // no WFUSER or WFCLASS row is left out of the list.
                var sql = new StringBuilder(@"SELECT BADELEGATE.idBaDelegate, BADELEGATE.idUser, BADELEGATE.idDelegateUser, BADELEGATE.idWfClass, BADELEGATE.enableSubDelegate, BADELEGATE.startDate,   BADELEGATE.endDate, WFU.FullName UserFullName, WFD.FullName UserDelegateFullName, WFCLASS.wfClsDisplayName  FROM BADELEGATE BADELEGATE JOIN WFUSER WFU ON WFU.idUser = BADELEGATE.idUser  JOIN WFUSER WFD ON WFD.idUser = BADELEGATE.idDelegateUser JOIN WFCLASS WFCLASS ON WFCLASS.idWfClass = BADELEGATE.idWfClass  WHERE BADELEGATE.idUser = @iUser ");

                // Only the exact, case-sensitive "ASC" sorts ascending; any other value, "asc"
                // included, sorts descending, and a null orderType throws before the query runs.
                // The sort column is always idBaDelegate.
                if (orderType.Equals("ASC"))
                    sql.Append(" ORDER BY BADELEGATE.idBaDelegate ASC");
                else
                    sql.Append(" ORDER BY BADELEGATE.idBaDelegate DESC");

                idp.AddParameter("@iUser", EDataType.Int, 4, idUser);

                var ds = idp.RunQuery(sql.ToString(), "BADELEGATE");

                // The user's whole result set is loaded, then GetUserDelegatesList copies out the
                // requested page and writes the row count into paginationInfo.TotalPages.
                return GetUserDelegatesList(ds.Tables[0], paginationInfo);
            }
        }

        /// <summary>
        /// InsertUserMultiplesDelegates
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idDelegate"></param>
        /// <param name="idsProcess"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="enableSub"></param>
        /// <returns></returns>
        public bool InsertUserMultiplesDelegates(int idUser, int idDelegate, string[] idsProcess, DateTime startDate, DateTime endDate, int enableSub)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // All inserts run in one transaction on this provider. Commit is reached only when
                // every item parses and every insert completes without throwing.
                idp.BeginTransaction();
                foreach (var item in idsProcess)
                {
                    var sql = new StringBuilder(@"INSERT INTO BADELEGATE (idUser, idDelegateUser, idWfClass, enableSubDelegate, startDate, endDate ) VALUES   (@idUser, @idDelegate, @idProcess, @enableSubDelegate, @startDate, @endDate)");

                    idp.AddParameter("@idUser", EDataType.Int, 4, idUser);
                    idp.AddParameter("@idDelegate", EDataType.Int, 4, idDelegate);
                    // Each entry must be integer text. int.Parse throws FormatException on "12a"
                    // and OverflowException beyond the Int32 range, which leaves the loop before
                    // Commit.
                    idp.AddParameter("@idProcess", EDataType.Int, 4, int.Parse(item));
                    idp.AddParameter("@enableSubDelegate", EDataType.Int, 4, enableSub);
                    idp.AddParameter("@startDate", EDataType.DateTime, 4, startDate);
                    idp.AddParameter("@endDate", EDataType.DateTime, 4, endDate);

                    idp.RunQuery(sql.ToString());
                }
                idp.Commit();
            }

            // True only means that no exception escaped; the number of inserted rows is not
            // checked.
            return true;
        }

        /// <summary>
        /// InsertUserDelegates
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idDelegate"></param>
        /// <param name="idProcess"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="enableSub"></param>
        /// <returns></returns>
        public bool InsertUserDelegates(int idUser, int idDelegate, int idProcess, DateTime startDate, DateTime endDate, int enableSub)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                var sql = new StringBuilder(@"INSERT INTO BADELEGATE (idUser, idDelegateUser, idWfClass, enableSubDelegate, startDate, endDate ) VALUES   (@idUser, @idDelegate, @idProcess, @enableSubDelegate, @startDate, @endDate)");

                idp.AddParameter("@idUser", EDataType.Int, 4, idUser);
                idp.AddParameter("@idDelegate", EDataType.Int, 4, idDelegate);
                idp.AddParameter("@idProcess", EDataType.Int, 4, idProcess);
                idp.AddParameter("@enableSubDelegate", EDataType.Int, 4, enableSub);
                idp.AddParameter("@startDate", EDataType.DateTime, 4, startDate);
                idp.AddParameter("@endDate", EDataType.DateTime, 4, endDate);

                // This single insert runs without a transaction. The scalar result is discarded,
                // and the method returns true whenever no exception occurs.
                idp.RunQueryScalar(sql.ToString());
            }

            return true;
        }

        /// <summary>
        /// DeleteUserDelegates
        /// </summary>
        /// <param name="idDelegation"></param>
        /// <returns></returns>
        public bool DeleteUserDelegates(int idDelegation)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                var sql = new StringBuilder(@"DELETE BADELEGATE  WHERE idBaDelegate = @idDelegation");

                idp.AddParameter("@idDelegation", EDataType.Int, 4, idDelegation);

                // An id with no row deletes nothing, and the method still returns true.
                idp.RunQueryScalar(sql.ToString());
            }

            return true;
        }

        /// <summary>
        /// UpdateUserDelegates
        /// </summary>
        /// <param name="idDelegation"></param>
        /// <param name="endDate"></param>
        /// <param name="enableSub"></param>
        /// <returns></returns>
        public bool UpdateUserDelegates(int idDelegation, DateTime endDate, int enableSub)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Only the end date and the sub-delegation flag change; the start date, users and
                // process stay as inserted. ValidateUpdateRange is the method that tests a new end
                // date against sibling rows.
                var sql = new StringBuilder(@"UPDATE BADELEGATE SET  enableSubDelegate = @enableSubDelegate, endDate = @endDate WHERE idBaDelegate = @idDelegation ");

                idp.AddParameter("@idDelegation", EDataType.Int, 4, idDelegation);
                idp.AddParameter("@endDate", EDataType.DateTime, 4, endDate);
                idp.AddParameter("@enableSubDelegate", EDataType.Int, 4, enableSub);

                idp.RunQueryScalar(sql.ToString());
            }

            return true;
        }

        /// <summary>
        /// GetDelegation
        /// </summary>
        /// <param name="idDelegation"></param>
        /// <returns></returns>
        public UserDelegateInfo GetDelegation(int idDelegation)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                var sql = new StringBuilder(@"SELECT BADELEGATE.idBaDelegate, BADELEGATE.idUser, BADELEGATE.idDelegateUser, BADELEGATE.idWfClass, BADELEGATE.enableSubDelegate, BADELEGATE.startDate,   BADELEGATE.endDate, WFU.FullName UserFullName, WFD.FullName UserDelegateFullName, WFCLASS.wfClsDisplayName  FROM BADELEGATE BADELEGATE JOIN WFUSER WFU ON WFU.idUser = BADELEGATE.idUser  JOIN WFUSER WFD ON WFD.idUser = BADELEGATE.idDelegateUser JOIN WFCLASS WFCLASS ON WFCLASS.idWfClass = BADELEGATE.idWfClass  WHERE BADELEGATE.idBaDelegate = @idDelegation ");

                idp.AddParameter("@idDelegation", EDataType.Int, 4, idDelegation);

                var dt = idp.RunQuery(sql.ToString(), "BADELEGATE").Tables[0];

                // When no row has the id, a newly constructed UserDelegateInfo is returned rather
                // than null; otherwise only the first row is mapped.
                return (dt.Rows.Count == 0) ? new UserDelegateInfo() : GetUserDelegatesInfo(dt.Rows[0]);
            }
        }

        /// <summary>
        /// ValidateInsertRangeMultipleProcess
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idProcess"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<UserDelegateInfo> ValidateInsertRangeMultipleProcess(int idUser, string[] idProcess, DateTime startDate, DateTime endDate)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Parsing each id first means only integer text reaches the IN list. For example,
                // {"3","07"} becomes "3,7", and a non-numeric entry throws FormatException before
                // any query runs.
                string process = string.Join(",", idProcess.Select(int.Parse).ToList());

                // One page of Int32.MaxValue rows makes GetUserDelegatesList return every clashing
                // row. With CurrentPage 1 the offset PageSize*(CurrentPage-1) is 0, so the product
                // cannot overflow and the index never reaches the page limit.
                PaginationInfo info = new PaginationInfo
                {
                    CurrentPage = 1,
                    PageSize = Int32.MaxValue,
                    TotalPages = 1
                };
                var sql = new StringBuilder(@"SELECT BADELEGATE.idBaDelegate, BADELEGATE.idUser, BADELEGATE.idDelegateUser, BADELEGATE.idWfClass, BADELEGATE.enableSubDelegate, BADELEGATE.startDate,   BADELEGATE.endDate, WFU.FullName UserFullName, WFD.FullName UserDelegateFullName, WFCLASS.wfClsDisplayName  FROM BADELEGATE BADELEGATE JOIN WFUSER WFU ON WFU.idUser = BADELEGATE.idUser  JOIN WFUSER WFD ON WFD.idUser = BADELEGATE.idDelegateUser JOIN WFCLASS WFCLASS ON WFCLASS.idWfClass = BADELEGATE.idWfClass  WHERE BADELEGATE.idUser = @iUser ");
                sql.AppendFormat(" AND BADELEGATE.idWfClass IN ({0}) ", process);
                // These are inclusive BETWEEN tests. A row clashes when the new start or new end
                // lies inside it, or when its start lies inside the new range; together the tests
                // catch any overlap of two closed ranges. Against an existing range of day 10 to
                // day 20, a new 5 to 25 clashes by the third test, 21 to 30 does not clash, and 20
                // to 30 clashes because the endpoints touch.
                sql.Append(" AND (@startDate between BADELEGATE.startDate and BADELEGATE.endDate OR @endDate between BADELEGATE.startDate and BADELEGATE.endDate OR BADELEGATE.startDate between @startDate and @endDate)");

                idp.AddParameter("@iUser", EDataType.Int, 4, idUser);
                idp.AddParameter("@startDate", EDataType.DateTime, 4, startDate);
                idp.AddParameter("@endDate", EDataType.DateTime, 4, endDate);

                var ds = idp.RunQuery(sql.ToString(), "BADELEGATE");

                return GetUserDelegatesList(ds.Tables[0], info);
            }
        }

        /// <summary>
        /// ValidateInsertRange
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idProcess"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public Boolean ValidateInsertRange(int idUser, int idProcess, DateTime startDate, DateTime endDate)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Applies the same overlap tests to one process. Selecting only idBaDelegate makes
                // RunQueryScalar an existence check, so true means at least one clashing
                // delegation exists.
                var sql = new StringBuilder(@"SELECT idBaDelegate FROM BADELEGATE WHERE idUser = @iUser and idWfClass = @idWfClass AND (@startDate between startDate and endDate OR @endDate between startDate and endDate OR startDate between @startDate and @endDate)");

                idp.AddParameter("@iUser", EDataType.Int, 4, idUser);
                idp.AddParameter("@idWfClass", EDataType.Int, 4, idProcess);
                idp.AddParameter("@startDate", EDataType.DateTime, 4, startDate);
                idp.AddParameter("@endDate", EDataType.DateTime, 4, endDate);

                return (idp.RunQueryScalar(sql.ToString()) != null);
            }
        }

        /// <summary>
        /// ValidateUpdateRange
        /// </summary>
        /// <param name="idDelegation"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public Boolean ValidateUpdateRange(int idDelegation, DateTime endDate)
        {
            using (IDataProvider idp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Pairs every delegation with its siblings of the same user and process and looks
                // for a row whose range conflicts with the new end date. A is the delegation being
                // edited and B is never that delegation.
                var sql = new StringBuilder(@"SELECT B.* FROM BADELEGATE B JOIN BADELEGATE A ON B.idUser = A.idUser AND B.idWfClass = A.idWfClass AND B.idBaDelegate <> A.idBaDelegate  WHERE A.idBaDelegate = @idBaDelegate AND B.idBaDelegate <> @idBaDelegate AND(@endDate between B.startDate and B.endDate OR B.endDate between A.startDate and @endDate)");

                // A's start stays fixed and only its end moves, so a sibling B clashes when the
                // new end falls inside B, or when B ends between A's start and the new end. For
                // example, A runs from day 1 to 10 and is extended to 25, and B runs from 15 to
                // 20. The new end 25 is outside 15–20, but B's end 20 lies within 1–25, so true is
                // returned.
                idp.AddParameter("@idBaDelegate", EDataType.Int, 4, idDelegation);
                idp.AddParameter("@endDate", EDataType.DateTime, 4, endDate);

                return (idp.RunQueryScalar(sql.ToString()) != null);
            }
        }

        //***********************************
        //PRIVATE METHODS
        //***********************************

        /// <summary>
        /// GetUserDelegatesList
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="pagInfo"></param>
        /// <returns></returns>
        private List<UserDelegateInfo> GetUserDelegatesList(DataTable dt, PaginationInfo pagInfo)
        {
            // i counts rows within the page, and the row read is i plus the page offset
            // PageSize*(CurrentPage-1).
            var i = 0;
            var result = new List<UserDelegateInfo>();
            // With PageSize 10, CurrentPage 3 and 25 rows, the offset is 20, so i runs from 0 to 4
            // and rows 20 to 24 are returned; at i = 5 the test 25 < 25 fails. CurrentPage 4 gives
            // offset 30 and an empty list.
            while (hasRecords(i, pagInfo.PageSize, pagInfo.CurrentPage, dt.Rows.Count))
            {
                var usr = GetUserDelegatesInfo(dt.Rows[i + pagInfo.PageSize  * (pagInfo.CurrentPage - 1)]);
                result.Add(usr);
                i++;
            }
            // TotalPages receives the table's full row count, 25 in the example above.
            pagInfo.TotalPages = dt.Rows.Count;
            return result;
        }

        /// <summary>
        /// HasRecords
        /// </summary>
        /// <param name="index"></param>
        /// <param name="pageSize"></param>
        /// <param name="actualPage"></param>
        /// <param name="totalRecords"></param>
        /// <returns></returns>
        private bool hasRecords(int index, int pageSize, int actualPage, int totalRecords)
        {
            // The absolute row index, index plus pageSize*(actualPage-1), must lie inside the
            // table. Index must also not exceed pageSize - 1, which caps a page at pageSize rows.
            return ((index + (pageSize * (actualPage - 1))) < totalRecords) && (!(index > (pageSize - 1)));
        }

        /// <summary>
        /// GetUserDelegatesInfo
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static UserDelegateInfo GetUserDelegatesInfo(DataRow dr)
        {
            // NULL columns become 0 or the empty string, and NULL dates become DateTime.Now, so a
            // missing date takes the time of mapping. Every aliased column must exist in the row's
            // table, since the DataRow indexer throws ArgumentException for an unknown name.
            var info = new UserDelegateInfo
            {
                IdBaDelegate = dr["idBaDelegate"] is DBNull ? 0 : Convert.ToInt32(dr["idBaDelegate"]),
                IdUser = dr["idUser"] is DBNull ? 0 : Convert.ToInt32(dr["idUser"]),
                IdDelegate = dr["idDelegateUser"] is DBNull ? 0 : Convert.ToInt32(dr["idDelegateUser"]),
                IdProcess = dr["idWfClass"] is DBNull ? 0 : Convert.ToInt32(dr["idWfClass"]),
                EnableSubDelegate = dr["enableSubDelegate"] is DBNull ? 0 : Convert.ToInt32(dr["enableSubDelegate"]),
                StartDate = dr["startDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(dr["startDate"]),
                EndDate = dr["endDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(dr["endDate"]),
                ProcessName = dr["wfClsDisplayName"] is DBNull ? "" : Convert.ToString(dr["wfClsDisplayName"]),
                UserFullName = dr["UserFullName"] is DBNull ? "" : Convert.ToString(dr["UserFullName"]),
                UserDelegateFullName = dr["UserDelegateFullName"] is DBNull ? "" : Convert.ToString(dr["UserDelegateFullName"])
            };
            return info;
        }
    }
}
