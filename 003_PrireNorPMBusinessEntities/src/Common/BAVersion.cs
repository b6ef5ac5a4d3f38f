/*
 * Holds the values kept for one version: an estimated duration, a lower and an upper limit, a
 * version number string and an active flag. Every property reads and writes its own backing field
 * directly, with no validation, conversion or derived value, so whatever a caller assigns is
 * exactly what is read back.
 */
using System;

namespace PrireNor.PM.BusinessEntities.Common
{
    [Serializable]
    public class BAVersion:
        CloneableObject<BAVersion>
    {
        #region Member Variables

        /// <summary>
        /// Nullable so an unset duration stays null rather than 0; a new instance starts with this
        /// and both limits null.
        /// </summary>
        private int? _baEstimatedDuration;
        /// <summary>
        /// A bool field defaults to false, so a new version is inactive until BAIsActive is set.
        /// </summary>
        private bool _baIsActive;
        private int? _baLowerLimit;
        private int? _baUpperLimit;
        /// <summary>
        /// Null until BANumberVersion is assigned.
        /// </summary>
        private string _baNumberVersion;
        #endregion Member Variables

        #region Constructors and Initializations
        /// <summary>
        /// Constructors
        /// </summary>
        public BAVersion() 
        {            
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the BAEstimatedDuration
        /// </summary>
        public int? BAEstimatedDuration
        {
            get
            {
                return _baEstimatedDuration;
            }

            set
            {
                this._baEstimatedDuration = value;
            }
        }

        /// <summary>
        /// Gets or sets the BALowerLimit
        /// </summary>
        public int? BALowerLimit
        {
            get
            {
                return _baLowerLimit;
            }

            set
            {
                // Stored as given, independently of BAUpperLimit.
                this._baLowerLimit = value;
            }
        }

        /// <summary>
        /// Gets or sets the BAUpperLimit
        /// </summary>
        public int? BAUpperLimit
        {
            get
            {
                return _baUpperLimit;
            }

            set
            {
                this._baUpperLimit = value;
            }
        }

        /// <summary>
        /// Gets or sets the BANumberVersion
        /// </summary>
        public string BANumberVersion
        {
            get
            {
                return this._baNumberVersion;
            }
            set
            {
                this._baNumberVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the BAIsActive
        /// </summary>
        public bool BAIsActive
        {
            get
            {
                return this._baIsActive;
            }
            set
            {
                this._baIsActive = value;
            }
        }

        #endregion
        #endregion
    }
}
