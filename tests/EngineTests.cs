/*
 * Exercises the search engine end to end through definition files written to a temp folder and a
 * recording plug-in connector, then checks smaller pieces directly. Each engine test builds an
 * Engine with Definitions.Engine, runs StartSearch with a search type and a query string, and
 * inspects RecordingConnector.Last, the connector most recently constructed on the test's thread,
 * to see what OpenConnection and Execute received. A SearchComplete handler captures the raised
 * document so it can be compared by reference with the connector's own result. The remaining tests
 * cover Connection without an Engine, query string parsing, HTML encoding and Parameters lookups.
 */
using System;
using System.IO;
using System.Xml;
using LANRINIX.EasySearchEngine.Data;
using LANRINIX.EasySearchEngine.Utilities;
using Xunit;

namespace LANRINIX.EasySearchEngine.Tests {
	public class EngineTests {
		//********************
		// Engine
		//********************

		[Fact]
		public void SearchHandsConnectorSettingsAndParametersAndRaisesItsResults() {
			Engine engine = Definitions.Engine("people",
				"ConnectorType='recording' Server='srv' Database='db' UserID='usr' Password='pwd' Application='app' Command='FindPeople' commandType='StoredProcedure'><Parameters><!-- who to find -->" +
				"<Parameter parameterName='@name' parameterType='varchar' maxLength='50' isRequired='true' direction='in' queryStringName='name' />" +
				"<Parameter parameterName='@city' parameterType='char' maxLength='20' isRequired='false' direction='both' queryStringName='city' />" +
				"</Parameters>");
			XmlDocument received = null;
			// The assertions expect this handler to have run before StartSearch returns, so
			// received already holds the raised document.
			engine.SearchComplete += (sender, args) => received = args.SearchResults;

			engine.StartSearch("people", "name=smith&city=leeds");

			RecordingConnector connector = RecordingConnector.Last;
			Assert.Same(connector.Result, received);
			Assert.Equal("people", connector.SearchType);
			// OpenParameters holds, in order, a value expected to be 2, the ConnectionData built
			// from the Connection attributes, and the connector's child nodes from connectors.xml,
			// checked below as the Option element.
			Assert.Equal(2, connector.OpenParameters[0]);
			ConnectionData data = (ConnectionData)connector.OpenParameters[1];
			Assert.Equal(new[] { "srv", "db", "usr", "pwd", "app", "FindPeople" }, new[] { data.Server, data.Database, data.Username, data.Password, data.Application, data.Command });
			Assert.Equal(CommandType.StoredProcedure, data.CommandType);
			// ServerAtOpen is read inside OpenConnection, so this requires the connection property
			// to be set before OpenConnection is called.
			Assert.Equal("srv", connector.ServerAtOpen);
			Connection connection = connector.connection;
			Assert.Equal(new[] { "srv", "db", "usr", "pwd", "app", "FindPeople" }, new[] { connection.Server, connection.Database, connection.Username, connection.Password, connection.Application, connection.Command });
			Assert.Equal(CommandType.StoredProcedure, connection.CommandType);
			Assert.Equal("Option", ((XmlNodeList)connector.OpenParameters[2])[0].Name);

			Assert.Equal(2, connector.Parameters.Count);
			Parameter name = connector.Parameters.Item(0);
			// SearchValue "smith" comes from matching queryStringName='name' against name=smith in
			// the query string.
			Assert.Equal(new object[] { "@name", "varchar", 50, true, Parameter.ParameterDirection.In, "name", "smith" }, new object[] { name.Name, name.Type, name.Length, name.Required, name.Direction, name.SearchTerm, name.SearchValue });
			Parameter city = connector.Parameters.Item("@city");
			Assert.Equal(new object[] { "char", 20, false, Parameter.ParameterDirection.Both, "leeds" }, new object[] { city.Type, city.Length, city.Required, city.Direction, city.SearchValue });
		}

