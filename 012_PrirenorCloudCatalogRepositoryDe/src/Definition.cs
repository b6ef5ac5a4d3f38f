/*
 * Immutable pair of the definition JSON text and its build timestamp, both set only by the
 * constructor.
 */
namespace Prirenor.Cloud.Catalog.RepositoryDefinition
{
    using System;

    public class Definition
    {
        public Definition(string json, DateTime date)
        {
            this.Json = json;
            this.Date = date;
        }

        public string Json { get; }

        public DateTime Date { get; }
    }
}
