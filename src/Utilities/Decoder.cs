/*
 * Static helper that HTML-decodes a string through the ASP.NET server utility.
 */
using System.Text;
using System.Web;

namespace LANRINIX.EasySearchEngine.Utilities {
	public class Decoder {
		public static string Decode(string Value) {
			return new HttpApplication().Server.HtmlDecode(Value);
		}
	}
}
