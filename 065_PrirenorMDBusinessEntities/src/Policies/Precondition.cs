/*
 * Policy item that holds Item settings, a list of Conditions with a string Operator, and the
 * Contexts it references.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.Catalog;
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Precondition : PolicyItem
    {
        public Item Item { get; set; }

        /// <summary>
        /// Excluded from XML, as in PolicyRule, so the documentation is not serialized with the
        /// precondition.
        /// </summary>
        [XmlIgnore]
        public PolicyDocumentation PolicyDocumentation { get; set; }

        /// <summary>
        /// A plain string here, whereas Condition holds an Operator object.
        /// </summary>
        public string Operator { get; set; }

        private List<Condition> _conditions;
        public List<Condition> Conditions
        {
            get
            {
                // Both lists are created on first read. Setting either one to null makes the next
                // read create a fresh empty list.
                if (_conditions == null)
                {
                    _conditions = new List<Condition>();
                }
                return _conditions;
            }
            set { _conditions = value; }
        }

        private List<Context> _contexts;
        public List<Context> Contexts
        {
            get
            {
                if (_contexts == null)
                {
                    _contexts = new List<Context>();
                }
                return _contexts;
            }
            set { _contexts = value; }
        }


        public override Objects Type
        {
            get { return Objects.Precondition; }
        }

        public Precondition() : base(Guid.Empty, string.Empty)
        {
            // Repeats the true value that the PolicyItem constructor has already set.
            DeployOnParent = true;
        }

        public Precondition(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }
    }
}
