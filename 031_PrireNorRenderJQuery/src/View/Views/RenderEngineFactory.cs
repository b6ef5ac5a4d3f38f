/*
 * Builds a render engine for a given engine type, returning a RefeshRenderEngine when the static
 * flag is set and a plain RenderEngine otherwise.
 */
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.Model;

using Prirenor.Settings;

namespace PrireNor.Render.JQuery.View.Views
{
	/// <summary>
	/// Create a render engine
	/// </summary>
	public class RenderEngineFactory
	{
        /// <summary>
        /// Read once when the type initializes; only the exact setting value "1" gives true, so a
        /// missing or different value gives false.
        /// </summary>
        private static bool isRefreshActionEnabled = (CSettingsFactory.Settings["REFRESH_ACTION"] == "1" ? true : false);
		/// <summary>
		/// Get the specified render engine
		/// </summary>
		/// <param name="renderEngineType"></param>
		/// <returns></returns>
		public static IRenderEngine GetRenderEngine(RenderEngineType renderEngineType)
		{
            IRenderEngine result = null;
            isRefreshActionEnabled = true;
            
            if (isRefreshActionEnabled)
            {
                result = new RefeshRenderEngine(renderEngineType);
            }
            else
            {
                result = new RenderEngine(renderEngineType);
            }

            return result;
        }
	}
}
