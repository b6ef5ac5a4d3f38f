/*
 * Declares a callback type that reports progress as an integer percentage.
 */
using System.Data.SqlClient;

using PrireNor.BusinessEntities.Globalization;
using Vision.DA;

namespace PrireNor.DataServices.Globalization
{
    public delegate void ProgressHandler(int percentage);
}
