/*
 * Lists eleven sky conditions, numbered explicitly from zero to ten.
 */
using AntWar.ObjectModel;

namespace AntWar.Model
{
	public enum SkyType
	{
		ClearSkies = 0,
		ScatteredFlurries = 1,
		ScatteredThunderstorms = 2,
		ScatteredShowers = 3,
		PartlyCloudySkies = 4,
		IceStorm = 5,
		Snow = 6,
		HailStorm = 7,
		SevereThunderstorms = 8,
		Rain = 9,
		CloudySkies = 10
	}
}
