/*
 * Enumerations naming how a command is run and what form its results take.
 */
namespace LANRINIX.EasySearchEngine.Data {
	public enum CommandType {
		Text,
		StoredProcedure,
		TableDirect
	}

	public enum ReturnType : int {
		Recordset,
		XML,
		Text,
		Other
	}
}
