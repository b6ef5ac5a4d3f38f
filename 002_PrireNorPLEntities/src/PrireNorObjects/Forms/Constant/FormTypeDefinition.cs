/*
 * Tells system forms (1) from user forms (2); the default value 0 matches neither.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Constant
{
    public enum FormTypeDefinition
    {
        System_Form = 1,
        User_Form = 2       
    }
}
