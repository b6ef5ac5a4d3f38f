/*
 * Resolves a requested view file under the vistas folder, answers 404 for any path that resolves
 * outside that folder, and otherwise executes the view in place.
 */
using System;
using System.IO;
using System.Web;

namespace PrireNor.UI.WFBiz
{
	public class CAnalisis : CSite
	{		
		public string sVista;
		public CAnalisis()
		{
		}

		public void DrawForm()
		{
			string sView = string.Concat("vistas/", this.A.ReadQF("fn",8, "CasosProducto.htm"));
			string sBase = Path.GetFullPath(Server.MapPath("vistas/"));
			// The trailing separator keeps a sibling folder that shares the prefix, such as
			// vistas2, from passing the StartsWith test.
			if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				sBase += Path.DirectorySeparatorChar;
			}
			string sFull = Path.GetFullPath(Server.MapPath(sView));
			if (!sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase))
			{
				throw new HttpException(404, "Not found");
			}
			Server.Execute(sView);
		}
	}
}
