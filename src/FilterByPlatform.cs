/*
 * Destroys its GameObject on enable unless the running platform passes the chosen include or
 * exclude mask. In the editor, a flag can force the object to be kept under Include or removed
 * under Exclude. The platform is detected once and cached in statics for all instances, and
 * unrecognised runtimes count as Desktop.
 */
using System;
using UnityEngine;

namespace AntWar
{
[AddComponentMenu("AntWar/Filter/By Platform")]
public class FilterByPlatform : MonoBehaviour
{
    /// <summary>
    /// Only one method applies at a time; the bit values are not combined.
    /// </summary>
    public enum FilterMethod
    {
        Include = (1 << 0),
        Exclude = (1 << 1),
    }

    [Flags]
    public enum Platform 
    {
        Desktop = (1 << 0),
        WebPlayer = (1 << 1),
        iOS = (1 << 2),
        Android = (1 << 3),
        WindowsPhone8 = (1 << 4),
    }

    [SerializeField] private bool _forceEditorPlatform = false;
    [SerializeField] private FilterMethod _filterMethod = FilterMethod.Include;
    /// <summary>
    /// All bits are set by default, so an Include filter keeps the object on every platform.
    /// </summary>
    [SerializeField, BitMask(typeof(Platform))] private Platform _platforms = (Platform)~0;

    private static Platform s_CurrentPlatform;
    private static bool s_HasDetectedCurrentPlatform = false;
    private static Platform CurrentPlatform {
        get {
            // Set before the switch, so detection runs only once.
            if ( ! s_HasDetectedCurrentPlatform) {
                s_HasDetectedCurrentPlatform = true;

                switch (Application.platform) {
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.LinuxPlayer:
                    case RuntimePlatform.OSXDashboardPlayer:
                        s_CurrentPlatform = Platform.Desktop;
                        break;

                    case RuntimePlatform.OSXWebPlayer:
                    case RuntimePlatform.WindowsWebPlayer:
                    case RuntimePlatform.NaCl:
                        s_CurrentPlatform = Platform.WebPlayer;
                        break;

                    case RuntimePlatform.IPhonePlayer:
                        s_CurrentPlatform = Platform.iOS;
                        break;

                    case RuntimePlatform.Android:
                        s_CurrentPlatform = Platform.Android;
                        break;

                    case RuntimePlatform.WP8Player:
                        s_CurrentPlatform = Platform.WindowsPhone8;
                        break;

                    default:
                        s_CurrentPlatform = Platform.Desktop;
                        break;
                }
            }

            return s_CurrentPlatform;
        }
    }

    private void OnEnable () 
    {
        bool isActive = true;
        switch (_filterMethod) {
        case FilterMethod.Include:
            if (_forceEditorPlatform && Application.isEditor) {
                isActive = true;
            }
            else {
                // Kept only when the current platform's bit is set in the mask.
                isActive = (_platforms & CurrentPlatform) == CurrentPlatform;
            }
            break;

        case FilterMethod.Exclude:
            if (_forceEditorPlatform && Application.isEditor) {
                isActive = false;
            }
            else {
                // Kept only when the current platform's bit is clear in the mask.
                isActive = (_platforms & CurrentPlatform) == 0;
            }
            break;
        }

        // If the method matches neither case, isActive stays true and the object is kept.
        if (!isActive) {
            Destroy(gameObject);
        }
    }
}
}
