/*
 * One element of an internal column path, supplying its part and its join part as text.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IInternalColumnPathElement
    {
        string GetPart();
        
        string GetJoinPart();
    }
}
