using System.Collections.Generic;
using System.Text;
using AntWar.Model;
using UnityEngine;

namespace AntWar
{
	[AddComponentMenu("")]
	public sealed class Player : MonoBehaviour
	{
		// Instance management

		static Player s_Current;
		/// <summary>
		/// Lazily created singleton; the GameObject survives scene loads so player state persists
		/// across scenes.
		/// </summary>
		public static Player Current
		{
			get
			{
				// Unity's overloaded null check also catches a destroyed component, so a destroyed
				// Player is replaced by a fresh one.
				if (s_Current == null) {
					GameObject gameObject = new GameObject("Player");
					DontDestroyOnLoad(gameObject);
					s_Current = gameObject.AddComponent<Player>();
				}
				return s_Current;
			}
		}
		
		// Instance state

		[SerializeField] float _maximumNestSizeMultiplier;
		[SerializeField] ResourceMetrics _resources = new ResourceMetrics();
		[SerializeField] ResourceMetrics _bonusResources = new ResourceMetrics();
		[SerializeField] int _consumedFood;
		[SerializeField] float _scoutJobAllocation;
		[SerializeField] float _nurseJobAllocation;
		[SerializeField] float _workerJobAllocation;
		[SerializeField] float _soldierJobAllocation;
		[System.NonSerialized] int _scoutAntCount;
		[System.NonSerialized] int _nurseAntCount;
		[System.NonSerialized] int _workerAntCount;
		[System.NonSerialized] int _soldierAntCount;
		[SerializeField] float _forageFactor;
		[SerializeField] float _hatchFactor;
		[SerializeField] float _digFactor;
		[SerializeField] List<int> _battledEnemyIds = new List<int>();
		[SerializeField] int _battleVictoryCount;
		[SerializeField] int _battleRetreatCount;
		Dictionary<string, int> _upgrades = new Dictionary<string, int>();
		Dictionary<string, int> _recordedPurchases = new Dictionary<string, int>();
		
		// Instance properties
		
		public ResourceMetrics Resources => _resources;

		public ResourceMetrics BonusResources => _bonusResources;

		public LevelRecord Level { get; set; }

		public int RequiredFoodPerTick
		{
			get
			{
				AntSystemModel model = Game.Model;
				
				float modifier = 1f;
				// Owning the upgrade at any level cuts every job's food cost by 10%.
				if (HasUpgrade("ant_supermarket"))
				{
					modifier *= 0.9f;
				}
				
				// Fractional per-ant costs are summed before rounding up, so e.g. 10 ants at 0.25
				// food each need 3 food, not 0.
				float scouts = ScoutAntCount * (model.ScoutFoodConsumedPerTick * modifier);
				float nurses = NurseAntCount * (model.NurseFoodConsumedPerTick * modifier);
				float workers = WorkerAntCount * (model.WorkerFoodConsumedPerTick * modifier);
				float soldiers = SoldierAntCount * (model.SoldierFoodConsumedPerTick * modifier);
				
				return Mathf.CeilToInt(scouts + nurses + workers + soldiers);
			}
		}

		public int ConsumedFood
		{
			get { return _consumedFood; }
			set { _consumedFood = value; }
		}

		/// <summary>
		/// Any failure reading the store balance, including before Unibiller is initialised, reads
		/// as zero gems.
		/// </summary>
		static decimal GetUnibillerBalanceSafe(string currency)
		{
			try
			{
				return Unibiller.GetCurrencyBalance(currency);
			}
			catch
			{
				return 0;
			}
		}

		public bool CanAffordToSpendGems(int gemCount)
		{
			return GetUnibillerBalanceSafe("gems") >= gemCount;
		}

		public bool SpendGems(int gemCount)
		{
			if (!CanAffordToSpendGems(gemCount))
			{
				return false;
			}
			
			// The store balance is the authority; the model gem count is re-read from it after
			// each debit or credit.
			Unibiller.DebitBalance("gems", gemCount);
			SyncGemBalanceFromUnibiller();
			return true;
		}

		public void RewardGems(int gemCount)
		{
			Unibiller.CreditBalance("gems", gemCount);
			SyncGemBalanceFromUnibiller();
		}

