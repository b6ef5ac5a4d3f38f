/*
 * Defines a Table storage entity that records one change to an attribute value, with the ids of
 * the entity, attribute, work item, user and surrogate key, plus the entry date.
 */
using Microsoft.WindowsAzure.Storage.Table;
using System;

namespace PrireNor.Log.DA.Azure.Entity
{
    public class AttribLogEntry : TableEntity
    {
        public int IdEnt { get; set; }
        public int IdAttrib { get; set; }
        public string AlNewValue { get; set; }
        public long IdWorkItem { get; set; }
        public int IdUser { get; set; }
        public int IdSurrogateKey { get; set; }
        public DateTime ElEntryDate { get; set; }
    }
}
