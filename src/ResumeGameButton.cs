using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Shown only while a persisted game can be resumed; otherwise it removes itself.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Main Menu/Resume Game Button")]
    public class ResumeGameButton : MonoBehaviour
    {
        private void OnEnable()
        {
            if (!Game.CanResumePersisted)
            {
                Destroy(gameObject);
            }
        }

        private void OnPress(bool isPressed)
        {
            // Checked again because the resumable state can change after OnEnable. Acts on press
            // down only, so a single tap resumes once.
            if (isPressed && Game.CanResumePersisted)
            {
                Game.ResumePersisted();
            }
        }
    }
}