		public void SyncGemBalanceFromUnibiller()
		{
			_resources.Gems = (int)GetUnibillerBalanceSafe("gems");
		}

		public void PersistEarntGems()
		{
			// We lose track of gems earnt in battle, merging them into the gem count,
			// because Unibiller isn't designed to go down and up at the same time.
			// So before we sync, we need to re-record any gems in our model that we
			// earnt through battle since the last time player chose to spend.

			decimal gemsInModel = _resources.Gems;
			// Only a surplus in the model is pushed to the store; a smaller model count never
			// debits the store here.
			decimal gemBalance = GetUnibillerBalanceSafe("gems");
			if (gemsInModel > gemBalance)
			{
				decimal earnedGemCount = gemsInModel - gemBalance;
				Unibiller.CreditBalance("gems", earnedGemCount);
			}
		}

		/// <summary>
		/// Gets the total percentage (0.0 ... 1.0) of jobs that are currently allocated.
		/// </summary>
		public float AllocatedJobPercentage
		{
			get
			{
				return ScoutJobAllocation + NurseJobAllocation + WorkerJobAllocation + SoldierJobAllocation;
			}
		}
		
		/// <summary>
		/// Gets the total percentage (0.0 ... 1.0) of jobs that are not allocated.
		/// </summary>
		public float UnallocatedJobPercentage
		{
			get
			{
				float value = 1f - AllocatedJobPercentage;
				// Float sums of four shares can land just off 1.0; near-zero remainders are
				// snapped to exactly zero.
				if (Mathf.Abs(value) < 0.000001f)
				{
					return 0f;
				}
				return value;
			}
		}
		
		/// <summary>
		/// Called when we should consider all jobs unallocated.
		/// </summary>
		public void UnallocateJobs()
		{
			_scoutJobAllocation = 0.0f;
			_nurseJobAllocation = 0.0f;
			_workerJobAllocation = 0.0f;
			_soldierJobAllocation = 0.0f;
			_scoutAntCount = 0;
			_nurseAntCount = 0;
			_workerAntCount = 0;
			_soldierAntCount = 0;
		}

		/// <summary>
		/// Called when we should reallocate our jobs to meet a given requirement.
		/// </summary>
		/// <param name="requiredAllocation">The target total job allocation percentage.</param>
		void ReallocateJobs(float requiredAllocation)
		{
		    // Callers pass a value already clamped by ClampApprox01, so this range check should
		    // only fire on direct misuse.
		    if (requiredAllocation < 0f || requiredAllocation > 1.0f)
			{
				throw new System.ArgumentOutOfRangeException("Required allocation must be between 0.0 and 1.0 (inclusive).");
			}
			
			// A job taking 100% leaves nothing for the others, so all shares and counts are
			// cleared; the setter then assigns the full share.
			if (requiredAllocation == 1.0f)
			{
				// Special case when percentage is 100% (in which case we can just unassign everything and be done).
				UnallocateJobs();
				return;
			}
			
			// Start off by using what we have as an indicator of how much to scale job allocations.
			// This gives us a rough percentage of each
			// (e.g.: scout 25%, nurse 25%, worker 25% and soldier 25%, or scout 45%, nurse 35%, worker 5% and soldier 15%...
			
			float requiredChange = UnallocatedJobPercentage;
			// Other jobs shrink only when the requested share exceeds what is free; if enough is
			// unallocated they stay as they are.
			if (requiredAllocation > requiredChange && !Mathf.Approximately(requiredAllocation, requiredChange)) // If our change is significant
			{
				float targetLevel = 1f - requiredAllocation;
				// Scales the remaining jobs proportionally to fit the leftover. Example: request
				// 0.6 with 0.2 free: others total 0.8, factor (1-0.6)/0.8 = 0.5.
				float reductionFactor = (targetLevel) / (1f - requiredChange);
				
				float preScoutLevel = _scoutJobAllocation;
				float preNurseLevel = _nurseJobAllocation;
				float preWorkerLevel = _workerJobAllocation;
				float preSoldierLevel = _soldierJobAllocation;
				
				_scoutJobAllocation *= reductionFactor;
				_nurseJobAllocation *= reductionFactor;
				_workerJobAllocation *= reductionFactor;
				_soldierJobAllocation *= reductionFactor;
												
				// Fix the margin of error for job allocation (otherwise there could be a gap, instead of a zero).
				// This makes the total equal exactly 100%, which may change the counts (as it assumes the largest job category
				// exactly reduces by the error amount only, and not the error amount plus more because some rounding occurred).
				if (preScoutLevel != 0.0f)
				{
					// The error is recomputed after each adjustment, so it is usually absorbed by
					// the first nonzero job; the Min keeps a job from growing past its previous
					// share.
					_scoutJobAllocation = Mathf.Min(_scoutJobAllocation + CalculateJobReallocationError(requiredAllocation), preScoutLevel);
				}
				if (preNurseLevel != 0.0f)
				{
					_nurseJobAllocation = Mathf.Min(_nurseJobAllocation + CalculateJobReallocationError(requiredAllocation), preNurseLevel);
				}
				if (preWorkerLevel != 0.0f)
				{
					_workerJobAllocation = Mathf.Min(_workerJobAllocation + CalculateJobReallocationError(requiredAllocation), preWorkerLevel);
				}
				if (preSoldierLevel != 0.0f)
				{
					_soldierJobAllocation = Mathf.Min(_soldierJobAllocation + CalculateJobReallocationError(requiredAllocation), preSoldierLevel);
				}
			}
		}
		
