namespace PrireNor.BusinessEntities.Processes
{    
     /// <summary>
     /// Different types meu of the method for assigning and creation of subprocess.
     /// 
     /// Low-Level Design Assignation (LLD)
     /// </summary>
     public enum SubProcessMappingType
     {
          /// <summary>
          /// Non attribute defined to be mapped using the SubProcess MultiTab Box.
          /// </summary>
          None = 1,
          /// <summary>
          /// Attribute defined using the SubProcess MultiTab Box, but there is
          /// mapped automatically by PrireNor. 
          /// </summary>
          Automatic = 2,
          /// <summary>
          /// Attribute defined using the SubProcess MultiTab Box, but there is
          /// mapped by the developer using this tool.
          /// </summary>
          Manual = 3
     } // End of Enum SubProcessMappingType

} // End of namespace PrireNor.BusinessEntities.Processes
