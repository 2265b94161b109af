/*
 * Exception TransformQueryString raises, wrapping the XML error, when a pair cannot become an
 * element.
 */
using System;

namespace LANRINIX.EasySearchEngine {
	public class TransformQueryStringException : Exception {
		public TransformQueryStringException(string message) : base(message) { }
		public TransformQueryStringException(string message, Exception innerException) : base(message, innerException) { }
	}
}