		/// <summary>
		/// Computes the amount of error in our target allocation.
		/// </summary>
		/// <param name="requiredAllocation">Required allocation.</param>
		private float CalculateJobReallocationError(float requiredAllocation)
		{
			// Positive when the other jobs plus the request leave a gap below 100%; negative when
			// they overshoot.
			float requiredChange = 1.0f - AllocatedJobPercentage - requiredAllocation;
			if (Mathf.Approximately(requiredChange, 0.0f))
    		{
    	    	requiredChange = 0.0f; // Avoid tiny changes (which we don't care about)
    		}
			return requiredChange;
		}
		
		/// <summary>
		/// Accesses the required job allocation for scouts.
		/// </summary>
		public float ScoutJobAllocation
		{
			get
			{
				return _scoutJobAllocation;
			}
			set
			{
			    // Clamped first so the equality check and ReallocateJobs see the same in-range
			    // value.
			    float checkedValue = AnarchyMathUtility.ClampApprox01(value);
				if (checkedValue == _scoutJobAllocation)
				{
				    return; // No change
				}
				
				// Nullify our scout job allocation
				_scoutJobAllocation = 0.0f;
				
				// Reallocate to approach out target
				ReallocateJobs(checkedValue);
				
				// Set final allocation (performs any fine tuning)
			    _scoutJobAllocation = checkedValue;
				
				// Update ant counts
				UpdateAntCounts();
			}
		}
		
		/// <summary>
		/// Accesses the required job allocation for nurses.
		/// </summary>
		/// <value>The nurse job allocation.</value>
		public float NurseJobAllocation
		{
			get
			{
				return _nurseJobAllocation;
			}
			set
			{
			    float checkedValue = AnarchyMathUtility.ClampApprox01(value);
				if (checkedValue == _nurseJobAllocation)
				{
				    return; // No change
				}
				
				// Nullify our nurse job allocation
				_nurseJobAllocation = 0.0f;
				
				// Reallocate to approach out target
				ReallocateJobs(checkedValue);
				
				// Set final allocation (performs any fine tuning)
			    _nurseJobAllocation = checkedValue;
				
				// Update ant counts
				UpdateAntCounts();
			}
		}
		
		/// <summary>
		/// Accesses the required job allocation for workers.
		/// </summary>
		public float WorkerJobAllocation
		{			
			get
			{
				return _workerJobAllocation;
			}
			set
			{
				float checkedValue = AnarchyMathUtility.ClampApprox01(value);
				if (checkedValue == _workerJobAllocation)
				{
				    return; // No change
				}
				
				// Nullify our worker job allocation
				_workerJobAllocation = 0.0f;
				
				// Reallocate to approach out target
				ReallocateJobs(checkedValue);
				
				// Set final allocation (performs any fine tuning)
			    _workerJobAllocation = checkedValue;
				
				// Update ant counts
				UpdateAntCounts();
			}
		}

