/*
 * Exception Connection throws when no usable connector definition exists for a requested type.
 */
using System;

namespace LANRINIX.EasySearchEngine.Data {
	public class ConnectorNotFoundException : Exception {
		public ConnectorNotFoundException (string message) : base (message) { }
		public ConnectorNotFoundException (string message, Exception innerException) : base (message, innerException) { }
	}
}
