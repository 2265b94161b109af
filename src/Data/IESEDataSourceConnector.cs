/*
 * Contract for loaded connector classes: Connection sets the back reference and opens it, then
 * Search calls Execute for XML results.
 */
using System;
using System.Xml;

namespace LANRINIX.EasySearchEngine.Data {
	public interface IESEDataSourceConnector : IDisposable {
		Connection connection { get; set; }
		string ConnectorName { get; }
		void OpenConnection(Object[] dataSourceParameters);
		XmlDocument Execute (string searchType, Parameters parameters);
		void CloseConnection();
		void Dispose();
	}
}
