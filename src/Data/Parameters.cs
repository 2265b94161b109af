/*
 * CollectionBase list of Parameter objects that can be looked up by position or by exact,
 * case-sensitive name.
 */
using System;
using System.Collections.Generic;

namespace LANRINIX.EasySearchEngine.Data {
	public class Parameters : System.Collections.CollectionBase {
		public new void Add (Parameter parameter){
			List.Add(parameter);
		}

		/// <summary>
		/// An invalid index is swallowed and nothing is removed.
		/// </summary>
		public new void Remove (int index) {
			try {
				List.RemoveAt(index);
			} catch (Exception){
				//if it fails, we don't care
			}
		}

		public Parameter Item (int index) {
			return (Parameter)List[index];
		}

		/// <summary>
		/// Returns the first parameter whose name matches, or null when none does.
		/// </summary>
		public Parameter Item (string parameterName) {
			Parameter tmp = null;
			foreach (Parameter p in this) {
				if (p.Name.Equals(parameterName)) {
					tmp = p;
					break;
				}
			}
			return tmp;
		}

		/// <summary>
		/// Copies the parameters into a new array in list order.
		/// </summary>
		public Parameter[] Items () {
			Parameter[] arrP = new Parameter[Count];
			int i = 0;
			foreach (Parameter p in this) {
				arrP[i] = p;
				i++;
			}
			return arrP;
		}
	}
}
