/*
 * Reads connector definitions from an XML file, loads the connector class named there for a
 * requested type from an assembly, and hands it the settings kept in a ConnectionData struct. The
 * constructor loads the XML. CreateConnector must succeed before Open, Close, ConnectorName or
 * DataConnector are used, because they all read the connector field, which is null until then.
 * Open packs the settings, a count and any child nodes of the matched definition into an object
 * array, and passes that array to the connector along with a reference back to this object.
 * Dispose releases the connector and drops the definitions.
 */
using System;
using LANRINIX.EasySearchEngine.Data;
using System.Xml;
using System.Reflection;

namespace LANRINIX.EasySearchEngine.Data {
	public class Connection : IDisposable {
		//********************
		// Fields
		//********************

		private const string _XPATH_ = "//DataSourceConnectors/Connector";

		/// <summary>
		/// Holds every setting; the properties below read and write this field directly, so their
		/// changes stay in it rather than in a copy.
		/// </summary>
		private ConnectionData _connectionData = new ConnectionData();
		/// <summary>
		/// Null until CreateConnector succeeds.
		/// </summary>
		private IESEDataSourceConnector _connector = null;
		/// <summary>
		/// Child nodes of the matched Connector element, when it has any; Open passes them to the
		/// connector.
		/// </summary>
		private XmlNodeList _connectorUserNode = null;
		private XmlDocument _definitions = new XmlDocument();

		//********************
		// Constructor/Destructor
		//********************

		public Connection (string definitionPath) {
			try {
				// Any load failure, such as a missing file or malformed XML, propagates to the
				// caller.
				_definitions.Load(definitionPath);
			} catch (Exception e) {
				throw e;
			}
		}

		//********************
		// Properties
		//********************

		public string ConnectorName {
			get {
				// Reads from the loaded connector, so CreateConnector must run first.
				return _connector.ConnectorName;
			}
		}

		public string Server {
			get {
				return _connectionData.Server;
			}
			set {
				_connectionData.Server = value;
			}
		}

		public string Database {
			get {
				return _connectionData.Database;
			}
			set {
				_connectionData.Database = value;
			}
		}

		public string Username {
			get {
				return _connectionData.Username;
			}
			set {
				_connectionData.Username = value;
			}
		}

		public string Password {
			get {
				return _connectionData.Password;
			}
			set {
				_connectionData.Password = value;
			}
		}

		public string Application {
			get {
				return _connectionData.Application;
			}
			set {
				_connectionData.Application = value;
			}
		}

		public string Command {
			get {
				return _connectionData.Command;
			}
			set {
				_connectionData.Command = value;
			}
		}

		public IESEDataSourceConnector DataConnector {
			get {
				return _connector;
			}
		}

		public CommandType CommandType {
			get {
				return _connectionData.CommandType;
			}
			set {
				_connectionData.CommandType = value;
			}
		}

		public int CommandTimeout {
			get {
				return _connectionData.CommandTimeout;
			}
			set {
				_connectionData.CommandTimeout = value;
			}
		}

		public ReturnType DataReturnType {
			get {
				return _connectionData.DataReturnType;
			}
			set {
				_connectionData.DataReturnType = value;
			}
		}

		//********************
		// Public Methods
		//********************

		public void Open () {
			// Slot 0 counts the filled slots after it: 1 when only the settings are passed, 2 when
			// the definition's child nodes follow in slot 2. Without child nodes, slot 2 stays
			// null.
			Object[] dataSourceParameters = new Object[3];
			// Storing the struct in an object array boxes a copy, so property changes made after
			// this line do not reach the connector for this call.
			dataSourceParameters[1] = _connectionData;
			if (_connectorUserNode != null){
				dataSourceParameters[2] = _connectorUserNode;
				dataSourceParameters[0] = 2;
			} else {
				dataSourceParameters[0] = 1;
			}
			// Set before OpenConnection runs, so the connector already holds the reference while
			// it opens.
			_connector.connection = this;
			try {
				_connector.OpenConnection(dataSourceParameters);
			} catch (DataSourceConnectorException dsce) {
				throw dsce;
			}
		}

		public void Close () {
			_connector.CloseConnection();
		}

