using UnityEngine;

/// <summary>
/// The scene-side object of DebugConsole. DebugConsole only holds a reference to it.
/// </summary>
public class DebugConsoleMono : MonoBehaviour
{
}
