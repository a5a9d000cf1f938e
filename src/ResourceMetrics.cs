/*
 * Holds one set of colony resources (population, food, nest size, gems, offence and defence) that
 * can be reset, copied and summed, and builds localized text describing the change between two
 * such sets. Diff and DiffList share one static builder, clearing it on each call. BeginDiff
 * snapshots a start state into a shared static instance, which EndDiff or EndDiffList later
 * compares against the current state. Only the Population setter clamps its value and notifies a
 * subscriber.
 */
using System;
using System.Text;
using AntWar.Model;
using UnityEngine;

namespace AntWar
{
	[Serializable]
	public sealed class ResourceMetrics
	{
		/// <summary>
		/// Raised by the Population setter only when the clamped value actually changes; Reset,
		/// CopyFrom and Add write the field directly and never raise it.
		/// </summary>
		public Action onPopulationChanged;

		[SerializeField] int _population;
		[SerializeField] int _food;
		[SerializeField] int _nest;
		[SerializeField] int _gems;
		[SerializeField] float _offence;
		[SerializeField] float _defence;
		
		/// <summary>
		/// Shared by Diff and DiffList, so each clears it before appending and returns a fresh
		/// string.
		/// </summary>
		readonly static StringBuilder s_DiffBuilder = new StringBuilder();
		/// <summary>
		/// Single shared slot: a second BeginDiff before EndDiff replaces the first start state.
		/// </summary>
		readonly static ResourceMetrics s_BeginDiffMetrics = new ResourceMetrics();
		
		static void AddToDiff(int diff, string singularLabel, string pluralLabel)
		{
			if (diff == 0)
			{
				return;
			}
			
			if (s_DiffBuilder.Length != 0)
			{
				s_DiffBuilder.Append("  ");
			}
			// Example: a diff of -3 with label "Food" appends "-3 Food", and every piece after the
			// first is preceded by two spaces.
			s_DiffBuilder.Append(diff > 0 ? '+' : '-');
			s_DiffBuilder.Append(Mathf.Abs(diff));
			s_DiffBuilder.Append(' ');
			// Only a diff of exactly 1 takes the singular label, so -1 still uses the plural
			// label.
			s_DiffBuilder.Append(diff == 1 ? singularLabel : pluralLabel);
		}
		
		static void AddToDiff(int diff, string label)
		{
			AddToDiff(diff, label, label);
		}
		
		public static string Diff(ResourceMetrics from, ResourceMetrics to)
		{
			s_DiffBuilder.Length = 0;
			
			AddToDiff(to.Food - from.Food, Localization.Localize("Food"));
			AddToDiff(to.NestSize - from.NestSize, Localization.Localize("Nest"));
			AddToDiff(to.Population - from.Population, Localization.Localize("Population"));
			// Offence is a float, so the difference is truncated toward zero; a change of 0.9
			// becomes 0 and is left out.
			AddToDiff((int)(to.Offence - from.Offence), Localization.Localize("Offence"));
			AddToDiff(to.Gems - from.Gems, Localization.Localize("Gem"), Localization.Localize("Gem:plural"));
			
			return s_DiffBuilder.ToString();
		}

		static void AddToDiffList(int diff, string label)
		{
			if (diff == 0)
			{
				return;
			}
			
			if (s_DiffBuilder.Length != 0)
			{
				s_DiffBuilder.Append("\n");
			}
			// The localized format receives the absolute count and the label as its two arguments,
			// one line per changed resource.
			string format = Localization.Localize(diff > 0 ? "AddResource" : "SubtractResource");
			s_DiffBuilder.AppendFormat(format, Mathf.Abs(diff), label);
		}
		
		public static string DiffList(ResourceMetrics from, ResourceMetrics to)
		{
			s_DiffBuilder.Length = 0;
			
			AddToDiffList(to.Food - from.Food, Localization.Localize("Food"));
			AddToDiffList(to.NestSize - from.NestSize, Localization.Localize("Nest"));
			AddToDiffList(to.Population - from.Population, Localization.Localize("Population"));
			AddToDiffList((int)(to.Offence - from.Offence), Localization.Localize("Offence"));
			AddToDiffList(to.Gems - from.Gems, Localization.Localize("Gem:plural"));
			
			return s_DiffBuilder.ToString();
		}
		
		public static void BeginDiff(ResourceMetrics from)
		{
			s_BeginDiffMetrics.CopyFrom(from);
		}
		
		public static string EndDiff(ResourceMetrics to)
		{
			return Diff(s_BeginDiffMetrics, to);
		}
		
		public static string EndDiffList(ResourceMetrics to)
		{
			return DiffList(s_BeginDiffMetrics, to);
		}
		
		public int Population
		{
			get { return _population; }
			set
			{
				// Negative values clamp to 0, so setting -5 while population is already 0 changes
				// nothing and raises no callback.
				value = Mathf.Max(0, value);
				if (value != _population)
				{
					_population = value;
					if (onPopulationChanged != null)
					{
						onPopulationChanged();
					}
				}
			}
		}

		public int Food
		{
			get { return _food; }
			set { _food = value; }
		}

		public int NestSize
		{
			get { return _nest; }
			set { _nest = value; }
		}

		public int Gems
		{
			get { return _gems; }
			set { _gems = value; }
		}
		
		public float Offence
		{
			get { return _offence; }
			set { _offence = value; }
		}
		
		public float Defence
		{
			get { return _defence; }
			set { _defence = value; }
		}
		
		public void Reset(AntSystemModel model)
		{
			_population = AnarchyRandomUtility.RandomDelta(model.InitialPopulation, model.InitialPopulationDelta);
			_nest = AnarchyRandomUtility.RandomDelta(model.InitialNestSize, model.InitialNestSizeDelta);
			// Food starts equal to the randomly chosen nest size.
			_food = _nest;
			_gems = AnarchyRandomUtility.RandomDelta(model.InitialGems, model.InitialGemsDelta);
			_offence = model.InitialOffence;
			_defence = model.InitialDefence;
		}
		
		public void Reset()
		{
			_population = 0;
			_nest = 0;
			_food = 0;
			_gems = 0;
			_offence = 0f;
			_defence = 0f;
		}

		public void CopyFrom(ResourceMetrics other)
		{
			_population = other._population;
			_food = other._food;
			_nest = other._nest;
			_gems = other._gems;
			_offence = other._offence;
			_defence = other._defence;
		}
		
		/// <summary>
		/// Population is summed on the field, bypassing the setter's clamp and callback.
		/// </summary>
		public void Add(ResourceMetrics other)
		{
			_population += other._population;
			_food += other._food;
			_nest += other._nest;
			_gems += other._gems;
			_offence += other._offence;
			_defence += other._defence;
		}
	}
}