		/// <summary>
		/// Accesses the required job allocation for soldiers.
		/// </summary>
		public float SoldierJobAllocation
		{
			get
			{
				return _soldierJobAllocation;
			}
			set
			{
			    float checkedValue = AnarchyMathUtility.ClampApprox01(value);
				if (checkedValue == _soldierJobAllocation)
				{
				    return; // No change
				}
				
				// Nullify our soldier job allocation
				_soldierJobAllocation = 0.0f;
				
				// Reallocate to approach out target
				ReallocateJobs(checkedValue);
				
				// Set final allocation (performs any fine tuning)
			    _soldierJobAllocation = checkedValue;
				
				// Update ant counts
				UpdateAntCounts();
			}
		}
		
		/// <summary>
		/// Gets the number of scouts active.
		/// </summary>
		public int ScoutAntCount
		{
			get
			{
				return _scoutAntCount;
			}
		}

		/// <summary>
		/// Gets the number of active nurses.
		/// </summary>
		/// <value>The nurse ant count.</value>
		public int NurseAntCount
		{
			get
			{
				return _nurseAntCount;
			}
		}
		
		/// <summary>
		/// Gets the number of active workers.
		/// </summary>
		public int WorkerAntCount
		{
			get
			{
				return _workerAntCount;
			}
		}

		/// <summary>
		/// Gets the number of active soldiers.
		/// </summary>
		public int SoldierAntCount
		{
			get
			{
				return _soldierAntCount;
			}
		}
		
		/// <summary>
		/// Updates job counts based upon the current job allocations and population.
		/// </summary>
		private void UpdateAntCounts()
		{
			// Compute the counts of each
			int currentPopulation = Resources.Population;
			// Flooring leaves a few ants unassigned; e.g. 10 ants at four 0.25 shares gives 2
			// each, 2 left over.
			_scoutAntCount = Mathf.FloorToInt((currentPopulation * ScoutJobAllocation));
			_nurseAntCount = Mathf.FloorToInt((currentPopulation * NurseJobAllocation));
			_workerAntCount = Mathf.FloorToInt((currentPopulation * WorkerJobAllocation));
			_soldierAntCount = Mathf.FloorToInt((currentPopulation * SoldierJobAllocation));

			// If everything was allocated at the end, make sure we used up all of our population (they would otherwise all be assigned as workers).
			if (Mathf.Approximately(UnallocatedJobPercentage, 0.0f))
			{
				// Gets an int to a specific value by adding or subtracting
				int availableDelta = _scoutAntCount + _nurseAntCount + _workerAntCount + _soldierAntCount;
				int remainingDelta = currentPopulation - availableDelta;

				// Add to the largest jobs
				float largestJob = Mathf.Max(ScoutJobAllocation, NurseJobAllocation, WorkerJobAllocation, SoldierJobAllocation);
				if (ScoutJobAllocation == largestJob)
				{
					_scoutAntCount += remainingDelta;
				}
				else if (NurseJobAllocation == largestJob)
				{
					_nurseAntCount += remainingDelta;
				}
				else if (WorkerJobAllocation == largestJob)
				{
					_workerAntCount += remainingDelta;
				}
				else
				{
					_soldierAntCount += remainingDelta;
				}
			}
		}

		/// <summary>
		/// Accesses the forage factor.
		/// </summary>
		public float ForageFactor
		{
			get
			{
				return _forageFactor;
			}
			set
			{
				_forageFactor = value;
			}
		}

		/// <summary>
		/// Accesses the hatch factor.
		/// </summary>
		public float HatchFactor
		{
			get
			{
				return _hatchFactor;
			}
			set
			{
				_hatchFactor = value;
			}
		}
		
		/// <summary>
		/// Accesses the dig factor.
		/// </summary>
		public float DigFactor
		{
			get
			{
				return _digFactor;
			}
			set
			{
				_digFactor = value;
			}
		}

		/// <summary>
		/// Accesses the player ant colony hit points.
		/// </summary>
		public int HitPoints
		{
			get
			{
				return Resources.Population;
			}
			set
			{
			    Resources.Population = value;
			}
		}
		
