/*
 * A plain value object for one userfield file dependency, holding its id, name and definition.
 * UserfieldHandlerFacade fills it through the setters.
 */
using System;

namespace PrireNor.Web.Services.Rest.UserfieldsHandler.Model.ValueObject
{
    public class UserfieldDependency
    {
        private Guid _id;
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _definition;
        public string Definition
        {
            get { return _definition; }
            set { _definition = value; }
        }

        public UserfieldDependency() { }

        /// <summary>
        /// Assigns through the properties, so it matches setting each one after the parameterless
        /// constructor.
        /// </summary>
        public UserfieldDependency(Guid id, string name, string definition)
        {
            Id = id;
            Name = name;
            Definition = definition;
        }

    }
}
