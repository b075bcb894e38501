/*
 * An empty Unity component class with no fields or methods.
 */
using UnityEngine;

public class GUISkillList : MonoBehaviour
{
}