		/// <summary>
		/// Gets the total colony offence metric (using current job allocations, population, offence and etc.)
		/// </summary>
		public int TotalColonyOffence
		{
			get
			{
				// Sum up total offence of all 4 jobs
				AntSystemModel model = Game.Model;
				float offence = 
					(ScoutAntCount * model.AntJobs[(int)AntJobId.Scout].OffenceModifier * Resources.Offence)
					+ (NurseAntCount * model.AntJobs[(int)AntJobId.Nurse].OffenceModifier * Resources.Offence)
					+ (WorkerAntCount * model.AntJobs[(int)AntJobId.Worker].OffenceModifier * Resources.Offence)
					+ (SoldierAntCount * model.AntJobs[(int)AntJobId.Soldier].OffenceModifier * Resources.Offence);
				
				// The leading 1 keeps offence at least 1 even with no ants.
				return 1 + Mathf.RoundToInt(offence / 2.5f);
			}
		}
		
		/// <summary>
		/// Gets the total colony defence metric (using current job allocations, population, defence and etc.)
		/// </summary>
		public int TotalColonyDefence
		{
			get
			{
				// Sum up total defence of all 4 jobs
				AntSystemModel model = Game.Model;
				// Divides by population, so a colony without ants has no defence beyond the leading 1.
				float totalColonyDefence = Resources.Population == 0 ? 0f : Resources.Offence * Resources.Defence * ((float)Resources.NestSize / Resources.Population);
				float defence = 
					(ScoutAntCount * model.AntJobs[(int)AntJobId.Scout].DefenceModifier * totalColonyDefence)
					+ (NurseAntCount * model.AntJobs[(int)AntJobId.Nurse].DefenceModifier * totalColonyDefence)
					+ (WorkerAntCount * model.AntJobs[(int)AntJobId.Worker].DefenceModifier * totalColonyDefence)
					+ (SoldierAntCount * model.AntJobs[(int)AntJobId.Soldier].DefenceModifier * totalColonyDefence);
				
				// The leading 1 keeps defence at least 1.
				return 1 + Mathf.RoundToInt(defence / 3f);
			}
		}
		
        /// <summary>
        /// Accesses a list of the ids of all enemies encountered by the player so far.
        /// </summary>
        public IList<int> BattledEnemyIds
        {
            get
            {
                return _battledEnemyIds;
            }
        }
        
        /// <summary>
        /// Accesses the number of battle victories so far.
        /// </summary>
        public int BattleVictoryCount
        {
            get
            {
                return _battleVictoryCount;
            }
            set
            {
                _battleVictoryCount = value;
            }
        }

        /// <summary>
        /// Accesses the current battle retreat count.
        /// </summary>
        public int BattleRetreatCount
        {
            get
            {
                return _battleRetreatCount;
            }
            set
            {
                _battleRetreatCount = value;
            }
        }

        /// <summary>
        /// Gets the total battle count.
        /// </summary>
        public int BattleCount
        {
            get
            {
                return _battleVictoryCount + _battleRetreatCount;
            }
        }
        
		/// <summary>
		/// Gets the level of the specified upgrade.
		/// </summary>
		/// <param name="name">Name.</param>
		public int GetUpgradeLevel(string name)
		{
			// Unknown upgrades read as level 0, so HasUpgrade is false for them.
			return _upgrades.ContainsKey(name) ? _upgrades[name] : 0;
		}
		
		/// <summary>
		/// Gets whether we have the specified upgrade.
		/// </summary>
		/// <value><c>true</c> if this instance has upgrade the specified name; otherwise, <c>false</c>.</value>
		/// <param name="name">Name of the upgrade.</param>
		public bool HasUpgrade(string name)
		{
			return GetUpgradeLevel(name) > 0;
		}

		/// <summary>
		/// Gets whether we have or exceed the specified upgrade and level.
		/// </summary>
		/// <param name="name">Name of the upgrade.</param>
		/// <param name="level">Level of the upgrade required.</param>
		public bool HasUpgrade(string name, int level)
		{
			return GetUpgradeLevel(name) >= level;
		}

		/// <summary>
		/// Records a purchase of the specified upgrade.
		/// </summary>
		/// <param name="name">Name of the upgrade.</param>
		/// <param name="level">The level of the upgrade.</param>
		public void RecordUpgrade(string name, int level)
		{
			// Overwrites the stored level, so recording a lower level downgrades.
			_upgrades[name] = level;
		}
		
