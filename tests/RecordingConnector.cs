using System;
using System.IO;
using System.Xml;
using LANRINIX.EasySearchEngine.Data;

namespace LANRINIX.EasySearchEngine.Tests {
	/// <summary>
	/// The caller's plug-in in these tests: records what the library hands it, and answers Execute
	/// with a document naming the search type.
	/// </summary>
	public class RecordingConnector : IESEDataSourceConnector {
		[ThreadStatic]
		public static RecordingConnector Last;

		public Object[] OpenParameters;
		public string ServerAtOpen;
		public string SearchType;
		public Parameters Parameters;
		public XmlDocument Result;
		public bool Closed;

		public RecordingConnector() {
			Last = this;
		}

		public Connection connection { get; set; }

		public string ConnectorName {
			get {
				return "recording";
			}
		}

		public void OpenConnection(Object[] dataSourceParameters) {
			OpenParameters = dataSourceParameters;
			ServerAtOpen = connection.Server;
		}

		public virtual XmlDocument Execute(string searchType, Parameters parameters) {
			SearchType = searchType;
			Parameters = parameters;
			Result = new XmlDocument();
			Result.LoadXml("<Results type=\"" + searchType + "\" />");
			return Result;
		}

		public void CloseConnection() {
			Closed = true;
		}

		public void Dispose() { }
	}

	/// <summary>
	/// A plug-in whose data source reports an error.
	/// </summary>
	public class FailingConnector : RecordingConnector {
		public override XmlDocument Execute(string searchType, Parameters parameters) {
			throw new DataSourceConnectorException("no route", "PeopleDb", "here", 42);
		}
	}

	/// <summary>
	/// Writes a connectors definitions file naming this test assembly, and a search definitions
	/// file, into a fresh temp folder.
	/// </summary>
	static class Definitions {
		public const string Connectors =
			"<Connector type='recording' location='{0}' namespace='LANRINIX.EasySearchEngine.Tests' className='RecordingConnector'><Option name='x' /></Connector>" +
			"<Connector type='failing' location='{0}' namespace='LANRINIX.EasySearchEngine.Tests' className='FailingConnector' />" +
			"<Connector type='nolocation' namespace='LANRINIX.EasySearchEngine.Tests' className='RecordingConnector' />" +
			"<Connector type='nonamespace' location='{0}' className='RecordingConnector' />" +
			"<Connector type='noclass' location='{0}' namespace='LANRINIX.EasySearchEngine.Tests' />";

		public static string Folder() {
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static string WriteConnectors(string folder) {
			string path = Path.Combine(folder, "connectors.xml");
			File.WriteAllText(path, "<DataSourceConnectors>" + string.Format(Connectors, typeof(RecordingConnector).Assembly.Location) + "</DataSourceConnectors>");
			return path;
		}

		/// <summary>
		/// Each pair is a search type and the rest of its Connection element after "&lt;Connection ":
		/// its attributes, then "&gt;" and its children.
		/// </summary>
		public static Engine Engine(params string[] typeAndConnection) {
			string folder = Folder();
			string xml = "<Definitions>";
			for (int i = 0; i < typeAndConnection.Length; i += 2) {
				xml += "<Definition Type='" + typeAndConnection[i] + "'><Connection " + typeAndConnection[i + 1] + "</Connection></Definition>";
			}
			string searches = Path.Combine(folder, "searches.xml");
			File.WriteAllText(searches, xml + "</Definitions>");
			return new Engine(WriteConnectors(folder), searches);
		}
	}
}
