/*
 * Chooses which processor kind handles a data source from the source's mapping version, its type
 * and, for functions, the prefix of its name. The processors in this folder call it on each
 * upstream element's Parent before asking their factory for an instance, so it decides how every
 * linked node of a mapping graph is rendered. A source it does not recognise yields None.
 */
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    internal class DataSourceProcessorMapService
    {
        /// <summary>
        /// Version03 keeps PrirenorModel sources and the two constant kinds apart. Every other
        /// version sends PrirenorModel sources to the external-system processor and all constants
        /// to the string processor. Function names are tested with StartsWith in order, so the
        /// first matching prefix wins.
        /// </summary>
        public static DataSourceProcessors GetProcessor(DataSource source)
        {
            var proccessor = DataSourceProcessors.None;

            if (source.MappingVersion == Web.Interfaces.MappingComponent.Model.MappingVersion.Version03)
            {
                switch (source.Type)
                {
                    case DataSourceTypes.PrirenorModel:
                        proccessor = DataSourceProcessors.PrirenorSource;
                        break;

                    case DataSourceTypes.ExternSystem:
                        proccessor = DataSourceProcessors.ExternSystemSource;
                        break;

                    case DataSourceTypes.Function:
                        // Example: a function named ConstantNumber1 fails the Concat and
                        // ConstantString tests and matches ConstantNumber; a name with none of
                        // these prefixes stays None.
                        if (source.Name.StartsWith("Concat"))
                        {
                            proccessor = DataSourceProcessors.ConcatFunction;
                        }
                        else if (source.Name.StartsWith("ConstantString"))
                        {
                            proccessor = DataSourceProcessors.ConstantStringFunciton;
                        }
                        else if (source.Name.StartsWith("ConstantNumber"))
                        {
                            proccessor = DataSourceProcessors.ConstantNumberFunciton;
                        }
                        else if (source.Name.StartsWith("Substring"))
                        {
                            proccessor = DataSourceProcessors.SubstringFunction;
                        }
                        else if (source.Name.StartsWith("FormatDate"))
                        {
                            proccessor = DataSourceProcessors.FormatDate;
                        }
                        
                        break;
                }
            }
            else
            {
                switch (source.Type)
                {
                    case DataSourceTypes.PrirenorModel:
                        // Outside Version03, model sources are rendered like external ones, so
                        // their fields must hold literal xpaths, which
                        // ExternSystemDataSourceProcessor requires.
                        proccessor = DataSourceProcessors.ExternSystemSource;
                        break;

                    case DataSourceTypes.ExternSystem:
                        proccessor = DataSourceProcessors.ExternSystemSource;
                        break;

                    case DataSourceTypes.Function:
                        if (source.Name.StartsWith("Concat"))
                        {
                            proccessor = DataSourceProcessors.ConcatFunction;
                        }
                        else if (source.Name.StartsWith("Constant"))
                        {
                            proccessor = DataSourceProcessors.ConstantStringFunciton;
                        }
                        else if (source.Name.StartsWith("Substring"))
                        {
                            proccessor = DataSourceProcessors.SubstringFunction;
                        }
                        else if (source.Name.StartsWith("FormatDate"))
                        {
                            proccessor = DataSourceProcessors.FormatDate;
                        }

                        break;
                }
            }

            // None remains for source types outside the three cases and for function names without
            // a listed prefix.
            return proccessor;
        }
    }
}
