/*
 * Lists the kinds of button the rendering model distinguishes.
 */
using PrireNor.Render.JQuery.Model.Controls;

namespace PrireNor.Render.JQuery.Model.Controls
{
	public enum ButtonType
	{
		SAVE,
		NEXT,
		BACK,
		CANCEL,
		CREATE,
		CLOSE,
		SAVERECORD
	}
}
