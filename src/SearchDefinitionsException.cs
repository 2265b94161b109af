/*
 * Exception Search raises when the search definitions cannot be loaded or a definition cannot be
 * read.
 */
using System;

namespace LANRINIX.EasySearchEngine {
	public class SearchDefinitionsException : Exception {
		public SearchDefinitionsException(string message) : base(message) { }
		public SearchDefinitionsException(string message, Exception innerException) : base (message, innerException) { }
	}
}
