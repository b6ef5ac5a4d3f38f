using PrireNor.PL.Entities.Validations.Advise.VisitorFormatter;

namespace PrireNor.PL.Entities.Validations.Advise
{
	/// <summary>
	/// Contratc for anything which is might have errors or could hold potential messages.
	/// </summary>
	public interface IAdvise
	{
		/// <summary>
		/// Gets or sets the unique identification for this instance.
		/// </summary>
		string Id { get; set; }

		/// <summary>
		/// Gest or sets the name for this instance.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Gest or sets the description for this instance.
		/// </summary>
		string Description { get; set; }

		/// <summary>
		/// Gets or sets the reference database row. 
		/// </summary>
		object TableRow  { get; set; }

		/// <summary>
		/// Gets or sets the inner advise, which represents any error or lower level message.
		/// </summary>
		IAdvise InnerAdvise      { get; set;}

		/// <summary>
		///	Gets the type of the advise.
		/// </summary>
		EAdviseType AdviseType { get; }

		/// <summary>
		///	Gets or sets where the advise should be showed.
		/// </summary>
		EAdviseShowIn AdviseShowIn { get; set;}

		/// <summary>
		/// This method should return the lower level error imbeded in 
		/// the advise, in case that no inner advise was found the method should
		/// return the same instance.
		/// </summary>
		IAdvise GetbaseAdvise();

		/// <summary>
		/// This method should return a representation of all the stack of advise imbeded
		/// within the CURRENT instance object.
		/// </summary>
		string GetStackDescription();

		/// <summary>
		/// Contract for implementing visitor pattern, the classes which implement IAdvise
		/// must define if they have inner error to be visited too or not.
		/// </summary>
		void Accept(IVistor vistor);
	}
}
