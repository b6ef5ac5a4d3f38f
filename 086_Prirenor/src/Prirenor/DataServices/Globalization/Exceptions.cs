using System.Runtime.CompilerServices;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Prirenor.DataServices.Processes;
using Prirenor.Persistence;
using Newtonsoft.Json;

namespace Prirenor.DataServices.Globalization
{
    /// <summary>
    /// Reports the progress of an operation as a percentage
    /// </summary>
    public delegate void ProgressHandler(int percentage);
}
