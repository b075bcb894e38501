/*
 * Declares an empty component with no fields or behavior.
 */
using UnityEngine;

public class popup_today_skillcard : MonoBehaviour
{
}
