/*
 * Builds a Definition from two embedded sources: the JSON text of the executing assembly's second
 * manifest resource, and a timestamp string from the generated Resources class. GetDefinition
 * reads the JSON through GetDefinitionJson and GetResourceString, then reads the date. If the
 * resource is missing or its JSON is malformed, message text takes the place of the JSON. A date
 * that can't be parsed throws instead.
 */
namespace Prirenor.Cloud.Catalog.RepositoryDefinition
{
    using System;
    using System.IO;
    using System.Reflection;
    using Newtonsoft.Json;
    using System.Globalization;
    using Prirenor.Cloud.Catalog.RepositoryDefinition.Properties;

    public class CatalogDefinition : ICatalogDefinition
    {
        public CatalogDefinition()
        {
        }

        private string GetDefinitionJson()
        {
            string content;
            try
            {
                // Parsing and then re-serializing compacts the text; for example, { "a" : 1 }
                // comes back as {"a":1}.
                var obj = JsonConvert.DeserializeObject(GetResourceString());
                content = JsonConvert.SerializeObject(obj);
            }
            catch (IndexOutOfRangeException e)
            {
                // The missing-resource exception from GetResourceString does not propagate; its
                // message becomes the Json value.
                return e.Message;
            }
            catch (JsonReaderException)
            {
                return "Error. Repository Definition has invalid json structure";
            }

            return content;
        }

        private DateTime GetDefinitionDate()
        {
            var input = Resources.BuildDate.Trim();
            DateTime dateTime = DateTime.MinValue;
            // The text must match two-digit month first and a 24-hour clock in the invariant
            // culture; on failure dateTime stays MinValue.
            DateTime.TryParseExact(input, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
            if (dateTime == DateTime.MinValue)
            {
                throw new Exception("Error. Parsing '" + input + "' to Datetime");
            }

            return dateTime;
        }

        private string GetResourceString()
        {
            string result;
            var executingAssembly = Assembly.GetExecutingAssembly();
            // Index 1 is read, so at least two embedded resources must exist, and the order of the
            // names decides which one is read.
            if (executingAssembly.GetManifestResourceNames().Length > 1)
            {
                var name = executingAssembly.GetManifestResourceNames()[1];
                using (var streamReader = new StreamReader(executingAssembly.GetManifestResourceStream(name)))
                {
                    result = streamReader.ReadToEnd();
                }
            }
            else
            {
                throw new IndexOutOfRangeException("Error. Repository Definition file not found");
            }

            return result;
        }

        public Definition GetDefinition()
        {
            return new Definition(GetDefinitionJson(), GetDefinitionDate());
        }
    }
}
