namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Constant
{
    /// <summary>
    /// Posible values to represent of days in the week
    /// </summary>
    public enum WeekDayDefinition
    {
        /// <summary>
        /// Sunday is 1 and Saturday 7, while System.DayOfWeek has Sunday = 0, so converting between
        /// them needs a shift: (int)DayOfWeek.Monday + 1 = 2 = Mon.
        /// </summary>
        Sun = 1,
        Mon = 2,
        Tue = 3,
        Wed = 4,
        Thu = 5,
        Fri = 6,
        Sat = 7
    }
}
