using System;
using System.ComponentModel;
using AntWar.ObjectModel;

namespace AntWar.Model
{
	/// <summary>
	/// How to display the value.
	/// </summary>
	public enum ValueType
	{
		Numeric = 0,
		Percentage = 1,
	}

	/// <summary>
	/// Represents a type of operation performed against a figure or variable.
	/// </summary>
	public enum VariableOperation
	{
		/// <summary>
		/// Description holds the symbol shown for each operation; Multiply and Divide use non-ASCII
		/// characters.
		/// </summary>
		[Description("+")]
		Increment = 0,
		[Description("×")]
		Multiply = 1,
		[Description("÷")]
		Divide = 2,
		[Description("=")]
		Assign = 3
	}

	public enum VariableContext
	{
		Player = 0,
		Resources = 1,
		BonusResources = 2,
		Variable = 3,
	}
}
