/*
 * Models a pool that owns a process, a participant, top-level lanes and milestones, plus a set of
 * BA-prefixed settings exposed through Property attributes. ProcessRef is created lazily, and
 * renaming the pool renames its process. Lookups search the process elements, lanes and milestones
 * by Guid or by Guid text. CopyFrom either rebuilds or updates lanes and milestones in place
 * depending on whether their counts match. It re-points each one's ParentPool at this pool so that
 * lane membership queries resolve against this pool's process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class Pool : Swimlane, ICopiable
    {
        #region Constants
        /// <summary>
        /// The pools/lane label default width
        /// </summary>
        public const int TextWidth = 50;

        #endregion
        public Pool()
            : base()
        {
            this.Lanes = new List<Lane>();
            this.Milestones = new List<Milestone>();
        }

        #region Implementes from GraphicalElement

        public override ElementType ElementType
        {
            get { return PrireNor.PM.BusinessEntities.BPMN.ElementType.Pool; }
        }

        #endregion

        #region Defined from Pool

        Process _processRef;
        public Process ProcessRef
        {
            get
            {
                // Lazy creation means the getter never returns null. Assigning null simply causes
                // a fresh Process on the next read.
                if (_processRef == null) _processRef = new Process();
                return _processRef;
            }
            set { _processRef = value; }
        }

        Participant _participantRef;
        public Participant ParticipantRef
        {
            get { return _participantRef; }
            set { _participantRef = value; }
        }

        public List<Lane> Lanes { get; private set; }

        bool _boundaryVisible = true;
        public bool BoundaryVisible
        {
            get { return _boundaryVisible; }
            set { _boundaryVisible = value; }
        }

        bool _mainPool = false;
        public bool MainPool
        {
            get { return _mainPool; }
            set
            {
                // Setting true collapses the pool to a 0×0 size. Setting false leaves the current
                // size as it is.
                if (value == true)
                {
                    this.GraphicalProperties.Size = new SizeF(0, 0);
                }
                _mainPool = value;
            }
        }

        [Property(false, true, "General", 1, ApplicationType.PrireNorStudioModeler)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
                // Keeps the process name in step with the pool name. Reading ProcessRef here
                // creates the process if none exists yet.
                this.ProcessRef.Name = value;
            }
        }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties graphicalProperties = base.DefaultGraphicalProperties;
                // Inherits the swimlane defaults and overrides them with a 700×350 size and a bold
                // 10-point label.
                graphicalProperties.Size = new SizeF(700, 350);
                graphicalProperties.Formatting.Bold = true;
                graphicalProperties.Formatting.SizeFont = 10;
                return graphicalProperties;
            }
        }

        public List<Milestone> Milestones { get; private set; }
        #endregion

        #region Implements from Swimlane

        public override SwimlaneType SwimlaneType
        {
            get { return SwimlaneType.Pool; }
        }

        #endregion

        string _baHelpText;

        [Property(false, false, "General", 250, ApplicationType.PrireNorStudioModeler)]
        public string BAHelpText
        {
            get { return _baHelpText; }
            set { _baHelpText = value; }
        }

        Guid _baCategory;
        [Property(false, true, "General", 1000, ApplicationType.PrireNorStudioModeler)]
        public string BAUrlHelp
        {
            get { return _baUrlHelp; }
            set { _baUrlHelp = value; }
        }

        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public Guid BACategory
        {
            get { return _baCategory; }
            set { _baCategory = value; }
        }

        private int _baAccessType = 1;
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAAccessType
        {
            get { return _baAccessType; }
            set { _baAccessType = value; }
        }

        int _baAllocPinciple;

        int? _baOrder;
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BAOrder
        {
            get { return _baOrder; }
            set { _baOrder = value; }
        }

        Guid _baGlobalForm;
        [Property(false, false, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public Guid BAGlobalForm
        {
            get { return _baGlobalForm; }
            set { _baGlobalForm = value; }
        }

        Guid _baSummaryForm;
        [Property(false, false, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public Guid BASummaryForm
        {
            get { return _baSummaryForm; }
            set { _baSummaryForm = value; }
        }

        string _baUrlHelp;

        bool? _baUseParentCaseNumber;
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool? BAUseParentCaseNumber
        {
            get { return _baUseParentCaseNumber; }
            set { _baUseParentCaseNumber = value; }
        }


        bool _baEnableAlarms;
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BAEnableAlarms
        {
            get { return _baEnableAlarms; }
            set { _baEnableAlarms = value; }
        }

        bool _baEnableNotifications;
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BAEnableNotifications
        {
            get { return _baEnableNotifications; }
            set { _baEnableNotifications = value; }
        }

        BAVersion _baVersion;
        /// <summary>
        /// PrireNor Process Version
        /// </summary>
        [Property(true, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public BAVersion BAVersion
        {
            get { return _baVersion; }
            set { _baVersion = value; }
        }
        
        /// <summary>
        /// Searches the process's graphical elements, then the pool's top-level lanes, then its
        /// milestones. Sub-lanes nested inside lanes are not visited.
        /// </summary>
        public bool ExistGraphicalElement(Guid id)
        {
            foreach (var graphicalElement in this.ProcessRef.GraphicalElements)
            {
                if (graphicalElement.Id.CompareTo(id) == 0)
                {
                    return true;
                }
            }

            foreach (var lane in this.Lanes)
            {
                if (lane.Id.CompareTo(id) == 0)
                {
                    return true;
                }
            }

            foreach (var milestone in this.Milestones)
            {
                if (milestone.Id.CompareTo(id) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the element
        /// </summary>
        /// <param name="id">The element identifier</param>
        /// <returns>The graphical element</returns>
        public GraphicalElement GetElement(string id)
        {
            // Only lanes and milestones are searched here, not process elements. The id must equal
            // the Guid's default ToString text (lowercase, hyphenated) under a case-sensitive
            // culture comparison, so braced or uppercase forms do not match. Returns null when
            // nothing matches.
            foreach (var lane in this.Lanes)
            {
                if (lane.Id.ToString().CompareTo(id) == 0)
                {
                    return lane;
                }
            }

            foreach (var milestone in this.Milestones)
            {
                if (milestone.Id.ToString().CompareTo(id) == 0)
                {
                    return milestone;
                }
            }
            return null;
        }
        #region ICloneable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            if (obj is Pool)
            {
                Pool pool = obj as Pool;
                // The participant is shared by reference. _mainPool is assigned directly,
                // bypassing the MainPool setter, so the size is not reset to 0×0 here.
                _participantRef = pool._participantRef;
                _boundaryVisible = pool.BoundaryVisible;
                _mainPool = pool.MainPool;

                // When counts differ, the lane list is rebuilt from deep clones. Clone on a fresh
                // pool takes this path whenever the source has lanes.
                if (this.Lanes.Count != pool.Lanes.Count)
                {
                    this.Lanes.Clear();
                    foreach (Lane lany in pool.Lanes)
                    {
                        Lane lane = (Lane)lany.Clone();
                        
                        // A cloned lane would still point at the source pool, so it is re-parented
                        // here; otherwise GetElements would read the other pool's process.
                        lane.ParentPool = this;
                        this.Lanes.Add(lane);
                    }
                }
                else
                {
                    // With equal counts, lanes are matched by position. Each one is updated in
                    // place only when its Id equals the source lane's Id at the same index, and
                    // positions with different Ids are left untouched.
                    for (int i = 0; i < this.Lanes.Count; ++i)
                    {
                        Lane lane = pool.Lanes[i];
                        if (this.Lanes[i].Id.CompareTo(lane.Id) == 0)
                        {
                            this.Lanes[i].CopyFrom(lane);
                            this.Lanes[i].ParentPool = this;
                        }
                    }
                }

                // Milestones follow the same rule as lanes: rebuild from re-parented clones when
                // counts differ, otherwise update in place by index when Ids match.
                if (this.Milestones.Count != pool.Milestones.Count)
                {
                    this.Milestones.Clear();
                    foreach (var milestany in pool.Milestones)
                    {
                        var milestone = (Milestone)milestany.Clone();
                        
                        milestone.ParentPool = this;
                        this.Milestones.Add(milestone);
                    }
                }
                else
                {
                    for (int i = 0; i < this.Milestones.Count; ++i)
                    {
                        var milest = pool.Milestones[i];
                        var milestone = this.Milestones[i];

                        if (milestone.Id.CompareTo(milest.Id) == 0)
                        {
                            milestone.CopyFrom(milest);
                            milestone.ParentPool = this;
                        }
                    }
                }

                _baHelpText = pool._baHelpText;
                _baCategory = pool._baCategory;
                _baAllocPinciple = pool._baAllocPinciple;
                _baOrder = pool._baOrder;
                _baAccessType = pool._baAccessType;
                _baGlobalForm = pool._baGlobalForm;
                _baSummaryForm = pool._baSummaryForm;
                _baUrlHelp = pool._baUrlHelp;
                _baUseParentCaseNumber = pool._baUseParentCaseNumber;
                _baEnableAlarms = pool._baEnableAlarms;
                _baEnableNotifications = pool._baEnableNotifications;
                // A null version on the source keeps this pool's existing version instead of
                // clearing it.
                if (pool._baVersion != null)
                {
                    _baVersion = pool._baVersion;
                }
            }
        }

        public override object Clone()
        {
            // A fresh pool starts with empty lane and milestone lists, so CopyFrom takes the
            // rebuild path for any non-empty source collection.
            Pool pool = new Pool();
            pool.CopyFrom(this);
            return pool;
        }

        #endregion
    }
}
