namespace PrireNor.PL.Entities.Validations.Advise
{
	/// <summary>
	/// Represents the <see cref="ShowAdviseReportDelegate"/> signature
	/// </summary>
	public delegate void ShowAdviseReportDelegate(AdviseDictionary adviseList);
}
