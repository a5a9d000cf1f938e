/*
 * Name-keyed store of ant types. Create builds the asset for a model and clears it before
 * returning.
 */
namespace AntWar.Model {
	public sealed class AntTypeRecordStore : EventChanceModifierStore<string, AntTypeRecord> {
		public static AntTypeRecordStore Create(string name, AntSystemModel model) {
			AntTypeRecordStore result = CreateHelper<AntTypeRecordStore>(name, model);
			result.Clear();
			return result;
		}
	}
}
