/*
 * Exception that carries an application name, a connector path and a numeric error code beside its
 * message, and exposes them through IDataSourceConnectorException. Each constructor takes one more
 * of these values than the one before it, and any value not given stays an empty string or zero.
 * Engine turns this exception into a plain one whose message includes Application, Message and
 * ErrorCode.
 */
using System;

namespace LANRINIX.EasySearchEngine.Data {
	public class DataSourceConnectorException : Exception, IDataSourceConnectorException {
		private string _application = string.Empty;
		private string _connectorPath = string.Empty;
		/// <summary>
		/// Zero when no code was supplied.
		/// </summary>
		private int _errorCode = 0;

		public DataSourceConnectorException(string message) : base (message) { }
		public DataSourceConnectorException(string message, string applicationName) : base (message) {
			_application = applicationName;
		}
		public DataSourceConnectorException(string message, string applicationName, string connectorPath) : base(message) {
			_application = applicationName;
			_connectorPath = connectorPath;
		}
		public DataSourceConnectorException(string message, string applicationName, string connectorPath, int errorCode) : base(message) {
			_application = applicationName;
			_connectorPath = connectorPath;
			_errorCode = errorCode;
		}
		/// <summary>
		/// Only this overload keeps an inner exception.
		/// </summary>
		public DataSourceConnectorException(string message, string applicationName, string connectorPath, int errorCode, Exception innerException) : base(message, innerException) {
			_application = applicationName;
			_connectorPath = connectorPath;
			_errorCode = errorCode;
		}
		public string Application {
			get {
				return _application;
			}
		}

		public string ConnectorPath {
			get {
				return _connectorPath;
			}
		}

		public int ErrorCode {
			get {
				return _errorCode;
			}
		}
	}
}
