/*
 * Declares two enums, one for index kinds and one for schema actions, where Undefined is the zero
 * default.
 */
namespace PrireNor.Commons.DataBase.Model.SchemaScriptGenerator
{
    public enum SIndexType
    {
        Pk,
        Fk
    }

    public enum SchemaActionType
    {
        Undefined,
        Drop,
        Add,
        Alter
    }
}
