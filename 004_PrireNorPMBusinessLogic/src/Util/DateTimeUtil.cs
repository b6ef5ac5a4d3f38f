using System;

using PrireNor.PM.Resources.BusinessLogic;
namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// Static helper that maps elapsed time since a moment to a localized phrase from the Messages
    /// resources.
    /// </summary>
    public static class DateTimeUtil
    {
        /// <summary>
        ///     Método que calcula el tiempo transcurrido desde la fecha indicada
        /// </summary>
        /// <param name="time">Fecha de respuesta indicada</param>
        /// <returns>Tiempo transcurrido desde la fecha indicada</returns>
        public static String TimeAgo(System.DateTime time)
        {
            System.DateTime currentTime = System.DateTime.Now;
            var span = currentTime.Subtract(time);

            // 523440 minutes is 363.5 days; anything older falls through to the plain date. A
            // future time gives a negative span, which lands in the under-a-minute branch.
            if (span.TotalMinutes <= 523440)
            {
                return DistanceOfTimeInWords(span.TotalMinutes);
            }

            // time.ToString() uses the current culture's date format.
            return String.Format(Messages.TimeAgo_On, time.ToString());
        }

        /// <summary>
        ///     Método que recibe los minutos transcurridos y les asigna 
        ///     su correspondencia  en el formato adecuado
        /// </summary>
        /// <param name="minutes">Minutos transcurridos</param>
        /// <returns>Estado de acuerdo con los minutos recibidos</returns>
        private static String DistanceOfTimeInWords(double minutes)
        {
            // 0-1 Minutos
            if (minutes < 1)
            {
                return Messages.TimeAgo_LessThanAMinute;
            }

            // 1-50 Minutos
            if (minutes < 50)
            {
               return String.Format(Messages.TimeAgo_NMinutes, Math.Round(minutes).ToString());
            }

            // 50-89 Minutos
            if (minutes < 90)
            {
                return Messages.TimeAgo_AboutOneHour;
            }

            // 1.5 hr - 18hr
            if (minutes < 1080)
            {
                // Math.Round on Decimal rounds half to even, so 150 minutes (2.5 hours) shows as 2
                // hours.
                return String.Format(Messages.TimeAgo_NHours, Math.Round((Decimal)(minutes / 60)).ToString());
            }

            // 18hr- 24hr
            if (minutes < 1440)
            {
                // 1080 to 1439 minutes uses the one-day message.
                return Messages.TimeAgo_OneDay;
            }

            // 24hr - 48hr
            if (minutes < 2880)
            {
                return Messages.TimeAgo_AboutOneDay;
            }
   
            // 2880 minutes gives 2 days; 3600 minutes (2.5 days) also rounds to 2 with
            // half-to-even.
            return String.Format(Messages.TimeAgo_NDays, Math.Round((Decimal)(minutes / 1440)).ToString());
        }
        
    }
}
