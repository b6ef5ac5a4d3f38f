using PrireNor.Defs.Templates;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.Rules.Templates.DA;

namespace PrireNor.Rules.Templates
{
	/// <summary>
	/// This class contains the services for eval the template bindings
	/// </summary>

public class CTemplateBindingManager
{
    #region Methods
    /// <summary>
    /// THis method loads a letter binding of the database
    /// </summary>
    /// <param name="idLetterBinding">Id of the Letter binding</param>
    /// <param name="idBaseEntity">Entityid base</param>
    /// <returns>the generated Letter binding objecty</returns>
    public static CLetterBinding getLetterBinding(int idLetterBinding, int idBaseEntity)
    {
        // The binding is loaded from the database by id, and the base entity id is passed through
        // to the new CLetterBinding.
        return new CLetterBinding(CLetterBindingDA.LoadLetterBinding(idLetterBinding), idBaseEntity);
    }
    #endregion
}
}
