/*
 * Read-only details a connector error reports: application, connector path and error code.
 */
namespace LANRINIX.EasySearchEngine.Data {
	public interface IDataSourceConnectorException {
		string Application { get; }
		string ConnectorPath { get; }
		int ErrorCode { get; }
	}
}
