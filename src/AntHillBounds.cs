/*
 * Models the ant hill as the unit square cut off above by boundingCurve, and lets wandering ants
 * test containment, pick random points and clamp back inside.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Ant Hill Bounds")]
    public class AntHillBounds : MonoBehaviour
    {
        public AnimationCurve boundingCurve;
        public int wanderingAntMultiplier = 5;

        public bool IsPointWithinBounds(Vector2 point)
        {
            return point.x >= 0
                && point.x <= 1
                && point.y <= 1
                && point.y >= 0
                && point.y < boundingCurve.Evaluate(point.x);
        }

        public Vector2 RandomPoint()
        {
            float x = Random.value;
            // The x value is uniform on 0 to 1, and y is uniform up to the curve height at that x.
            return new Vector2(x, Random.Range(0, boundingCurve.Evaluate(x)));
        }

        public Vector2 ClosestPointOnBounds(Vector2 pos)
        {
            pos.x = Mathf.Clamp01(pos.x);
            pos.y = Mathf.Clamp(pos.y, 0, boundingCurve.Evaluate(pos.x));
            return pos;
        }
    }
}
