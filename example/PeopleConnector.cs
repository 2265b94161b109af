// Stand-in for a real data-source connector: there is no data source here, so it answers each
// search with a document built from the settings and parameters that the engine hands it.
using System;
using System.Xml;
using LANRINIX.EasySearchEngine.Data;

namespace LANRINIX.EasySearchEngine.Example {
	/// <summary>
	/// The plug-in named in connectors.xml. Execute returns the command, the connection settings and
	/// each parameter's name and value as the result document.
	/// </summary>
	public class PeopleConnector : IESEDataSourceConnector {
		//********************
		// Fields
		//********************

		private ConnectionData _connectionData;

		//********************
		// Properties
		//********************

		public Connection connection { get; set; }

		public string ConnectorName {
			get {
				return "PeopleConnector";
			}
		}

		//********************
		// Public Methods
		//********************

		public void OpenConnection(Object[] dataSourceParameters) {
			_connectionData = (ConnectionData)dataSourceParameters[1];
		}

		public XmlDocument Execute(string searchType, Parameters parameters) {
			XmlDocument results = new XmlDocument();
			XmlElement root = results.CreateElement("Results");
			root.SetAttribute("searchType", searchType);
			root.SetAttribute("command", _connectionData.Command);
			root.SetAttribute("commandType", _connectionData.CommandType.ToString());
			root.SetAttribute("server", _connectionData.Server);
			root.SetAttribute("database", _connectionData.Database);
			foreach (Parameter parameter in parameters.Items()) {
				XmlElement node = results.CreateElement("Parameter");
				node.SetAttribute("name", parameter.Name);
				node.SetAttribute("value", parameter.SearchValue);
				root.AppendChild(node);
			}
			results.AppendChild(root);
			return results;
		}

		public void CloseConnection() { }

		public void Dispose() { }
	}
}
