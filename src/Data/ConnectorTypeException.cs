/*
 * Exception Search.Start throws when a search definition declares no connector type.
 */
using System;

namespace LANRINIX.EasySearchEngine.Data {
	public class ConnectorTypeException : Exception {
		public ConnectorTypeException(string message) : base(message) { }
		public ConnectorTypeException(string message, Exception innerException) : base(message, innerException) { }
	}
}
