/*
 * Abstract base for sub-process activities. It holds transaction settings, a sub-workflow Guid and
 * a group of BA-prefixed numeric and text settings surfaced through Property attributes. Its
 * default graphics start collapsed, with an expanded size three times the base size. CopyFrom
 * copies every field declared here on top of the base copy; the transaction reference is shared,
 * not cloned. Concrete subclasses supply SubProcessType.
 */
using System;
using ActivityType = PrireNor.PM.BusinessEntities.BPMN20.ActivityType;
using System.Diagnostics;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public abstract class SubProcess : Activity
    {
        #region Properties

        bool _isATransaction;
        public bool IsATransaction
        {
            get { return _isATransaction; }
            set { _isATransaction = value; }
        }

        Transaction _transactionRef;
        public Transaction TransactionRef
        {
            get { return _transactionRef; }
            set { _transactionRef = value; }
        }

        Guid _baSubWorflowGuid;
        public Guid BASubWorkflowGuid
        {
            get { return _baSubWorflowGuid; }
            set { _baSubWorflowGuid = value; }
        }

        #endregion

        #region Constructors

        protected SubProcess()
            : base()
        {

        }
        #endregion

        #region implements from Activity

        public override ActivityType ActivityType
        {
            get { return ActivityType.SubProcess; }
        }

        #endregion

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties graphicalProperties = base.DefaultGraphicalProperties;
                graphicalProperties.Expanded = false;
                // The expanded size is computed from the inherited default. Example: a 100×80
                // default gives an expanded size of 300×240 while the shape is shown collapsed.
                graphicalProperties.ExpandedSize = new SizeF(graphicalProperties.Width * 3, graphicalProperties.Height * 3);
                return graphicalProperties;
            }
        }

        #region Implement properties of Traceability/RestAPI/...

        int? _baSubProcessType;
        [Property(false, true, "Hide", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BASubProcessType
        {
            get { return _baSubProcessType; }
            set { _baSubProcessType = value; }
        }

        string _baVersion;
        [Property(false, true, "Hide", 0, ApplicationType.PrireNorStudioModeler)]
        public string BAVersion
        {
            get { return _baVersion; }
            set { _baVersion = value; }
        }

        string _baXPath;
        [Property(false, true, "Hide", 0, ApplicationType.PrireNorStudioModeler)]
        public string BAXPath
        {
            get { return _baXPath; }
            set { _baXPath = value; }
        }

        int? _baGroupByAttribId;
        [Property(false, true, "Hide", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BAGroupByAttribId
        {
            get { return _baGroupByAttribId; }
            set { _baGroupByAttribId = value; }
        }

        /// <summary>
        /// Both mapping types start at 1 rather than 0, so a new sub-process and a copied one carry
        /// that value unless it is set.
        /// </summary>
        int _baInMappingType = 1;
        [Property(false, true, "Hide", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAInMappingType
        {
            get { return _baInMappingType; }
            set { _baInMappingType = value; }
        }

        int _baOutMappingType = 1;
        [Property(false, true, "Hide", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAOutMappingType
        {
            get { return _baOutMappingType; }
            set { _baOutMappingType = value; }
        }

        int? _baExitMode;
        [Property(false, true, "Hide", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BAExitMode
        {
            get { return _baExitMode; }
            set { _baExitMode = value; }
        }

        int? _baExitRuleId;
        [Property(false, true, "Hide", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BAExitRuleId
        {
            get { return _baExitRuleId; }
            set { _baExitRuleId = value; }
        }

        int? _baDuration;
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BADuration
        {
            get { return _baDuration; }
            set { _baDuration = value; }
        }

        int _baCost;
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BACost
        {
            get { return _baCost; }
            set { _baCost = value; }
        }

        int _baPriority;
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAPriority
        {
            get { return _baPriority; }
            set { _baPriority = value; }
        }

        public abstract SubProcessType SubProcessType { get; }

        #endregion

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            if (obj is SubProcess)
            {
                SubProcess subprocess = obj as SubProcess;
                _isATransaction = subprocess._isATransaction;
                // The transaction is copied by reference and shared with the source. All other
                // fields here are value types or strings.
                _transactionRef = subprocess._transactionRef;
                _baSubWorflowGuid = subprocess._baSubWorflowGuid;
                _baSubProcessType = subprocess._baSubProcessType;
                _baVersion = subprocess._baVersion;
                _baDuration = subprocess._baDuration;
                _baCost = subprocess._baCost;
                _baPriority = subprocess._baPriority;
                _baXPath = subprocess._baXPath;
                _baExitMode = subprocess._baExitMode;
                _baInMappingType = subprocess._baInMappingType;
                _baOutMappingType = subprocess._baOutMappingType;
                _baGroupByAttribId = subprocess._baGroupByAttribId;
                _baExitRuleId = subprocess._baExitRuleId;
            }
        }
    }
}
