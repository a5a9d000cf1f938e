/*
 * Plays the victory sound and records an analytics event each time the victory screen is enabled,
 * then logs a random draw.
 */
using UnityEngine;
using AntWar.Model;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Battle/Victory Controller")]
    public class BattleVictoryScreen : MonoBehaviour
    {
        [SerializeField]
        private AudioClip victorySound;

        [SerializeField]
        private FeedbackScroller _feedback;

        public FeedbackScroller Feedback
        {
            get
            {
                return _feedback;
            }
        }

        void OnEnable()
        {
             AnarchyAudioUtility.PlaySound(victorySound);
             
             // Log a new event
             GA.API.Design.NewEvent("Game:Battle:Screen:Victory");

             // The integer Random.Range excludes its upper bound, so the draw is 0 to 4 and the 0
             // branch runs about one time in five.
             int dice = Random.Range (0, 5);     
             Debug.Log("Random Number=" + dice);
             if(dice == 0)
             {
                Debug.Log("Chartboost Victory!");
            }
        }   
    }
}
