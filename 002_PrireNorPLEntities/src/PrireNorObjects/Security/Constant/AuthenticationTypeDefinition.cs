/*
 * Authentication modes with explicit codes 1 to 7; an unset value of this enum is 0, which matches
 * no member.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Security.Constant
{
    public enum AuthenticationTypeDefinition
    {
        Windows_Authentication = 1,
        PrireNor_Authentication = 2,
        Custom_Authentication = 3,
        Mixed_Authentication = 4,
        No_Authentication = 5,
        Integrated_Oracle_Portal = 6,
        LDAP_Authentication = 7
    }
}
