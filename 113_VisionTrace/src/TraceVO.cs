/*
 * Pairs a stored trace configuration's id with its settings, both fixed at construction; Equals
 * compares two instances by value.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Vision.Trace
{
    public sealed class TraceVO
    {
        #region Variables
        private int m_iId;
        private TraceConfiguration m_oTraceSettings;
        #endregion

        #region properties
        public int Id
        {
            get { return m_iId; }
        }
        public TraceConfiguration Settings
        {
            get { return m_oTraceSettings; }
        }
        #endregion


        public TraceVO(int iId, TraceConfiguration oTraceSettings)
        {
            m_iId = iId;
            m_oTraceSettings = oTraceSettings;
        }

        /// <summary>
        /// Requires the same Id and the same count, then compares names and levels position by
        /// position, so {A:Info, B:Off} and {B:Off, A:Info} differ. A null argument throws.
        /// </summary>
        public bool Equals(TraceVO oTraceVO)
        {
            bool bEquals = this.Id == oTraceVO.Id && this.Settings.TraceSettings.Count == oTraceVO.Settings.TraceSettings.Count;
            if (bEquals) {
                for (int i = 0; i < this.Settings.TraceSettings.Count; i++) {
                    if (this.Settings.TraceSettings[i].TraceName != oTraceVO.Settings.TraceSettings[i].TraceName ||
                        this.Settings.TraceSettings[i].Level != oTraceVO.Settings.TraceSettings[i].Level) {
                        bEquals = false;
                        break;
                    }
                }
            }

            return bEquals;
        }
    }
}
