/*
 * Static helper that HTML-encodes a string through the ASP.NET server utility.
 */
using System.Text;
using System.Web;

namespace LANRINIX.EasySearchEngine.Utilities {
	public class Encoder {
		public static string Encode(string Value) {
			return new HttpApplication().Server.HtmlEncode(Value);
		}
	}
}
