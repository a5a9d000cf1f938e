/*
 * Int-keyed store of enemies. It is built like the other stores but gives its records no per-event
 * chance arrays.
 */
namespace AntWar.Model {
	public sealed class EnemyRecordStore : GenericRecordStore<int, EnemyRecord> {
		public static EnemyRecordStore Create(string name, AntSystemModel model) {
			EnemyRecordStore result = CreateHelper<EnemyRecordStore>(name, model);
			result.Clear();
			return result;
		}
	}
}
