using System.Text;
using System.Web;

namespace LANRINIX.EasySearchEngine.Utilities {
	public class Decoder {
		public static string Decode(string Value) {
			// Builds a throwaway HttpApplication only to reach HtmlDecode.
			HttpApplication hA = new HttpApplication();
			HttpServerUtility tmp = hA.Server;
			return tmp.HtmlDecode(Value);
		}
	}
}