		/// <summary>
		/// Unrecords a purchase of the specified upgrade.
		/// </summary>
		/// <param name="name">Name of the upgrade.</param>
		public void UnrecordUpgrade(string name)
		{
			_upgrades.Remove(name);
		}
		
		/// <summary>
		/// Counts the purchases of an item by the specified item name.
		/// </summary>
		/// <param name="itemName">Name of the item.</param>
		public int CountPurchases(string itemName)
		{
			return _recordedPurchases.ContainsKey(itemName) ? _recordedPurchases[itemName] : 0;
		}

		/// <summary>
		/// Records one more purchase of an item by the specified item name.
		/// </summary>
		/// <param name="itemName">Name of the item.</param>
		public void RecordPurchase(string itemName)
		{
			_recordedPurchases[itemName] = CountPurchases(itemName) + 1;
		}

		// Persistence

		readonly static StringBuilder s_StringBuilder = new StringBuilder();

		
		/// <summary>
		/// Resets this player's information
		/// </summary>
		public void Reset()
		{
			// Shortcut
			AntSystemModel model = Game.Model;
			
			// Start with no resources
			_maximumNestSizeMultiplier = 2f;
			_resources.Reset(model);
			_bonusResources.Reset();
			
			// Check gems
			if (GetUnibillerBalanceSafe("gems") < _resources.Gems)
			{
				RewardGems(_resources.Gems - (int)GetUnibillerBalanceSafe("gems"));
			}
			else
			{
				SyncGemBalanceFromUnibiller();
			}
			
			// Not done anything today
			_consumedFood = 0;
			
			// Initial job instructions
			_scoutJobAllocation = model.InitialScoutJobAllocation;
			_nurseJobAllocation = model.InitialNurseJobAllocation;
			_workerJobAllocation = model.InitialWorkerJobAllocation;
			_soldierJobAllocation = model.InitialSoldierJobAllocation;
			
			_forageFactor = 0.067f;
			_hatchFactor = 0.001f;
			_digFactor = 0.005f;
			
			// Start on the level matching the population
			Level = model.Levels.LookupByPopulation(Resources.Population);
			
			// No record of enemies encountered yet
			_battledEnemyIds.Clear();
            
            // No battles that we know of
            _battleRetreatCount = 0;
            _battleVictoryCount = 0;

            // No purchases
			_recordedPurchases.Clear();
			
			// No upgrades
			_upgrades.Clear();
			
			// Recalculate job counts
			UpdateAntCounts();
		}

		void OnEnable()
		{
			// Keeps ant counts in step with population changes while enabled; detached on disable
			// so a disabled player is not updated.
			_resources.onPopulationChanged = UpdateAntCounts;
		}

		void OnDisable()
		{
			_resources.onPopulationChanged = null;
		}

		/// <summary>
		/// Persists the player state.
		/// </summary>
		public void PersistState()
		{
			AntWarPrefs.SetFloat("player.maximumNestSizeMultiplier", _maximumNestSizeMultiplier);
			AntWarPrefs.SetResourceMetrics("player.resources", _resources);
			AntWarPrefs.SetResourceMetrics("player.bonus", _bonusResources);
			AntWarPrefs.SetFloat("player.scoutJobAllocation", _scoutJobAllocation);
			AntWarPrefs.SetFloat("player.nurseJobAllocation", _nurseJobAllocation);
			AntWarPrefs.SetFloat("player.workerJobAllocation", _workerJobAllocation);
			AntWarPrefs.SetFloat("player.soldierJobAllocation", _soldierJobAllocation);
			AntWarPrefs.SetFloat("player.forageFactor", _forageFactor);
			AntWarPrefs.SetFloat("player.hatchFactor", _hatchFactor);
			AntWarPrefs.SetFloat("player.digFactor", _digFactor);
			// The builder is shared static state, so it is cleared before use and after, leaving
			// no stale text for DoLevelUp.
			s_StringBuilder.Length = 0;
			foreach (int enemyId in _battledEnemyIds)
			{
				if (s_StringBuilder.Length > 0)
				{
					s_StringBuilder.Append(',');
				}
				s_StringBuilder.Append(enemyId);
			}
			AntWarPrefs.SetString("player.enemiesEncountered", s_StringBuilder.ToString());
			s_StringBuilder.Length = 0;
            AntWarPrefs.SetInt("player.victories", _battleVictoryCount);
            AntWarPrefs.SetInt("player.retreats", _battleRetreatCount);
			AntWarPrefs.SetDictionaryStringInt("player.purchases", _recordedPurchases);
			AntWarPrefs.SetDictionaryStringInt("player.upgrades", _upgrades);
		}
		
