using System.Resources; 
using PrireNor.Defs;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.Util
{
}
