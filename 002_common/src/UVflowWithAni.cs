/*
 * Keeps public UV flow settings; Start only passes the two private fields to util.Unused.
 */
using UnityEngine;

public class UVflowWithAni : MonoBehaviour
{
    public GameObject UVflowObj;
    private float tempUV;
    public float uvSpeed = -1;
    public float delta;

    bool reset = true;

    void Start()
    {
        util.Unused(tempUV);
        util.Unused(reset);
    }
}
