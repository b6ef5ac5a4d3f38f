/*
 * Two-value enum that tells the Import phase from the Export phase.
 */
namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer
{
    public enum FormsRecognizerPhase
    {
        Import,
        Export
    }
}
