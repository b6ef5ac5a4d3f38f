using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs
{
    /// <summary>
    /// Object to manage the necessary data on System entity implementation
    /// </summary>
    public interface ISystemEntity
    {
        /// <summary>
        /// Id is an int with a setter; 0 is not excluded.
        /// </summary>
        int Id { get; set; }        
    }   
}
