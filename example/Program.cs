using System;
using System.IO;

namespace LANRINIX.EasySearchEngine.Example {
	/// <summary>
	/// Runs one search: Example.exe searchType queryString, and prints the results XML.
	/// </summary>
	class Program {
		static int Main(string[] args) {
			try {
				// The connector's location in connectors.xml is relative, and Assembly.LoadFrom
				// resolves it against the current directory.
				Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
				Engine engine = new Engine("connectors.xml", "searches.xml");
				engine.SearchComplete += (sender, results) => Console.WriteLine(results.SearchResults.OuterXml);
				engine.StartSearch(args[0], args[1]);
				return 0;
			} catch (Exception e) {
				Console.Error.WriteLine(e.Message);
				return 1;
			}
		}
	}
}
