/*
 * Mutable holder for a WebDAV path and URL, set and read through getter and setter pairs.
 */
namespace PrireNor.ContentManager {

	public class CWebDavConfiguration {
		private string path;
		private string url;

		public string getPath() {
			return path;
		}

		public void setPath(string path) {
			this.path = path;
		}

		public string getUrl() {
			return url;
		}

		public void setUrl(string url) {
			this.url = url;
		}
	}
}
