using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.Processes;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Processes and Activities start empty, never null, so callers can add without a null check.
    /// </summary>
    public class ActivityMapVO
    {
        /// <summary>
        /// Contains all the activities
        /// </summary>
        public Dictionary<Guid, string> Processes { get; set; }

        /// <summary>
        ///  The list of process with their wi and creation date
        /// </summary>
        public List<ActivityVO> Activities { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ActivityMapVO()
        {
            Processes = new Dictionary<Guid, string>();
            Activities = new List<ActivityVO>();
        }
    }

    /// <summary>
    /// VO that represents a activity 
    /// </summary>
    public class ActivityVO
    {
        /// <summary>
        /// Constructor for Activities without parent
        /// </summary>
        /// <param name="activity"></param>
        public ActivityVO(ActivityMap activity)
        {
            // A null parent falls back to the previous work item; if both are null, ToString on a
            // null Guid? gives an empty string.
            ParentWorkItem = activity.GuidParentWorkItem != null ? activity.GuidParentWorkItem.ToString() : activity.GuidPreviosWorkItem.ToString();
            GuidWorkitem = activity.GuidWorkItem.ToString();
            GuidProcess = activity.GuidProcess.ToString();
            IdCase = activity.IdCase;
            IdWorkFlow = activity.IdWorkFlow;
        }

        /// <summary>
        /// Constructor for Activities with parent
        /// </summary>
        public ActivityVO(ActivityMap activity, List<ActivityMap> activitiesMap)
        {
            // Parent resolution below depends on the other activities in activitiesMap, unlike the
            // single-argument constructor.
            GuidWorkitem = activity.GuidWorkItem.ToString();
            GuidProcess = activity.GuidProcess.ToString();
            IdCase = activity.IdCase;
            IdWorkFlow = activity.IdWorkFlow;

            var preWI = activity.GuidPreviosWorkItem;
            var parentWI = activity.GuidParentWorkItem;

            // If parentWI and preWI have a value, means that the activity has been already executed and it' parent is coming from the backup field
            if (parentWI.HasValue && preWI.HasValue)
            {
                // The previous item wins only when it is in activitiesMap; otherwise the parent
                // link stays. Example: parent P, previous Q, and Q is in the map, so the parent is
                // Q.
                if (activitiesMap.Any(i => i.GuidWorkItem == preWI))
                {
                    parentWI = preWI;
                }
            }
            else if (parentWI.HasValue)
            {
                // Activities that are initializated within Subprocess, in that case just use the parent;
                parentWI = activity.GuidParentWorkItem;
            }
            else
            {
                // Activities that step in the second lvl
                parentWI = activity.GuidPreviosWorkItem;
            }
            // If both were null, this is an empty string rather than null.
            ParentWorkItem = parentWI.ToString();
        }

        public string CreationDate { get; set; }

        public string Name { get; set; }

        public string ParentWorkItem { get; set; }

        public string GuidWorkitem { get; set; }

        public string GuidProcess { get; set; }

        public int IdCase { get; set; }

        public int IdWorkFlow { get; set; }
    }
}
