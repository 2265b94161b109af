/*
 * Runs one search. It reads a search definitions XML keyed by search type, picks the connector,
 * copies the connection attributes into a Connection, opens it, builds Parameters by matching
 * defined parameters against the parsed query string, executes, and raises SearchCompleted with
 * the result. LoadConnectionDefinitions and LoadSearchDefinitions must both run before Start,
 * which uses the Connection and the document they fill. Definition problems surface as
 * SearchDefinitionsException and a missing connector type as ConnectorTypeException; other errors
 * propagate unchanged. The search type goes into each XPath through XPathLiteral, so quotes in it
 * cannot break the expression.
 */
using System;
using System.Xml;
using LANRINIX.EasySearchEngine.Data;

namespace LANRINIX.EasySearchEngine {
	class Search : IDisposable {
		//********************
		// Fields
		//********************

		private string _searchType = string.Empty;
		private string _searchParameters = string.Empty;
		private string _connectionDefinitionsPath = string.Empty;
		/// <summary>
		/// Created by LoadConnectionDefinitions; null until then.
		/// </summary>
		private Connection connection = null;
		/// <summary>
		/// Filled by LoadSearchDefinitions; loading again replaces its whole contents.
		/// </summary>
		private XmlDocument _searchDefinitions = new XmlDocument();

		//********************
		// Events Delegates & Declarations
		//********************

		public event SearchCompleteHandler SearchCompleted;

		//********************
		// Properties
		//********************

		public string SearchType {
			get { 
				return _searchType; 
			}
			set { 
				_searchType = value; 
			}
		}

		public string SearchParameters {
			get { 
				return _searchParameters; 
			}
			set { 
				_searchParameters = value; 
			}
		}

		public string ConnectionDefinitionsPath {
			get {
				return _connectionDefinitionsPath;
			}
		}

		//********************
		// Public Methods
		//********************

		public void LoadConnectionDefinitions (string definitionsPath) {
			_connectionDefinitionsPath = definitionsPath;
			try {
				// Makes a fresh Connection, which loads the connector definitions immediately; the
				// previous Connection is not disposed.
				connection = new Connection(_connectionDefinitionsPath);
			} catch (Exception e) {
				throw e;
			}
		}

		public void LoadSearchDefinitions(string definitionsPath) {
			try {
				_searchDefinitions.Load(definitionsPath);
			}
			catch (Exception e) {
				// Keeps the load error as the inner exception.
				throw new SearchDefinitionsException(e.Message, e);
			}
		}

		public void Start() {
			// Empty when this search type has no definition, when its Connection has no
			// ConnectorType attribute, or when that attribute is empty.
			string connectorType = GetConnectorType();
			XmlDocument results = null;
			if (!(connectorType.Equals(""))) {
				try {
					connection.CreateConnector(connectorType);
				} catch (ConnectorNotFoundException cnfe) {
					throw cnfe;
				} catch (Exception e) {
					throw e;
				}
			} else {
				throw new ConnectorTypeException("Connector type declaration is missing for search type \"" + _searchType + "\"");
			}
			// Settings must be copied in before Open, because Open passes a snapshot of them to
			// the connector.
			try {
				LoadConnectionData();
			} catch (SearchDefinitionsException sde) {
				throw sde;
			}
			try {
				connection.Open();
			} catch (DataSourceConnectorException dsce) {
				throw dsce; 
			} catch (Exception e) {
				throw e;
			}
			try {
				// Parameters are built only after the connection opens, so query-string or
				// definition errors surface after the open.
				results = connection.DataConnector.Execute(_searchType, GetSearchParameters());
			} catch (DataSourceConnectorException dsce) {
				throw dsce;
			} catch (Exception e) {
				throw e;
			}
			// Raised on the calling thread; the connection stays open until Dispose closes it.
			OnSearchCompleted(results);
		}

		private void LoadConnectionData() {
			// For search type "books" this gives
			// //Definitions/Definition[@Type='books']/Connection; the first match is used.
			string xpath = @"//Definitions/Definition[@Type=" + XPathLiteral(_searchType) + "]/Connection";
			XmlNode connectionNode = _searchDefinitions.SelectSingleNode(xpath);

			if (connectionNode == null) {
				throw new SearchDefinitionsException("No Connection node found for search type \"" + _searchType + "\"");
			}

			XmlAttributeCollection connectionAtts = connectionNode.Attributes;
			try {
				if (connectionAtts != null) {
					foreach (XmlAttribute att in connectionAtts) {
						// Names match case-insensitively; unknown attributes, ConnectorType
						// included, are skipped. CommandTimeout and DataReturnType are never set
						// here, so they keep their defaults, 0 and Recordset.
						switch (att.Name.ToLower()) {
							case "server":
								connection.Server = att.Value;
								break;
							case "database":
								connection.Database = att.Value;
								break;
							case "userid":
								connection.Username = att.Value;
								break;
							case "password":
								connection.Password = att.Value;
								break;
							case "command":
								connection.Command = att.Value;
								break;
							case "application":
								connection.Application = att.Value;
								break;
							case "commandtype":
								// An unrecognised value leaves CommandType unchanged, which is
								// Text unless an earlier attribute set it.
								switch (att.Value.ToLower()) {
									case "storedprocedure":
										connection.CommandType = CommandType.StoredProcedure;
										break;
									case "text":
										connection.CommandType = CommandType.Text;
										break;
									case "tabledirect":
										connection.CommandType = CommandType.TableDirect;
										break;
								}
								break;
						}
					}
				}
				else {
					throw new SearchDefinitionsException("Connection node for search type \"" + _searchType + "\" is either missing or does not contain any attributes.");
				}
			} catch (Exception e) {
				// Every failure inside the try, including the SearchDefinitionsException thrown
				// above, is wrapped again with the same message.
				throw new SearchDefinitionsException(e.Message, e);
			}
		}

