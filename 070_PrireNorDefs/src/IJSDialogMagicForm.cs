/*
 * Form contract with a single ProcessForm method, the same signature that IMagicForm declares.
 */
namespace PrireNor.Defs
{
	public interface IJSDialogMagicForm
	{
        void ProcessForm();
	}
}
