namespace PrireNor.Globalization.TimeZone
{
	// <summary>
	// What OlsonTimeZone.Check finds for a wall-clock time in a zone.
	// </summary>
	public enum TimeCheckResult
	{
		// <summary>
		// The time exists exactly once in the zone.
		// </summary>
		Valid,
		// <summary>
		// The time is before OlsonTimeZone.MinTime.
		// </summary>
		LessThanUnixMin,
		// <summary>
		// The time is after OlsonTimeZone.MaxTime.
		// </summary>
		GreaterThanUnixMax,
		// <summary>
		// The clocks were set back over this time, so it happened twice.
		// </summary>
		InFallBackRange,
		// <summary>
		// The clocks were set forward over this time, so it never happened.
		// </summary>
		InSpringForwardGap
	}
}
