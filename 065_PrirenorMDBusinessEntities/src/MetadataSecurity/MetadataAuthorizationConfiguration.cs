/*
 * Metadata object that holds a single EnableAnonymousAccess switch. Both constructors only pass
 * through to the base, and the parameterless one supplies Guid.Empty and an empty name.
 */
using Prirenor.Catalog;
using System;

namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    [Serializable]
    public class MetadataAuthorizationConfiguration : MetadataObject
    {
        /// <summary>
        /// DeployOnParent is never set here, so it keeps its default of false.
        /// </summary>
        public MetadataAuthorizationConfiguration() 
			: base(Guid.Empty, string.Empty)
		{           
		}


		public MetadataAuthorizationConfiguration(Guid id, string name)
			: base(id, name)
        {
           
        }

        public bool EnableAnonymousAccess { get; set; }

        /// <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get
            {
                return Objects.MetadataAuthorizationConfiguration;
            }
        }
    }
}
