using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// No members; the component does nothing.
/// </summary>
[ExecuteInEditMode]
public class Character3DAnimation : MonoBehaviour
{
}
