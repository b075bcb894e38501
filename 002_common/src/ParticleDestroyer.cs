/*
 * In Awake, removes every ParticleSystem component under this object, inactive ones included. For
 * MINIGAME this happens only when the current scene is SCENE_MINIGAME, for ALL it always happens,
 * and for NONE it never does.
 */
using System.Collections;
using UnityEngine;
using GodLib;

public class ParticleDestroyer : MonoBehaviour
{
    public enum TYPE
    {
        MINIGAME,
        ALL,
        NONE
    }

    public TYPE _type = TYPE.MINIGAME;

    void Awake()
    {
        if (this._type == TYPE.MINIGAME)
        {
            if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_MINIGAME)
            {
                return;
            }
        }
        else if (this._type == TYPE.NONE)
        {
            return;
        }
        StartCoroutine(DeleteParticleSystema());
    }

    IEnumerator DeleteParticleSystema()
    {
        var particleList = GetComponentsInChildren<ParticleSystem>(true);

        System.Collections.IEnumerator enumerator = particleList.GetEnumerator();
        while(enumerator.MoveNext())
        {
            ParticleSystem particle = enumerator.Current as ParticleSystem;

            // Only the component is destroyed, and Unity applies this at the end of the frame; the
            // GameObjects that carried the systems remain.
            Destroy(particle);
        }

        yield return null;
    }
}
