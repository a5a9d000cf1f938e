using UnityEngine;

namespace AntWar
{
	/// <summary>
	/// Result of a battle attack between the player and the enemy.
	/// </summary>
	public struct BattleAttackInfo
	{
		public int damageToPlayer;
		public int damageToEnemy;
	}

	/// <summary>
	/// Only Yes permits the move; every other value names the reason it is refused.
	/// </summary>
	public enum CanMoveNestResult
	{
		AlreadyThere = 0,
		NotConnected = 1,
		CantAffordTo = 2,
		InsufficientPlayerLevel = 3,
		Yes = 4
	}

	public enum ColonyTab
	{
		Jobs = 0,
		Nest = 1,
		Store = 2,
		Stats = 3,
		HowToPlay = 4
	}

	/// <summary>
	/// Fahrenheit is the default, because a zero-initialized field reads as it.
	/// </summary>
	public enum TemperatureFormat
	{
		Fahrenheit = 0,
		Celsius = 1,
	}

}
