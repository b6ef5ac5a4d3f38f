namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for _Defs.
    /// </summary>
    internal class CInterfaceDefs
    {


    }
}
