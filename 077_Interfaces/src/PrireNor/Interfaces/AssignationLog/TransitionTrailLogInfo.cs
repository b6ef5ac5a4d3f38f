/*
 * Flat record that puts a transition log entry beside the transition's definition, a target user,
 * a position with its area and location, and the from and to tasks. Every member is a public
 * settable auto-property, so the class carries values only. Its first region repeats
 * TransitionLogInfo's fields and adds IdTransitionLog. Int ids left unset read 0, while the Guid
 * and work item ids are nullable.
 */
using System;

namespace Prirenor.Interfaces.AssignationLog
{
    public class TransitionTrailLogInfo
    {
        #region Basic Data

        public int IdCase { get; set; }

        public long IdTransitionLog { get; set; }

        /// <summary>
        /// A long, while IdTransitionTr in the Transition region is an int, so copying this value
        /// there needs an explicit cast and cannot carry values above 2,147,483,647.
        /// </summary>
        public long IdTransition { get; set; }

        public int IdUser { get; set; }

        public DateTime TlEntryDate { get; set; }

        public long? IdWorkItemFrom { get; set; }

        public long? IdWorkItemTo { get; set; }

        /// <summary>
        /// Nullable here, but IdTransitionTypeTrans below is a plain int that reads 0 when never
        /// set.
        /// </summary>
        public int? IdTransitionType { get; set; }

        #endregion Basic Data

        #region Transition

        public int IdTransitionTr { get;  set; }

        public string TrName { get;  set; }

        public string TrDisplayname { get;  set; }

        public string TrDescription { get;  set; }

        public int IdTaskFrom { get;  set; }

        public int IdTaskTo { get;  set; }

        public int IdWorkFlow { get;  set; }

        public Guid? GuidTransition { get;  set; }

        public int DiagramXpos { get;  set; }

        public int DiagramYpos { get;  set; }

        public int DiagramWidth { get;  set; }

        public int DiagramHeight { get;  set; }

        public int TrDefaultOption { get;  set; }

        public int IdTransitionTypeTrans { get;  set; }

        public int DplyTransition { get;  set; }

        public int TrStartPort { get;  set; }

        public int TrendPort { get;  set; }

        public int IdErrorCode { get;  set; }

        #endregion Transition

        #region User To (UserGroup)

        public int IdUserTo { get;  set; }

        public string FullName { get;  set; }

        public string UserName { get;  set; }

        public string Domain { get;  set; }

        #endregion User To (UserGroup)

        #region Position (UserGroup)

        public int IdPosition { get;  set; }

        /// <summary>
        /// Independent of FullName in the User To region; setting one leaves the other unchanged.
        /// </summary>
        public string FullName_1 { get;  set; }

        public string AreaDisplayName { get;  set; }

        public Guid? GuidArea { get;  set; }

        public string LocDisplayName { get;  set; }

        public int IdParentLocation { get;  set; }

        public Guid? GuidLocation { get;  set; }

        public string PosDisplayName { get;  set; }

        public int IdParentPosition { get;  set; }

        public Guid? GuidPosition { get;  set; }

        #endregion Position (UserGroup)

        #region Task From

        public Guid? GuidTaskFrom { get;  set; }

        public int IdTaskFromTask { get;  set; }

        public string TskNameFrom { get;  set; }

        public int IdTaskType { get; set; }

        #endregion Task From

        #region Task To

        public Guid? GuidTaskTo { get;  set; }

        public int IdTaskToTask { get;  set; }

        public string TskNameTo { get;  set; }

        public int IdTaskTypeTO { get; set; }

        #endregion Task To
    }
}
