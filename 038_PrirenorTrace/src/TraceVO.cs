using System;

namespace Prirenor.Trace
{
    /// <summary>
    /// This class encapsule the instance representing a row of the BaTrace.
    /// </summary>
    public sealed class TraceVO
    {
        private int m_iId;
        private TraceConfiguration m_oTraceSettings;

        /// <summary>
        /// Identifier of the instance
        /// </summary>
        public int Id
        {
            get { return m_iId; }
        }

        /// <summary>
        /// Settigns of the configuration
        /// </summary>
        public TraceConfiguration Settings
        {
            get { return m_oTraceSettings; }
        }

        /// <summary>
        /// Basic constructor for the BatTrace instance representation.
        /// </summary>
        /// <param name="iId">Identifier of the instance</param>
        /// <param name="oTraceSettings">configuration for the instance</param>
        public TraceVO(int iId, TraceConfiguration oTraceSettings)
        {
            m_iId = iId;
            m_oTraceSettings = oTraceSettings;
        }

        /// <summary>
        /// Determines whether the specified TraceVO is equal to the current TraceVO.
        /// </summary>
        /// <param name="oTraceVO">The TraceVO to compare with the current TraceVO.</param>
        /// <returns>
        /// true if the specified TraceVO is equal to the current TraceVO; otherwise, false.
        /// </returns>
        public bool Equals(TraceVO oTraceVO)
        {
            // Requires equal ids as well, and compares entries by position, so reordered but
            // otherwise identical lists differ.
            bool isEquals = ((Id == oTraceVO.Id) && (this.Settings.TraceSettings.Count == oTraceVO.Settings.TraceSettings.Count));
            if (isEquals)
            {
                for (int i = 0; i < this.Settings.TraceSettings.Count; i++)
                {
                    if ((this.Settings.TraceSettings[i].TraceName != oTraceVO.Settings.TraceSettings[i].TraceName) ||
                        (this.Settings.TraceSettings[i].Level != oTraceVO.Settings.TraceSettings[i].Level))
                    {
                        isEquals = false;
                        break;
                    }
                }
            }
            return isEquals;
        }
    }
}