		/// <summary>
		/// Restores the player state.
		/// </summary>
		public void RestorePersistedState()
		{
			AntSystemModel model = Game.Model;
		
			// Reset before restoring state
			Reset();
			
			// Restore primary fields
			_maximumNestSizeMultiplier = AntWarPrefs.GetFloat("player.maximumNestSizeMultiplier", _maximumNestSizeMultiplier);
			AntWarPrefs.GetResourceMetrics("player.resources", _resources);
			AntWarPrefs.GetResourceMetrics("player.bonus", _bonusResources);
			
			// Check gems balance
			if (Unibiller.Initialised) {
				// We may have not been able to push all gems to unibiller due to it not being initialised sometimes (it is async)
				SyncGemBalanceFromUnibiller();
			}
			
			_scoutJobAllocation = AntWarPrefs.GetFloat("player.scoutJobAllocation", _scoutJobAllocation);
			_nurseJobAllocation = AntWarPrefs.GetFloat("player.nurseJobAllocation", _nurseJobAllocation);
			_workerJobAllocation = AntWarPrefs.GetFloat("player.workerJobAllocation", _workerJobAllocation);
			_soldierJobAllocation = AntWarPrefs.GetFloat("player.soldierJobAllocation", _soldierJobAllocation);
			_forageFactor = AntWarPrefs.GetFloat("player.forageFactor", _forageFactor);
			_hatchFactor = AntWarPrefs.GetFloat("player.hatchFactor", _hatchFactor);
			_digFactor = AntWarPrefs.GetFloat("player.digFactor", _digFactor);
			
			// Verify level
			Level = model.Levels.LookupByPopulation(Resources.Population);
			
			// Get the list of enemies we've encountered
			string enemiesEncounteredList = AntWarPrefs.GetString("player.enemiesEncountered", string.Empty);
			// Empty entries are dropped and unparsable ids skipped, so an empty string restores no
			// enemies.
			string[] encounteredEnemyIds = enemiesEncounteredList.Split(new[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string encounteredEnemyId in encounteredEnemyIds)
			{
				int enemyId;
				if (int.TryParse(encounteredEnemyId, out enemyId))
				{
					_battledEnemyIds.Add(enemyId);
				}
			}
            _battleVictoryCount = AntWarPrefs.GetInt("player.victories", _battleVictoryCount);
            _battleRetreatCount = AntWarPrefs.GetInt("player.retreats", _battleRetreatCount);
            
            // Purchases
			AntWarPrefs.GetDictionaryStringInt("player.purchases", _recordedPurchases);
			
			// Upgrades
			AntWarPrefs.GetDictionaryStringInt("player.upgrades", _upgrades);

			// Recalculate job counts
			UpdateAntCounts();
		}

		public void OnBeginDay()
		{
			// Did no food
			_consumedFood = 0;
		
			// Sync (in case paying used a gem)
			SyncGemBalanceFromUnibiller();
		}

		public void OnEndDay()
		{
			// Perform required duties (checks level up etc.)
			try
			{
				CheckLevelUp();
			}
			finally
			{
				// Record any gems awarded in battle
				PersistEarntGems();
			}
		}
		
		/// <summary>
		/// Gets the molehill maximum size.
		/// </summary>
		/// <value>The maximum size of the nest.</value>
		public int MaximumNestSize
		{
			get
			{
				return Mathf.RoundToInt(Resources.Population * MaximumNestSizeMultiplier);
			}
		}
		
		/// <summary>
		/// Accesses the nest maximum size multiplier.
		/// </summary>
		/// <value>The maximum size of the nest multiplier.</value>
		public float MaximumNestSizeMultiplier
		{
			get
			{
				return _maximumNestSizeMultiplier;
			}
			set
			{
				_maximumNestSizeMultiplier = value;
			}
		}
		
		/// <summary>
		/// Determines whether we can move our nest to the specified map location.
		/// </summary>
		/// <returns>Whether the nest can be moved, or the reason why it cannot.</returns>
		/// <param name="locationName">Location name.</param>
		public CanMoveNestResult CanMoveNestTo(string locationName)
		{
			// Are we already here?
			LocationRecord currentLocation = Game.Current.Location;
			if (locationName == currentLocation.Name)
			{
				return CanMoveNestResult.AlreadyThere;
			}
			
			AntSystemModel model = Game.Model;
			LocationRecord targetLocation = model.Locations.Lookup(locationName);
			
			// Is the target location connected?
			if (!currentLocation.CanTravelTo(targetLocation))
			{
				return CanMoveNestResult.NotConnected;
			}
			
			// Do we have a high enough player level?
			if (Level.LevelNumber < targetLocation.RequiredLevel)
			{
				return CanMoveNestResult.InsufficientPlayerLevel;
			}
			
			// Do we have enough gems?
			if (Resources.Gems < targetLocation.GemCost)
			{
				// Have we bought a passport?
				int passportsPurchased = Unibiller.GetPurchaseCount("com.selmerex.antwar.passport");
				if (passportsPurchased == 0)
				{
					return CanMoveNestResult.CantAffordTo;
				}
			}
			
			// We are good to go!
			return CanMoveNestResult.Yes;
		}

		/// <summary>
		/// Levels the player up (or ends the game) once the population is large enough.
		/// </summary>
		public void CheckLevelUp()
		{
			// Player has beat the game if the population is now bigger than the 'winning ant count' in the model
			ResourceMetrics metrics = Resources;
			// Up to the current level's cap nothing happens; past it the player either wins or
			// levels up.
			if (metrics.Population <= Level.MaximumPopulation)
			{
				return;
			}
			
			// Beat game
			AntSystemModel model = Game.Model;
			if (metrics.Population >= model.WinningAntCount)
			{
				DoPlayerBeatGame();
				return;
			}
			
			// Level up	
			DoLevelUp();

			// Maybe more than one level
			CheckLevelUp();
		}

		/// <summary>
		/// Player beats the game.
		/// </summary>
		private void DoPlayerBeatGame()
		{
			Game.GUI.ActiveScreen = AntGUI.AntScreen.YouWin;
		}
		
		/// <summary>
		/// Does the player level up.
		/// </summary>
		private void DoLevelUp()
		{
			// Shortcut
			AntSystemModel model = Game.Model;

			// Current level
			LevelRecord previousLevel = Level;

			// Level up!
			int nextLevelNumber = Level.LevelNumber + 1;
			if (nextLevelNumber <= model.Levels.Count)
			{
				Level = model.Levels.Lookup(nextLevelNumber);
			}
			else
			{
				// Past the last level the player stays on the final record.
				Level = model.Levels.LastOrDefault();
			}

			// Get the level up message
			s_StringBuilder.Length = 0;
			// The message and modifiers come from the level being left, not the one reached.
			s_StringBuilder.Append(previousLevel.LevelUpMessage);
			s_StringBuilder.Append("\n\n");

			// Apply and add any modifiers from the level record
			int levelUpModifierCount = previousLevel.levelUpModifiers.Count;
			for (int modifierIndex=0; modifierIndex<levelUpModifierCount; modifierIndex++)
			{
				LevelUpModifier modifier = previousLevel.levelUpModifiers[modifierIndex];
				if (!string.IsNullOrEmpty(modifier.message))
				{
					// A modifier with an empty message still executes but adds no text; a spacer
					// is only skipped for the first index, even if that one had no message.
					if (modifierIndex != 0)
					{
						s_StringBuilder.Append("   ");
					}
					s_StringBuilder.Append(modifier.message);
				}
				// Apply
				modifier.Execute();
            }

			// Update our GUI
			Game.GUI.LevelUpScreen.levelNumberLabel.text = Level.LevelNumber.ToString();
			Game.GUI.LevelUpScreen.messageLabel.text = s_StringBuilder.ToString();
			Game.GUI.ActiveScreen = AntGUI.AntScreen.LevelUp;
		}
	}
}
