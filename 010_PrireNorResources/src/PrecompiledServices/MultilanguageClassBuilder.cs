/*
 * Generates C# source for a ResourceManager class that answers GetResourceValue and
 * GetClientResources from switch statements, with every resource text embedded as a literal, and
 * compiles that source into PrireNor.Multilanguage.Impl.dll. BuildClass wraps the class header and
 * footer around the value methods and the client resource methods. Each part numbers the languages
 * from 1 and appends the default language if it is not active. It emits one private method per
 * language plus a dispatcher whose default case goes to the default language's method. The
 * StringBuilder that BuildClass returns is what CompileMultilanguageAssembly expects as
 * sourceCode.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;

namespace PrireNor.Resources.PrecompiledServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Multilanguage;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;
    using Prirenor.Interfaces.Multilanguage.Model;
    using Prirenor.Interfaces.Multilanguage;
    
    internal class MultilanguageClassBuilder
    {

        /// <summary>
        /// Used only to test whether NumericFormat and DatePickerRegional serialize to a non-empty
        /// string; the objects actually added are built by JObject.FromObject without these
        /// settings.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

        /// <summary>
        /// Opens the namespace and the class braces that CoreClassEnd closes, so the generated
        /// methods must be appended between the two.
        /// </summary>
        private static readonly string CoreClassBegin = @"using System;
using System.Reflection;
using PrireNor.Multilanguage.Base;
namespace PrireNor.Resources.Multilanguage {
public class ResourceManager : MarshalByRefObject, IResourcesMultilanguage {
";

        private static readonly string CoreClassEnd = @"}
}";

        public MultilanguageClassBuilder()
        {
        }

        /// <summary>
        /// The client part always uses the fixed categories "client.workportal" and
        /// "client.autotesting"; resources outside them get no client JSON in the compiled class.
        /// </summary>
        public StringBuilder BuildClass(IResourceConverterHelper converter, IEnumerable<CatalogResource> allResources, IEnumerable<string> activeLanguages, string defaultLanguage, Guid workspaceId)
        {
            StringBuilder result = new StringBuilder(CoreClassBegin);
            BuildResourceValueMethod(converter, allResources, activeLanguages, defaultLanguage, workspaceId, result);
            BuildClientResourcesMethods(converter, allResources, activeLanguages, defaultLanguage, new[] { "client.workportal", "client.autotesting" }, workspaceId, result);
            result.AppendLine(CoreClassEnd);
            return result;
        }

        public StringBuilder BuildResourceValueMethod(IResourceConverterHelper converter,
            IEnumerable<CatalogResource> allResources, IEnumerable<string> activeLanguages, string defaultLanguage, Guid workspaceId, StringBuilder builder)
        {
            // Languages are numbered in enumeration order, e.g. active ["en","es"] with default
            // "fr" gives en=1, es=2, fr=3 and defaultInd=3. A duplicate code in activeLanguages
            // makes ToDictionary throw.
            int c = 1;
            var languages = activeLanguages.ToDictionary((string l) => l, (l) => c++);
            int defaultInd;
            if (!languages.TryGetValue(defaultLanguage, out defaultInd))
                languages.Add(defaultLanguage, defaultInd = c++);
            var dictionaryContent = languages.ToDictionary((l) => l.Key, (l) => new StringBuilder("private static string GetValue" + l.Value + "(string resourceId) {\n" + "  switch (resourceId) {"));
            var success = new HashSet<string>();
            foreach (var item in allResources)
            {
                // Uris are compared case-insensitively, so for "Home.Title" and "home.title" only
                // the first resource emits cases; the check is a linear scan of success.
                if (success.Contains(item.Uri, StringComparer.OrdinalIgnoreCase))
                    continue;
                foreach (var l in dictionaryContent)
                {
                    var value = converter.ConvertToValue(item, l.Key, defaultLanguage, workspaceId);
                    // Blank or whitespace values emit an explicit "return null" case instead of
                    // being left out, so the switch still lists every Uri.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        var text = ToLiteral(value);
                        l.Value.AppendLine("    case \"" + item.Uri + "\": return " + text + ";");
                    }
                    else
                    {
                        l.Value.AppendLine("    case \"" + item.Uri + "\": return null;");
                    }
                }
                success.Add(item.Uri);
            }
            // Closes each per-language switch with a null default, so unknown resource ids return
            // null.
            foreach (var l in dictionaryContent)
            {
                l.Value.AppendLine("    default: return null;");
                l.Value.AppendLine("  }\n}");
            }
            builder.AppendLine("public string GetResourceValue(string resourceId, string languageCode) {");
            builder.AppendLine("  switch(languageCode) {");
            foreach (var item in languages)
            {
                builder.AppendLine(string.Format("    case \"{0}\": return GetValue{1}(resourceId);", item.Key, item.Value));
            }
            // Any language code not in the list, including null, is served by the default
            // language's method.
            builder.AppendLine(string.Format("    default: return GetValue{0}(resourceId);", defaultInd));
            builder.AppendLine("  };\n}");
            foreach (var l in dictionaryContent)
            {
                builder.AppendLine();
                builder.Append(l.Value);
            }
            return builder;
        }

        /// <summary>
        /// Client resources differ from the value methods in three ways: resources are filtered by
        /// category, blank values are left out of the JSON instead of being set to null, and
        /// culture formats are added as extra properties.
        /// </summary>
        private StringBuilder BuildClientResourcesMethods(IResourceConverterHelper converter, IEnumerable<CatalogResource> allResources, IEnumerable<string> activeLanguages, string defaultLanguage, IEnumerable<string> categories, Guid workspaceId, StringBuilder builder)
        {
            int c = 1;
            var languages = activeLanguages.ToDictionary((l) => l, (l) => c++);
            int defaultInd;
            if (!languages.TryGetValue(defaultLanguage, out defaultInd))
                languages.Add(defaultLanguage, defaultInd = c++);
            var dictionaryContent = languages.ToDictionary((l) => l.Key, (l) => new JObject());
            var success = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var cats = new HashSet<string>(categories, StringComparer.OrdinalIgnoreCase);

            foreach (var item in allResources)
            {
                // The category filter is case-insensitive, as set up in cats.
                if (!cats.Contains(item.Category))
                    continue;
                
                if (success.Contains(item.Uri))
                    continue;
                foreach (var l in dictionaryContent)
                {
                    var value = converter.ConvertToValue(item, l.Key, defaultLanguage, workspaceId);
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // JObject.Add throws on a property name that already exists; success only
                        // removes repeats of a Uri that match without regard to case.
                        l.Value.Add(item.Uri, new JValue(value));
                    }
                }
                success.Add(item.Uri);
            }
            foreach (var l in dictionaryContent)
            {
                var culture = converter.GetCulture(l.Key);
                // When no culture is found, the language's JSON carries only resource values and
                // no format properties.
                if (culture != null)
                {
                    l.Value.Add("dateFormat", new JValue(culture.DateFormat));
                    l.Value.Add("timeFormat", new JValue(culture.TimeFormat));

                    if (culture.NumericFormat != null && !string.IsNullOrEmpty(JsonConvert.SerializeObject(culture.NumericFormat, Settings)))
                    {
                        l.Value.Add("numericFormat", JObject.FromObject(culture.NumericFormat));
                    }

                    if (culture.DatePickerRegional != null && !string.IsNullOrEmpty(JsonConvert.SerializeObject(culture.DatePickerRegional, Settings)))
                    {
                        l.Value.Add("datePickerRegional", JObject.FromObject(culture.DatePickerRegional));
                    }
                }
            }
            // Method names are numbered by a fresh counter as dictionaryContent is enumerated, so
            // they match the indexes in languages only while both dictionaries enumerate in the
            // same insertion order.
            int c2 = 1;
            foreach (var l in dictionaryContent)
            {
                builder.AppendLine(string.Format("private static string GetClientResources{0}() {{", c2++));
                // The JSON is serialized without indentation and then escaped as a C# string
                // literal, so the generated method returns it verbatim.
                builder.Append("  return ").Append(ToLiteral(JsonConvert.SerializeObject(l.Value, new JsonSerializerSettings() { Formatting = Formatting.None }))).Append(";");
                builder.AppendLine();
                builder.AppendLine("}");
            }
            builder.AppendLine("public string GetClientResources(string languageCode) {");
            builder.AppendLine("  switch(languageCode) {");
            foreach (var item in languages)
            {
                builder.AppendLine(string.Format("    case \"{0}\": return GetClientResources{1}();", item.Key, item.Value));
            }
            builder.AppendLine(string.Format("    default: return GetClientResources{0}();", defaultInd));
            builder.AppendLine("  };\n}");
            return builder;
        }

        /// <summary>
        /// The C# code provider renders the string as an escaped C# literal, so quotes, backslashes
        /// and line breaks in resource texts cannot break the generated source.
        /// </summary>
        private static string ToLiteral(string input)
        {
            using (var writer = new StringWriter())
            {
                using (var provider = CodeDomProvider.CreateProvider("CSharp"))
                {
                    provider.GenerateCodeFromExpression(new CodePrimitiveExpression(input), writer, null);
                    return writer.ToString();
                }
            }
        }

        /// <summary>
        /// Creates the target folder if needed and overwrites the DLL of the same name there. All
        /// compiler errors are joined into one exception message, and on success it returns the
        /// path of the written assembly.
        /// </summary>
        public string CompileMultilanguageAssembly(string path, StringBuilder sourceCode)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            CSharpCodeProvider codeProvider = new CSharpCodeProvider();
            CompilerParameters compilerParameters = new CompilerParameters()
            {
                GenerateInMemory = false,
                IncludeDebugInformation = false,
                GenerateExecutable = false,
                OutputAssembly = Path.Combine(path, "PrireNor.Multilanguage.Impl.dll")
            };
            // PrireNor.Multilanguage.Base.dll is deployed beside this assembly.
            var locationOfBaseAssembly = Path.GetDirectoryName(typeof(MultilanguageClassBuilder).Assembly.Location);
            compilerParameters.ReferencedAssemblies.Add(Path.Combine(locationOfBaseAssembly, "PrireNor.Multilanguage.Base.dll"));
            // The generated class needs the base assembly for IResourcesMultilanguage;
            // MarshalByRefObject comes from the framework itself.
            var compilerResults = codeProvider.CompileAssemblyFromSource(compilerParameters, sourceCode.ToString());
            if (compilerResults.Errors.HasErrors)
            {
                var stringBuilder = new StringBuilder();
                foreach (CompilerError e in compilerResults.Errors)
                {
                    stringBuilder.AppendFormat("Error ({0}): {1}", e.ErrorNumber, e.ErrorText);
                }
                throw new Exception("Could not compile Multilanguage Assembly: " + stringBuilder.ToString());
            }

            return compilerResults.PathToAssembly;
        }
    }
}
