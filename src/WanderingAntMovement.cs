/*
 * Moves an object inside its parent's AntHillBounds at a random speed, turning smoothly from the
 * old heading to a new one. A new heading is picked at random while inside the bounds, or by a
 * sharp reversal after hitting them, but only after the current turn has finished.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Wandering Ant Movement")]
    public class WanderingAntMovement : MonoBehaviour
    {
        private Transform _transform;
        private AntHillBounds _bounds;
        private float _speed;
        private float _facingAngle;
        private float _prevFacingAngle;
        private float _facingLerpTime;

        public float minimumSpeed = 1f;
        public float maximumSpeed = 3;
        public float turnSpeed = 1f;
        public int randomizeChance = 20;

        void Start()
        {
            _transform = transform;
            _bounds = transform.parent.GetComponent<AntHillBounds>();
            Randomize();
        }

        void Update()
        {
            Vector3 pos = _transform.localPosition;
            // _facingLerpTime goes from 0 to 1 at turnSpeed per second, so with turnSpeed 1 a turn
            // takes one second.
            _facingLerpTime = Mathf.Clamp01(_facingLerpTime + turnSpeed*Time.deltaTime);

            Vector2 direction = GetDirection(LerpFacingAngle());
            pos.x += direction.x*_speed*Time.deltaTime;
            pos.y += direction.y*_speed*Time.deltaTime;

            if (!_bounds.IsPointWithinBounds(pos))
            {
                // The bounds calls take a Vector2, so the clamped position comes back with z set
                // to 0.
                pos = _bounds.ClosestPointOnBounds(pos);
                if (_facingLerpTime == 1)
                {
                    RandomizeExtreme();
                }
            }
            else if (_facingLerpTime == 1 && Random.Range(0, randomizeChance) == 0)
            {
                Randomize();
            }

            _transform.localPosition = pos;
        }

        private float LerpFacingAngle()
        {
            return Mathf.LerpAngle(_prevFacingAngle, _facingAngle, _facingLerpTime);
        }

        private Vector2 GetDirection(float angle)
        {
            // Rotates the up vector counterclockwise by angle radians, so 0 points along +y and
            // π/2 along -x.
            return new Vector2
            (
                Vector2.up.x*Mathf.Cos(angle) - Vector2.up.y*Mathf.Sin(angle),
                Vector2.up.x*Mathf.Sin(angle) + Vector2.up.y*Mathf.Cos(angle)
            );
        }

        private void Randomize()
        {
            // The new turn starts from the angle currently shown, which avoids a jump in heading.
            _prevFacingAngle = LerpFacingAngle();
            _facingLerpTime = 0;
            _speed = Random.Range(minimumSpeed, maximumSpeed);
            _facingAngle = Random.Range(-Mathf.PI, Mathf.PI);
        }

        private void RandomizeExtreme()
        {
            _prevFacingAngle = LerpFacingAngle();
            _facingLerpTime = 0;
            _speed = Random.Range(minimumSpeed, maximumSpeed);

            // Turns by π to 1.5π radians, adding for a negative heading and subtracting otherwise;
            // a heading of -1 becomes about 2.14 to 3.71.
            if (_facingAngle < 0.0f)
            {
                _facingAngle += Random.Range(Mathf.PI, Mathf.PI*1.5f);
            }
            else
            {
                _facingAngle -= Random.Range(Mathf.PI, Mathf.PI*1.5f);
            }
        }
    }
}
