/*
 * Moves the object back and forth along local x between minimumX and maximumX. It starts in a
 * random direction and reverses at random or when it reaches either end.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Marching Ant Movement")]
    public class MarchingAntMovement : MonoBehaviour
    {
        private Transform _transform;

        public float minimumX;
        public float maximumX;
        public float speed = 5;
        public int flipChance = 20;

        private float _facing = 1;

        void Start()
        {
            _transform = transform;

            if (Random.Range(0, 2) == 0)
            {
                Flip();
            }
        }

        void Update()
        {
            Vector3 pos = _transform.localPosition;

            // With flipChance 20, each frame reverses direction with a chance of 1 in 20, so
            // reversals come more often at higher frame rates. A flipChance of 1 reverses every
            // frame.
            if (Random.Range(0, flipChance) == 0)
            {
                Flip();
            }

            pos.x += _facing*speed*Time.deltaTime;

            if (pos.x < minimumX)
            {
                pos.x = minimumX;
                Flip();
            }
            else if (pos.x > maximumX)
            {
                pos.x = maximumX;
                Flip();
            }

            _transform.localPosition = pos;
        }

        private void Flip()
        {
            _facing = _facing == 1 ? -1 : 1;
        }
    }
}
