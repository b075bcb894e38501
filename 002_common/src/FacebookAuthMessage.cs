/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using GodLib;


public class FacebookAuthMessage : MonoBehaviour
{
}