		private string GetConnectorType() {
			// Selects the attribute node itself, so its Value is the connector type string.
			string xpath = @"//Definitions/Definition[@Type=" + XPathLiteral(_searchType) + "]/Connection/@ConnectorType";
			string cType = string.Empty;
			XmlNode ctNode = _searchDefinitions.SelectSingleNode(xpath);
			if (ctNode != null) {
				cType = ctNode.Value;
			}
			return cType;
		}

		private Parameters GetSearchParameters (){
			Parameters sParams = new Parameters();
			// Parsed before the definition is checked, so its errors surface even when no
			// parameters are defined, and they are not wrapped as SearchDefinitionsException.
			XmlDocument SearchStringXml = Utilities.TransformQueryString.QueryStringXml(_searchParameters);
			string xpath = @"//Definitions/Definition[@Type=" + XPathLiteral(_searchType) + "]/Connection/Parameters";
			XmlNode pNode = _searchDefinitions.SelectSingleNode(xpath);
			// Without a Parameters node, the list is returned empty.
			if (pNode != null){
				XmlNodeList pNodeList = pNode.ChildNodes;
				try {
					Parameter parameter;
					foreach (XmlNode n in pNodeList) {
						// Comments and other non-element children define no parameter.
						if (n.NodeType != XmlNodeType.Element) {
							continue;
						}
						parameter = new Parameter();
						XmlAttributeCollection pAtts = n.Attributes;
						foreach (XmlAttribute att in pAtts) {
							switch (att.Name.ToLower()) {
								case "parametername":
									parameter.Name = att.Value;
									break;
								case "parametertype":
									parameter.Type = att.Value;
									break;
								case "maxlength":
									try {
										// "20" gives 20; a non-numeric or out-of-range value such
										// as "abc" gives 0.
										parameter.Length = Int32.Parse(att.Value);
									} catch (Exception) {
										parameter.Length = 0;
									}
									break;
								case "querystringname":
									parameter.SearchTerm = att.Value;
									// Looks up the pair by the definition's QueryStringName, e.g.
									// QueryStringName="q" with the query "q=cats" gives
									// SearchValue "cats".
									xpath = @"//QueryString/Pair[@name='" + parameter.SearchTerm + "']/@value";
									XmlNode qsNode = SearchStringXml.SelectSingleNode(xpath);
									if (qsNode == null) {
										// The query string lacks the value: SearchValue stays
										// empty and the next attribute is read.
										continue;
									}
									parameter.SearchValue = qsNode.Value;
									break;
								case "isrequired":
									try {
										// Boolean.Parse accepts "true" or "false" in any case; any
										// other value gives false.
										parameter.Required = Boolean.Parse(att.Value);	
									} catch (Exception) {
										parameter.Required = false;
									}
									break;
								case "direction":
									// Matching is case-insensitive; any other value, empty
									// included, gives None.
									if (att.Value.ToLower().Equals("in")) {
										parameter.Direction = Parameter.ParameterDirection.In;
									} else if (att.Value.ToLower().Equals("out")) {
										parameter.Direction = Parameter.ParameterDirection.Out;
									} else if (att.Value.ToLower().Equals("both")) {
										parameter.Direction = Parameter.ParameterDirection.Both;
									} else {
										parameter.Direction = Parameter.ParameterDirection.None;
									}
									break;
							}
						}
						// Added even when no attribute matched, so every element child yields one
						// Parameter.
						sParams.Add(parameter);
					}
				} catch (Exception e) {
					throw new SearchDefinitionsException(e.Message, e);
				}
			}
			return sParams;
		}

		/// <summary>
		/// Quotes a value as an XPath string literal. Null becomes ''. A value with no apostrophe
		/// goes in single quotes, and one with apostrophes but no double quotes goes in double
		/// quotes. Otherwise the value is split at each apostrophe into concat pieces, e.g. a'b"c
		/// gives concat('a',"'",'b"c').
		/// </summary>
		private static string XPathLiteral(string value) {
			if (value == null) value = string.Empty;
			if (value.IndexOf('\'') < 0) return "'" + value + "'";
			if (value.IndexOf('"') < 0) return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		private void OnSearchCompleted(XmlDocument results) {
			// A handler's exception reaches the caller of Start.
			if (SearchCompleted != null) {
				SearchCompleteEventArgs args = new SearchCompleteEventArgs(results);
				SearchCompleted(this, args);
			}
		}

		public void Dispose() {
			// Nothing to close when the definitions never loaded, no connector was created, or
			// Dispose already ran.
			if (connection != null && connection.DataConnector != null) {
				connection.Close();
			}
			// With both fields cleared, a second Dispose skips the close.
			connection = null;
			_searchDefinitions = null;
		}
	}
}
