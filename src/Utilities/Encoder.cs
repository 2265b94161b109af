using System.Text;
using System.Web;

namespace LANRINIX.EasySearchEngine.Utilities {
	public class Encoder {
		public static string Encode(string Value) {
			// Builds a throwaway HttpApplication only to reach HtmlEncode.
			HttpApplication hA = new HttpApplication();
			HttpServerUtility tmp = hA.Server;
			return tmp.HtmlEncode(Value);
		}
	}
}
