/*
 * Public entry point. It keeps the two definition paths, and on StartSearch it drives a Search
 * through these steps in order: load the connector definitions, load the search definitions, set
 * the type and parameters, then start. Search raises its completion event before Start returns,
 * and Engine forwards that event to its own SearchComplete subscribers, with itself as the sender.
 * Data source connector errors are rewrapped into a plain Exception whose message includes the
 * application and the error code.
 */
using System;
using System.Xml;
using LANRINIX.EasySearchEngine.Data;

namespace LANRINIX.EasySearchEngine {
	/// <summary>
	/// Holds the paths and the latest search request; as a struct field, it is updated in place.
	/// </summary>
	struct EngineInfo {
		private string _connectorDefinitionPath;
		private string _searchDefinitionPath;
		private string _searchType;
		private string _searchParameters;

		public string ConnectorDefinitionPath {
			get {
				return _connectorDefinitionPath;
			}
			set {
				_connectorDefinitionPath = value;
			}
		}

		public string SearchDefinitionPath {
			get {
				return _searchDefinitionPath;
			}
			set {
				_searchDefinitionPath = value;
			}
		}

		public string SearchType {
			get{ 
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
	}

	public delegate void SearchCompleteHandler(object sender, SearchCompleteEventArgs args);

	public class Engine : IDisposable {
		//********************
		// Fields
		//********************

		private Search search = new Search();

		private EngineInfo engineInfo;

		//********************
		// Constructor
		//********************

		public Engine(string dataSourceDefinitionsPath, string searchDefinitionsPath) {
			// Subscribed once here, so every search run through this Engine forwards its results.
			search.SearchCompleted += new SearchCompleteHandler(search_SearchCompleted);
			engineInfo = new EngineInfo();
			engineInfo.ConnectorDefinitionPath = dataSourceDefinitionsPath;
			engineInfo.SearchDefinitionPath = searchDefinitionsPath;
		}

		//********************
		// Public Methods
		//********************

		public void StartSearch(string searchType, string searchParameters){
			engineInfo.SearchType = searchType;
			engineInfo.SearchParameters = searchParameters;

			try {
				_Start();
			} catch (Exception e) {
				throw e;
			}
		}

		private void _Start() {
			try {
				// Both definition files are reloaded on every call, and a new Connection replaces
				// the previous one.
				search.LoadConnectionDefinitions(engineInfo.ConnectorDefinitionPath);
				search.LoadSearchDefinitions(engineInfo.SearchDefinitionPath);
				search.SearchType = engineInfo.SearchType;
				search.SearchParameters = engineInfo.SearchParameters;
				search.Start();
			} catch (DataSourceConnectorException dsce) {
				// Builds a message such as "The data source connector, X, reported the following:
				// timeout [Error Code: 5]". The inner exception is the connector exception's own
				// inner exception, not the connector exception itself.
				throw new Exception("The data source connector, " + dsce.Application + ", reported the following: " + dsce.Message + " [Error Code: " + dsce.ErrorCode + "]", dsce.InnerException);
			} catch (Exception e) {
				throw e;
			}
		}

		private void search_SearchCompleted(object sender, SearchCompleteEventArgs args) {
			// A subscriber's exception reaches the caller of StartSearch.
			if (this.SearchComplete != null) {
				this.SearchComplete(this, args);
			}
		}

		public event SearchCompleteHandler SearchComplete;

		public void Dispose() {
			// Only drops the reference; Search.Dispose is not called.
			search = null;
		}
	}

	public class SearchCompleteEventArgs : EventArgs {
		/// <summary>
		/// The constructor always replaces this empty document, so SearchResults returns exactly
		/// the argument, including null.
		/// </summary>
		private XmlDocument retXml = new XmlDocument();

		public SearchCompleteEventArgs(XmlDocument searchResults) {
			retXml = searchResults;
		}

		public XmlDocument SearchResults {
			get { 
				return retXml; 
			}
		}
	}
}
