/*
 * Chooses which DataSourceProcessors key handles a data source. Model and external sources are
 * mapped by their type alone, while function sources are told apart by the prefix of their name.
 */
using PrireNor.WFES.Util.MapInfoService.Model;

namespace PrireNor.WFES.Util.MapInfoService
{
    internal class DataSourceProcessorMapService
    {
        public static DataSourceProcessors GetProcessor(DataSource source)
        {
            // Stays None for any other source type and for a function whose name matches no known
            // prefix.
            var processor = DataSourceProcessors.None;
            switch (source.Type)
            {
                case DataSourceTypes.PrirenorModel:
                    processor = DataSourceProcessors.PrirenorSource;
                    break;

                case DataSourceTypes.ExternSystem:
                    processor = DataSourceProcessors.ExternSystemSource;
                    break;

                case DataSourceTypes.Function:
                    // This is a case-sensitive prefix match, so a source named "Concat_1" gives
                    // ConcatFunction. Name must be non-null for function sources.
                    if (source.Name.StartsWith("Concat"))
                    {
                        processor = DataSourceProcessors.ConcatFunction;
                    }
                    else if (source.Name.StartsWith("Constant"))
                    {
                        processor = DataSourceProcessors.ConstantFunciton;
                    }
                    else if (source.Name.StartsWith("Substring"))
                    {
                        processor = DataSourceProcessors.SubstringFunction;
                    }
                    break;
            }
            return processor;
        }
    }
}
