/*
 * Describes a random amount as a base and a delta. Each can be a fixed number or a Percentage of a
 * source value, and both are passed to AnarchyRandomUtility.RandomDelta.
 */
using UnityEngine;

namespace AntWar.Model {
	[System.Serializable]
	public sealed class DeltaValue {
		public ValueType baseType;
		public float baseValue;
		public ValueType deltaType;
		public float deltaValue;
		
		public DeltaValue() {}

		public DeltaValue(float baseValue, float deltaValue) {
			this.baseValue = baseValue;
			this.deltaValue = deltaValue;
		}

		public DeltaValue(ValueType baseType, float baseValue, ValueType deltaType, float deltaValue) {
			this.baseType = baseType;
			this.baseValue = baseValue;
			this.deltaType = deltaType;
			this.deltaValue = deltaValue;
		}
		
		/// <summary>
		/// Has no source value to work with, so if either part is a Percentage it throws
		/// InvalidOperationException.
		/// </summary>
		public float DispenseRandom() {
			if(baseType == ValueType.Percentage || deltaType == ValueType.Percentage) {
				throw new System.InvalidOperationException();
			}
			return AnarchyRandomUtility.RandomDelta(baseValue, deltaValue);
		}

		/// <summary>
		/// Any type other than Percentage returns the number as it is. Percentage multiplies it by
		/// the source, so 0.25 of 80 gives 20.
		/// </summary>
		public float ResolveBaseValue(float sourceValue) {
			switch(baseType) {
				default:
					return baseValue;
				case ValueType.Percentage:
					return baseValue * sourceValue;
			}
		}

		public float ResolveDeltaValue(float sourceValue) {
			switch(deltaType) {
				default:
					return deltaValue;
				case ValueType.Percentage:
					return deltaValue * sourceValue;
			}
		}
		
		/// <summary>
		/// Resolves both parts against the same source before rolling.
		/// </summary>
		public float DispenseRandom(float sourceValue) {
			float baseValue = ResolveBaseValue(sourceValue);
			float deltaValue = ResolveDeltaValue(sourceValue);
			return AnarchyRandomUtility.RandomDelta(baseValue, deltaValue);
		}
	}
}
