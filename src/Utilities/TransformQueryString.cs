/*
 * Turns a query string such as "a=1&b=2" into a QueryString document holding one Pair element per
 * pair, with name and value attributes, so Search can find values by XPath.
 */
using System;
using System.Xml;

namespace LANRINIX.EasySearchEngine.Utilities {
	public class TransformQueryString {
		public static XmlDocument QueryStringXml(string querystring) {
			XmlDocument qsXML = new XmlDocument();
			qsXML.LoadXml(@"<QueryString />");
			string[] pairs;
			char delimitOuter = '&';
			// Names and values are kept as written, with no URL decoding.
			string[] queryStringPairs = querystring.Split(delimitOuter);
			if (queryStringPairs.Length > 0) {
				char delimitInner = '=';
				foreach (string pair in queryStringPairs) {
					pairs = pair.Split(delimitInner);
					// Pieces without exactly one '=', such as "a" or "a=b=c", are dropped. "a="
					// keeps an empty value, and a repeated name adds several Pairs, of which
					// Search uses the first.
					if (pairs.Length == 2) {
						try {
							XmlElement node = qsXML.CreateElement("Pair");
							node.SetAttribute("name", pairs[0]);
							node.SetAttribute("value", pairs[1]);
							qsXML.DocumentElement.AppendChild(node);
						} catch (Exception e) {
							throw new TransformQueryStringException(e.Message, e);
						}
					}
				}
			}
			return qsXML;
		}
	}
}
