using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.UtilCommon;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    /// <summary>
    /// Load object data from relational data table
    /// </summary>
    internal class TaskLoader : ISpecificRelationalDataLoader
    {
        #region variable declared

        /// <summary>
        /// Data mapper
        /// </summary>
        private readonly IDataRowRelationalObjectMapper _mapper;

        #endregion variable declared

        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the
        /// <see cref="TaskLoader"/> class.
        /// </summary>
        /// <param name="mapper">Data mapper instance</param>
        public TaskLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        #endregion Constructors

        #region implementation

        /// <summary>
        /// Load object data from relational data table
        /// </summary>
        /// <param name="relationalData">Relational data table</param>
        /// <returns>A dictionary with the objects loaded from the relational data table</returns>
        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            // Keyed by the task GUID; rows that repeat a task merge into one entry, so the count
            // equals distinct task GUIDs, not rows. An empty table gives an empty dictionary.
            var taskRelational = new Dictionary<Guid, IRelationalObject>();

            foreach (DataRow drTask in relationalData.Rows)
            {
                FillDictionary(taskRelational, drTask);
            }

            return taskRelational;
        }

        /// <summary>
        /// Fill dictionary taksRelational
        /// </summary>
        /// <param name="taskRelational">Dictionary to fill</param>
        /// <param name="drTask">Data row task</param>
        private void FillDictionary(Dictionary<Guid, IRelationalObject> taskRelational, DataRow drTask)
        {
            // A null guidTask goes through NullToGuid, so every such row shares one key and merges
            // into a single task.
            Guid id = UtilCommons.NullToGuid(drTask["guidTask"]);
            TaskRelational task = null;

            // Only the first row for a GUID sets the task's own columns; later rows add only
            // multi-instance data.
            if (taskRelational.ContainsKey(id))
            {
                task = (TaskRelational)taskRelational[id];
            }
            else
            {
                task = FillTaskRelationalProperties(drTask);
                taskRelational.Add(id, task);
            }

            // Runs for every row, including the first, so the first row's group is not lost.
            FillMultiInstanceProperty(task, drTask);
        }

        /// <summary>
        /// Fills the multi instance property.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="drTask">The dr task type.</param>
        private void FillMultiInstanceProperty(TaskRelational task, DataRow drTask)
        {
            // Tests the task's own idMultiInstanceProperty, which was set from the first row, not
            // the current row.
            if (!UtilCommons.IsNull(task.idMultiInstanceProperty))
            {
                var multiInstanceProperty = task.BAMultiInstanceProperty;
                // The property object is built once per task from the first row that reaches here;
                // later rows reuse it.
                if (multiInstanceProperty == null)
                {
                    multiInstanceProperty = new BaMultiInstancePropertyRelational();
                    _mapper.Map(drTask, multiInstanceProperty);
                    task.BAMultiInstanceProperty = multiInstanceProperty;
                }

                var multiInstanceGroup = UtilCommons.NullToGuid(drTask["guidMultiInstanceGroup"]);
                // An empty group GUID means the row holds no group, so nothing is added.
                if (multiInstanceGroup != Guid.Empty)
                {
                    // Groups are deduplicated by GUID; for example, rows with groups A, A, B give
                    // two groups.
                    var group = multiInstanceProperty.BAMultiInstanceGroups.FirstOrDefault(g => g.guidMultiInstanceGroup == multiInstanceGroup);
                    if (group == null)
                    {
                        group = new BaMultiInstanceGroupRelational();
                        _mapper.Map(drTask, group);
                        multiInstanceProperty.BAMultiInstanceGroups.Add(group);
                    }
                }
            }
        }

        /// <summary>
        /// Create a TaskRelational object, with properties set from datarow
        /// </summary>
        /// <param name="drTask">a DataRow with one taskRelational</param>
        /// <returns>  a TaskRelational object </returns>
        private TaskRelational FillTaskRelationalProperties(DataRow drTask)
        {
            var task = new TaskRelational();
            _mapper.Map(drTask, task);

            return task;
        }

        #endregion implementation
    }
}
