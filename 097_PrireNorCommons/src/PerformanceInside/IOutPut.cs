/*
 * Internal contract for a component that receives text through Write.
 */
namespace Prirenor.Commons.PerformanceInside
{
    internal interface IOutPut
    {
        void Write(string text);
    }
}
