/*
 * Lists the two render engine kinds: jQuery and XML.
 */
namespace PrireNor.Render.JQuery.View {
	public enum RenderEngineType {
		JQUERY,
		XML
	}
}
