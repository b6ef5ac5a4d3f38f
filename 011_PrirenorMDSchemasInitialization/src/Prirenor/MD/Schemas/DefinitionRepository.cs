using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Schemas
{
    /// <summary>
    /// Definition Repository class
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = (LifetimeScopeType)2)]
    public class DefinitionRepository : IRepository
    {
        /// <summary>
        /// Keyed by object type, so LoadAllSchemas enumerates schemas in ascending enum value, not
        /// registration order.
        /// </summary>
        private SortedList<Objects, Schema> _definitions;
        private IInitializer helper;

        /// <summary>
        /// Constructor
        /// Initialize the definitions
        /// </summary>
        public DefinitionRepository()
        {
            // Every register is validated while the repository is being built, so one schema with
            // duplicate tags makes the constructor throw and no repository is created.
            helper = new Initializer();
            foreach (var register in helper.Definitions)
            {
                // Each register supplies its own type key; the register's type, not its position,
                // decides which slot it fills.
                RegisterSchema(register.Type, register.Definition);
            }
        }

        /// <summary>
        /// Definitions
        /// </summary>
        private SortedList<Objects, Schema> Definitions
        {
            get
            {
                if (_definitions == null)
                {
                    _definitions = new SortedList<Objects, Schema>();
                }

                return _definitions;
            }
        }

        #region IRepository Members
        /// <summary>
        /// Get the schema version for a type
        /// </summary>
        /// <param name="type">The schema type</param>
        /// <returns>The schema version</returns>
        public int GetSchemaVersion(Objects type)
        {
            // Throws ArgumentException like LoadSchema when the type was never registered.
            return LoadSchema(type).Version;
        }

        /// <summary>
        /// Loads a schema
        /// </summary>
        /// <param name="type">The schema specified by type</param>
        /// <returns>The schema</returns>
        public Schema LoadSchema(Objects type)
        {
            // An unknown type fails loudly with the type in the message instead of the
            // KeyNotFoundException the indexer would raise.
            if (!Definitions.ContainsKey(type))
            {
                throw new ArgumentException(string.Format("Invalid object type: {0}", type), "type");
            }

            return Definitions[type];
        }

        /// <summary>
        /// Loads a tag definition by name for a specified type
        /// </summary>
        /// <param name="type">The type</param>
        /// <param name="definitionName">The tag name</param>
        /// <returns>The tag definition</returns>
        public TagDefinition LoadTagDefinitionByName(Objects type, string definitionName)
        {
            // List.Find returns the default value, null for a reference type, when no tag has this
            // name; a tag whose Name is null throws when compared.
            return LoadSchema(type).Tags.Find(def => def.Name.Equals(definitionName));
        }

        /// <summary>
        /// Loads a tag definition by GUID for a specified type.
        /// </summary>
        /// <param name="type">The type</param>
        /// <param name="id">The GUID</param>
        /// <returns>The tag definition</returns>
        public TagDefinition LoadTagDefinitionByGuid(Objects type, Guid id)
        {
            // Returns the default value when no tag carries this id; an unknown type still throws
            // from LoadSchema.
            return LoadSchema(type).Tags.Find(def => def.Id.Equals(id));
        }

        /// <summary>
        /// Registers a schema for a type, checking its tag definitions for duplicates.
        /// </summary>
        /// <param name="type">The schema type.</param>
        /// <param name="def">The schema.</param>
        public void RegisterSchema(Objects type, Schema def)
        {
            if (def == null)
            {
                throw new ArgumentNullException("def");
            }

            // Placeholders are filled with the kind of clash (id, name or source) and the repeated
            // value.
            var errorMessage = "There is already a tagdefinition with {0}: {1}";
            var size = def.Tags.Count;
            // Compares every pair once, so n tags cost n(n-1)/2 checks: 40 tags make 780
            // comparisons. Zero or one tag skips the loop.
            for (var outerPropertyIndex = 0; outerPropertyIndex < size - 1; outerPropertyIndex++)
            {
                for (var innerPropertyIndex = outerPropertyIndex + 1; innerPropertyIndex < size; innerPropertyIndex++)
                {
                    // Checks id first, then name, then source, and stops at the first clash, so a
                    // pair sharing both id and name reports only the id.
                    if (def.Tags[outerPropertyIndex].Id.Equals(def.Tags[innerPropertyIndex].Id))
                    {
                        throw new Exception(string.Format(errorMessage, "id", def.Tags[outerPropertyIndex].Id));
                    }
                    else if (def.Tags[outerPropertyIndex].Name.Equals(def.Tags[innerPropertyIndex].Name))
                    {
                        throw new Exception(string.Format(errorMessage, "name", def.Tags[outerPropertyIndex].Name));
                    }
                    else if (def.Tags[outerPropertyIndex].Source.Equals(def.Tags[innerPropertyIndex].Source))
                    {
                        throw new Exception(string.Format(errorMessage, "source", def.Tags[outerPropertyIndex].Source));
                    }
                }
            }

            // Add or overwrite the definition.
            if (Definitions.ContainsKey(type))
            {
                Definitions[type] = def;
            }
            else
            {
                Definitions.Add(type, def);
            }
        }

        /// <summary>
        /// Hands out the repository's own list, so any change a caller makes to it is seen by every
        /// later lookup.
        /// </summary>
        public SortedList<Objects, Schema> LoadAllSchemas()
        {
            return Definitions;
        }
        #endregion
    }
}
