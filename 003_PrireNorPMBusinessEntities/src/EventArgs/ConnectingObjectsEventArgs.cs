using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Modelo de evento para manejar eventos sobre la conexión entre todos los objetos que
    /// componen el diagrama
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void ConnectingObjectEventHandler(object sender, ConnectingObjectEventArgs args);
}