		/// <summary>
		/// Finds and creates the connector for the given type. Calling it again replaces the
		/// connector reference without disposing the earlier one.
		/// </summary>
		public void CreateConnector (string connectorType) {
			LoadConnector(connectorType);
		}

		public void Dispose () {
			// Acts only when a connector exists. After it runs the definitions are gone, so
			// CreateConnector cannot look up a type again.
			if (_connector != null) {
				_connector.Dispose();
				_connector = null;
				_connectorUserNode = null;
				_definitions = null;
			}
		}

		//********************
		// Private Methods
		//********************

		private void LoadConnector (string connectorType) {
			string connectorLocation = string.Empty;
			string connectorNamespace = string.Empty;
			string connectorName = string.Empty;
			// Matches the first Connector element whose type attribute equals connectorType
			// exactly; the XPath comparison is case-sensitive, unlike the attribute names read
			// below.
			string xpath = @"//DataSourceConnectors/Connector[@type='" + connectorType + "']";

			XmlNode definition = _definitions.SelectSingleNode(xpath);
			Assembly connectorAssembly = null;

			if (definition != null) {
				XmlAttributeCollection attCollect = definition.Attributes;
				foreach (XmlAttribute Att in attCollect) {
					// Attribute names match case-insensitively, so ClassName and classname both
					// count. Unknown attributes are ignored, and a repeated name keeps its last
					// value.
					switch (Att.Name.ToLower()){
						case "location":
							connectorLocation = Att.Value;
							break;
						case "namespace":
							connectorNamespace = Att.Value;
							break;
						case "classname":
							connectorName = Att.Value;
							break;
					}
				}

				// All three values must be non-empty; an attribute that is present but empty
				// counts as missing.
				if (!(connectorLocation.Equals(string.Empty)) && !(connectorNamespace.Equals(string.Empty)) && (!(connectorName.Equals(string.Empty)))) {
					try {
						connectorAssembly = Assembly.LoadFrom(connectorLocation);
						// The type name is the namespace, a dot and the class name, e.g.
						// My.Connectors + SqlConnector gives My.Connectors.SqlConnector. The cast
						// throws if the created type does not implement IESEDataSourceConnector.
						_connector = (IESEDataSourceConnector)connectorAssembly.CreateInstance(connectorNamespace + "." + connectorName);
					} catch (Exception e) {
						throw e;
					}
				} else {
					throw new ConnectorNotFoundException("The definition for \"" + connectorType + "\" is missing required info.");
				}

				// ChildNodes includes every child node, not only elements.
				if (definition.HasChildNodes) {
					_connectorUserNode = definition.ChildNodes;
				}

			} else {
				throw new ConnectorNotFoundException("No definition for \"" + connectorType + "\" found.");
			}
		}
	}

	/// <summary>
	/// Value type holding the settings a connector receives; it is copied on assignment and when
	/// boxed.
	/// </summary>
	public struct ConnectionData {
		//********************
		// Fields
		//********************

		private string _server;
		private string _database;
		private string _username;
		private string _password;
		private string _application;
		private string _command;
		private CommandType _commandType;
		private int _commandTimeout;
		private ReturnType _returnType;

		//********************
		// Properties
		//********************

		public string Server {
			get {
				return _server;
			}
			set {
				_server = value;
			}
		}

		public string Database {
			get {
				return _database;
			}
			set {
				_database = value;
			}
		}

		public string Username {
			get {
				return _username;
			}
			set {
				_username = value;
			}
		}

		public string Password {
			get {
				return _password;
			}
			set {
				_password = value;
			}
		}

		public string Application {
			get {
				return _application;
			}
			set {
				_application = value;
			}
		}

		public string Command {
			get {
				return _command;
			}
			set {
				_command = value;
			}
		}

		public CommandType CommandType {
			get {
				return _commandType;
			}
			set {
				_commandType = value;
			}
		}

		public int CommandTimeout {
			get {
				return _commandTimeout;
			}
			set {
				_commandTimeout = value;
			}
		}

		public ReturnType DataReturnType {
			get {
				return _returnType;
			}
			set {
				_returnType = value;
			}
		}
	}
}
