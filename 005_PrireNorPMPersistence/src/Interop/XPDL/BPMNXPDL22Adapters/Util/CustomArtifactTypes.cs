/*
 * Holds a collection of custom artifact types that is set once through the constructor and can be
 * read, but not reassigned, from outside.
 */
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMNDI;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util
{
  class CustomArtifactTypes
  {
      /// <summary>
      /// List of custom artifact types
      /// </summary>
      public CustomArtifactTypeCollection Types { get; private set; }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="types"></param>
      public CustomArtifactTypes(CustomArtifactTypeCollection types)
      {
          // No null check is made, so Types is null when the constructor is given null.
          Types = types;
      }
  }
}
