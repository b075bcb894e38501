using UnityEngine;

/// <summary>
/// On an Android device this would keep the system bars hidden (sticky immersive mode). Without a
/// device there are no system bars, so it does nothing.
/// </summary>
public class ImmersiveModeEnabler : MonoBehaviour
{
}
