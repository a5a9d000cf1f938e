using UnityEngine;

namespace AntWar.Store
{
	[AddComponentMenu("AntWar/Store/Activate for Player Upgrade")]
	public class ActivateForPlayerUpgrade : MonoBehaviour
	{
		public string upgradeName;
		public GameObject target;
		public bool deactivateInstead;
		public int requiredUpgradeLevel = 1;
		
	    void Awake()
	    {
			// Support targetless cases
			if (target == null)
			{
				// With no target set, the first child is used; with no child either, there is
				// nothing to activate.
				if (transform.childCount > 0)
				{
					target = transform.GetChild(0).gameObject;
				}
				else
				{
					Debug.LogWarning(string.Format("ActivateForPlayerUpgrade: No target was specified for '{0}'.", name));
				}
			}

			// Check activation...
			CheckForActivate();
	    }
		
	    void Update()
	    {
			// Polled every frame so the target follows upgrades bought or removed at runtime.
			CheckForActivate();
	    }

		/// <summary>
		/// Checks the status of the upgrade and enables / disables the target accordingly.
		/// </summary>
		public void CheckForActivate()
		{
			// Active when the upgrade is at or above the required level, flipped when
			// deactivateInstead is set.
			if (target != null)
			{
				target.SetActive(Player.Current.HasUpgrade(upgradeName, requiredUpgradeLevel) ? !deactivateInstead : deactivateInstead);
			}
		}
	}
}
