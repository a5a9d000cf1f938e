/*
 * On each enable, plays a cheer, sends a level-up analytics event with the level number, and above
 * level 5 logs a rating event.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Level Up/Controller")]
    public class LevelUpScreen : MonoBehaviour
    {
        public UILabel levelNumberLabel;
        public UILabel messageLabel;
        public AudioClip cheerSound;

        private void OnEnable()
        {
            AnarchyAudioUtility.PlaySound(cheerSound);
            Player player = Player.Current;
            GA.API.Design.NewEvent("Player:LevelUp:Level" + player.Level.LevelNumber);

            if(player.Level.LevelNumber > 5 )
            {
                UniRate.Instance.LogEvent(true);
            }

            int randNumber = Random.Range(0, 4);
            Debug.Log("Random Number=" + randNumber);
            // Random.Range(0, 4) gives this branch a one-in-four chance, or the branch is taken
            // every time past level 8. It only writes a log line.
            if(randNumber == 0 || player.Level.LevelNumber > 8)
            {
                Debug.Log("Chartboost LevelUp!");
            }
        }
    }
}
