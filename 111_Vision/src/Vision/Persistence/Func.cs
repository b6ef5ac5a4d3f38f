namespace Vision.Persistence
{
	/// <summary>
	/// Function taking one argument and returning a value
	/// </summary>
	public delegate TResult Func<T, TResult>(T arg);
}
