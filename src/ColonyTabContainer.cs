/*
 * When its container becomes active, this stops all other sounds and plays the tab's optional
 * clip.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Colony Tab Container")]
    public class ColonyTabContainer : MonoBehaviour
    {
        public ColonyTab tab;

        public AudioClip audioClip;

        private void OnEnable()
        {
            if (audioClip != null)
            {
                AnarchyAudioUtility.StopAllSounds();
                AnarchyAudioUtility.PlaySound(audioClip);
            }
        }
    }
}
