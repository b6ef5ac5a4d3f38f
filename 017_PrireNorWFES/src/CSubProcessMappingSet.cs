using System;
using System.Data;
using System.Collections;

using PrireNor.Defs;
using PrireNor.WFES.DA;
using Prirenor.UtilCommon;

namespace PrireNor.WFES
{
    /// <summary>
    /// Summary description for CSubProcessMappingSet object.
    /// </summary>
    public class CSubProcessMappingSet : IDisposable
    {

        #region Instances

        private int iTaskId;
        /// <summary>
        /// Both lists stay null until first read, so a mapping set that is never read makes no
        /// database call.
        /// </summary>
        private ArrayList alOutputMappings;
        private ArrayList alInputMappings;
        /// <summary>
        /// The data-access object is created with the set and is released only by Dispose.
        /// </summary>
        private CSubProcessMappingSetDA subProcessMappingSetDA = new CSubProcessMappingSetDA();

        private bool disposed = false;

        #endregion  

        #region Properties

        /// <summary>
        /// Output Mappings
        /// <para>PROPERTY used as getter {@a ArrayList with contains {@kin PrireNor.WFES.CSubProcessMapping} PrireNor.WFES.CSubProcessMapping}}</para>
        /// </summary>
        public ArrayList OutputMappings
        {
            get
            {
                if (this.alOutputMappings == null)
                {
                    // Loads once per instance; an empty result is cached as an empty list and is
                    // not queried again.
                    this.alOutputMappings = getMappings(iTaskId, EMappingDirection.Output);
                }
                return this.alOutputMappings;
            }
        }

        /// <summary>
        /// Input Mappings
        /// <para>PROPERTY used as getter {@a ArrayList with contains {@kin PrireNor.WFES.CSubProcessMapping} PrireNor.WFES.CSubProcessMapping}}</para>
        /// </summary>
        public ArrayList InputMappings
        {
            get
            {
                if (this.alInputMappings == null)
                {
                    this.alInputMappings = getMappings(iTaskId, EMappingDirection.Input);
                }
                return this.alInputMappings;
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor of CSubProcessMappingSet class
        /// </summary>
        /// <param name="iTaskId"></param>
        public CSubProcessMappingSet(int iTaskId)
        {
            this.iTaskId = iTaskId;
        }

        #endregion

        /// <summary>
        /// Gets CSubProcessMapping from database
        /// </summary>
        /// <param name="iTaskId"></param>
        /// <param name="mappingDirection"></param>
        /// <returns></returns>
        private ArrayList getMappings(int iTaskId, EMappingDirection mappingDirection)
        {
            ArrayList alMapping = new ArrayList();

            // Task id and direction are passed through, so each direction costs its own query.
            DataTable dtMapping = subProcessMappingSetDA.getMappings(iTaskId, mappingDirection);

            foreach (DataRow row in dtMapping.Rows)
            {
                // Direction is read from the row rather than taken from the requested direction; a
                // null direction column becomes an enum value through NullToEnum.
                CSubProcessMapping subProcessMapping = new CSubProcessMapping(Convert.ToInt32(row["idSubProcMapping"]),
                    (EMappingDirection)UtilCommons.NullToEnum(typeof(EMappingDirection), row["direction"]),
                    row["source"].ToString(),
                    row["target"].ToString());
                alMapping.Add(subProcessMapping);
            }

            return alMapping;
        }

        /// <summary>
        /// Called to release resources.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                // Guarded so that a second Dispose does not dispose the data-access object again.
                if (this.subProcessMappingSetDA != null)
                {
                    this.subProcessMappingSetDA.Dispose();
                }
                disposed = true;
            }
        }
    }
}
