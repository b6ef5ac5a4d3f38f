/*
 * One getter for each attribute or entity metadata value; most return object, while the display
 * name, help text, data type and async flag are typed.
 */
namespace PrireNor.EntityManager.PAL.XPath.Solver
{
    internal interface IMetavalueSolver
    {
        string GetDisplayName();
        int GetDataType();
        string GetHelpText();
        object GetRelatedEntityName();
        object GetRelatedEntityDisplayName();
        object GetIdAttribute();
        object GetAttributeMaxLength();
        bool GetAttributeIsAsync();
        object GetRelatedEntityId();
        object GetGuidEntity();
        object GetReference();
        object GetReferenceType();
        object GetAttributeDefaultValue();
    }
}
