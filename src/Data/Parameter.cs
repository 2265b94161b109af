/*
 * One search parameter, built from an element in the search definitions, with its value taken from
 * the query string. Strings default to empty, Length to 0, Required to false and Direction to
 * None, and these values remain when the definition omits an attribute or it fails to parse.
 */
using System;

namespace LANRINIX.EasySearchEngine.Data {
	public class Parameter {
		//*****************
		// Fields
		//*****************

		string _name = string.Empty;
		string _value = string.Empty;
		string _type = string.Empty;
		string _searchTerm = string.Empty;
		int _length = 0;
		bool _required = false;
		ParameterDirection _direction = ParameterDirection.None;

		/// <summary>
		/// Both is 3, the sum of In (1) and Out (2).
		/// </summary>
		public enum ParameterDirection : int {
			None = 0,
			In = 1,
			Out = 2,
			Both = 3
		}

		//*****************
		// Constructor
		//*****************

		public Parameter() { }

		//*****************
		// Properties
		//*****************

		public string Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}

		public bool Required {
			get {
				return _required;
			}
			set {
				_required = value;
			}
		}

		public string Type {
			get{
				return _type;
			}
			set {
				_type = value;
			}
		}

		public string SearchTerm {
			get {
				return _searchTerm;
			}
			set {
				_searchTerm = value;
			}
		}

		public int Length {
			get {
				return _length;
			}
			set {
				_length = value;
			}
		}

		/// <summary>
		/// Backed by the field named _value; holds the value found in the query string.
		/// </summary>
		public string SearchValue {
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}

		public ParameterDirection Direction {
			get {
				return _direction;
			}
			set {
				_direction = value;
			}
		}
	}
}
