/*
 * At start, creates wanderingAntMultiplier copies of the prefab under this object's parent, at
 * this object's local position and the prefab's scale, then destroys itself. The parent must carry
 * AntHillBounds.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Wandering Ant Spawner")]
    public class WanderingAntSpawner : MonoBehaviour
    {
        public Transform wanderingAntPrefab;

        void Start()
        {
            AntHillBounds antHillBounds = transform.parent.GetComponent<AntHillBounds>();

            Transform trans = transform;
            Vector3 pos = trans.localPosition;

            for (int i = 0; i < antHillBounds.wanderingAntMultiplier; ++i)
            {
                Transform ant = Object.Instantiate(wanderingAntPrefab) as Transform;
                ant.parent = trans.parent;
                ant.localPosition = pos;
                ant.localScale = wanderingAntPrefab.localScale;
            }

            Destroy(gameObject);
        }
    }
}
