/*
 * On creation, destroys this object, or its whole root hierarchy, after deadTime seconds.
 */
using GodLib;
using UnityEngine;

public class DeadTime : MonoBehaviour
{
    public bool destroyRoot;

    public float deadTime = 1.5f;

    void Awake()
    {
        Destroy(destroyRoot ? this.transform.root.gameObject : this.gameObject, deadTime);
    }
}
