/*
 * Holds one action as a plain record: its kind, a display name, an optional custom property and a
 * content string. Each value sits in a private field behind a get/set property with no checks or
 * defaults, so a field stays unset until assigned.
 */
namespace PrireNor.PM.BusinessEntities.Actions
{
    using System;
    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;



    public class Action
    {
        private ActionType type;
        private String displayName;
        /// <summary>
        /// Never created on demand, unlike the lazily built members of Project, so callers must
        /// check it for null.
        /// </summary>
        private CustomProperty customProperty;
        private string content;


        public ActionType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }

        }


        public CustomProperty CustomProperty
        {
            get
            {
                return this.customProperty;
            }
            set
            {
                this.customProperty = value;
            }
        }

        public string Content
        {
            get
            {
                return this.content;
            }
            // Accepts any value, including null or empty, and nothing checks it against Type.
            set
            {
                this.content = value;
            }
        }

        public String DisplayName
        {
            get
            {
                return this.displayName;
            }
            set
            {
                this.displayName = value;
            }
        }
    }
}
