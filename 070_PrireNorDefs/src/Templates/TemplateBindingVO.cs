/*
 * Abstract base shared by letter and message bindings: identity fields plus lists of conditions
 * and task events. The two lookups scan those lists linearly by Id and return the first match or
 * null. Subclasses reuse the same conditions list to reach their own template types.
 */
using System.Collections.Generic;

namespace PrireNor.Defs.Templates
{
    public abstract class TemplateBindingVO
    {
        #region Variables

        protected int id;
        protected string name;
        protected string displayName;
        protected string description;
        protected string guid;
        protected bool multipleMessages;
        /// <summary>
        /// Both lists start empty, so lookups on a new binding return null instead of throwing;
        /// assigning null through Conditions or TaskEvents makes later lookups throw in foreach.
        /// </summary>
        protected List<TemplateConditionVO> conditions = new List<TemplateConditionVO>();
        protected List<TemplateTaskEventVO> taskEvents = new List<TemplateTaskEventVO>();

        #endregion

        #region Properties

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string GUID
        {
            get { return guid; }
            set { guid = value; }
        }

        public bool MultipleMessages
        {
            get { return multipleMessages; }
            set { multipleMessages = value; }
        }

        public List<TemplateConditionVO> Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }

        public List<TemplateTaskEventVO> TaskEvents
        {
            get { return taskEvents; }
            set { taskEvents = value; }
        }

        #endregion

        #region Logic

        /// <summary>
        /// Matches on the base Id, so it works for any condition subtype; with duplicate ids the
        /// earliest entry in the list is returned.
        /// </summary>
        public TemplateConditionVO getLetterCondition(int idLetterCondition)
        {
            foreach (TemplateConditionVO condition in conditions)
            {
                if (condition.Id == idLetterCondition)
                {
                    return condition;
                }
            }

            return null;
        }               

        /// <summary>
        /// Same linear scan over the task events; returns null when the list is empty or no Id
        /// matches.
        /// </summary>
        public TemplateTaskEventVO getLetterTaskEvent(int idLetterTaskEvent)
        {
            foreach (TemplateTaskEventVO letterTaskEvent in taskEvents)
            {
                if (letterTaskEvent.Id == idLetterTaskEvent)
                {
                    return letterTaskEvent;
                }
            }

            return null;
        }

        #endregion
    }
}
