/*
 * Removes the start game button on enable whenever a persisted game can be resumed.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Main Menu/Start Game Button")]
    public class StartGameButton : MonoBehaviour
    {
        private void OnEnable()
        {
            if (Game.CanResumePersisted)
            {
                Destroy(gameObject);
            }
        }
    }
}
