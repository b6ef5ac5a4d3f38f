/*
 * Three data-source types: PrirenorModel, ExternSystem and Function; the default value is
 * PrirenorModel.
 */
namespace PrireNor.MappingComponent.Model
{
    public enum DataSourceTypes
    {
        PrirenorModel,
        ExternSystem,
        Function
    }
}
