namespace AntWar
{
	/// <summary>
	/// Indexes into the model's job list, in the order ClearAntJobs adds the jobs.
	/// </summary>
	public enum AntJobId
	{
		Scout = 0,
		Nurse = 1,
		Worker = 2,
		Soldier = 3,
	}
}