		[Fact]
		public void SearchErrorsSurfaceAsTheirOwnExceptions() {
			// Apart from "failing", these connector types are either absent from connectors.xml or
			// lack its location, namespace or className attribute.
			Engine engine = Definitions.Engine(
				"noconnector", "ConnectorType='nosuch'>",
				"nolocation", "ConnectorType='nolocation'>",
				"nonamespace", "ConnectorType='nonamespace'>",
				"noclass", "ConnectorType='noclass'>",
				"failing", "ConnectorType='failing' Application='PeopleDb'>");

			// "unknown" has no Definition at all.
			Assert.Throws<ConnectorTypeException>(() => engine.StartSearch("unknown", "a=1"));
			Assert.Throws<ConnectorNotFoundException>(() => engine.StartSearch("noconnector", "a=1"));
			Assert.Throws<ConnectorNotFoundException>(() => engine.StartSearch("nolocation", "a=1"));
			Assert.Throws<ConnectorNotFoundException>(() => engine.StartSearch("nonamespace", "a=1"));
			Assert.Throws<ConnectorNotFoundException>(() => engine.StartSearch("noclass", "a=1"));
			// FailingConnector throws a DataSourceConnectorException naming PeopleDb and 42; the
			// test expects exactly Exception, with both values in its message.
			Exception failed = Assert.Throws<Exception>(() => engine.StartSearch("failing", "a=1"));
			Assert.Contains("PeopleDb", failed.Message);
			Assert.Contains("42", failed.Message);

			string folder = Definitions.Folder();
			string broken = Path.Combine(folder, "searches.xml");
			// An unclosed root makes the file unreadable XML; constructing the Engine below still
			// succeeds, and the error appears only on StartSearch.
			File.WriteAllText(broken, "<Definitions>");
			engine = new Engine(Definitions.WriteConnectors(folder), broken);
			Assert.Throws<SearchDefinitionsException>(() => engine.StartSearch("people", "a=1"));
		}

		[Fact]
		public void UnreadableDefinitionValuesFallBackToDefaults() {
			// Every value here is unreadable: an unknown commandType, a non-numeric maxLength, a
			// non-boolean isRequired and an unknown direction.
			Engine engine = Definitions.Engine("odd",
				"ConnectorType='recording' commandType='Query'><Parameters>" +
				"<Parameter parameterName='@a' maxLength='ten' isRequired='yes' direction='sideways' queryStringName='absent' />" +
				"</Parameters>");

			// The query string has no "absent" key, so @a gets no search value.
			engine.StartSearch("odd", "present=1");

			RecordingConnector connector = RecordingConnector.Last;
			Assert.Equal(CommandType.Text, connector.connection.CommandType);
			Parameter a = Assert.Single(connector.Parameters.Items());
			// Expected fallbacks: length 0, not required, direction None and an empty value.
			Assert.Equal(new object[] { "@a", 0, false, Parameter.ParameterDirection.None, "" }, new object[] { a.Name, a.Length, a.Required, a.Direction, a.SearchValue });
		}

		//********************
		// Connection
		//********************

		[Fact]
		public void ConnectionUsedDirectlyOpensAndClosesItsConnector() {
			Connection connection = new Connection(Definitions.WriteConnectors(Definitions.Folder()));
			connection.CreateConnector("recording");
			// Server is set after CreateConnector and still reaches OpenConnection's
			// ConnectionData, so that data is built at Open.
			connection.Server = "direct";

			connection.Open();
			connection.Close();

			RecordingConnector connector = RecordingConnector.Last;
			Assert.Equal("direct", ((ConnectionData)connector.OpenParameters[1]).Server);
			Assert.Equal("recording", connection.ConnectorName);
			Assert.True(connector.Closed);
		}

		//********************
		// Utilities and Parameters
		//********************

		[Fact]
		public void QueryStringKeepsOnlyPairsWithOneEqualsSign() {
			// "b" has no equals sign and "c=d=e" has two, so only a=1 survives.
			XmlDocument xml = TransformQueryString.QueryStringXml("a=1&b&c=d=e");

			Assert.Equal("<QueryString><Pair name=\"a\" value=\"1\" /></QueryString>", xml.OuterXml);
		}

		[Fact]
		public void EncoderAndDecoderRoundTripHtml() {
			string encoded = Encoder.Encode("<a href=\"x\">&");

			Assert.Equal("&lt;a href=&quot;x&quot;&gt;&amp;", encoded);
			Assert.Equal("<a href=\"x\">&", Decoder.Decode(encoded));
		}

		[Fact]
		public void ParametersIgnoreUnknownNamesAndIndexes() {
			Parameters parameters = new Parameters();
			parameters.Add(new Parameter { Name = "@a" });

			// Index 5 is out of range for a one-item list; the test expects no exception and no
			// removal.
			parameters.Remove(5);

			Assert.Null(parameters.Item("@b"));
			Assert.Single(parameters.Items());
		}
	}
}
