/*
 * Names XSL instruction kinds; None is the first member, so it is the default value.
 */
namespace Prirenor.MD.BusinessLogic.Integration
{
    internal enum XslWord{
            None, 
            For_each, 
            Variable,
            Value_of,
            Attribute,
            If, 
            Choose,
            When,
            Otherwise    
        };
    }
