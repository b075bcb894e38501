/*
 * Turns off each non-looping particle effect under this object once it finishes. Awake records
 * those systems together with their GameObjects. Every OnEnable reactivates them all and starts a
 * per-frame poll. The poll deactivates each GameObject whose system is no longer alive and ends
 * once none is left active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemAutoDeactive : MonoBehaviour
{
    class DATA
    {
        public ParticleSystem _ps;
        public GameObject _go;
    }
    List<DATA> _lstData = new List<DATA>();

    void Awake()
    {
        var childs = this.transform.GetComponentsInChildren<ParticleSystem>(true);
        if(childs == null || childs.Length == 0)
        {
            return;
        }

        //child 중에 loop 속성이 활성화 되어 있지 않은 파티클만 셋 셋.
        for(int i = 0; i < childs.Length; ++i)
        {
            // Looping systems stay alive, so including them would keep the poll running forever.
            if(childs[i].main.loop == true)
            {
                continue;
            }

            DATA data = new DATA();
            data._ps = childs[i];
            data._go = childs[i].gameObject;
            _lstData.Add(data);
        }
    }

    void OnEnable()
    {
        for(int i = 0; i < _lstData.Count; ++i)
        {
            _lstData[i]._go.SetActive(true);
        }

        StartCoroutine(Co_DealyActiveFalse());
    }

    IEnumerator Co_DealyActiveFalse()
    {
        while(true)
        {
            int aliveCount = 0;

            for(int i = 0; i < _lstData.Count; ++i)
            {
                DATA data = _lstData[i];

                if(data._go.activeSelf == false)
                {
                    continue;
                }

                if(data._ps.IsAlive() == false)
                {
                    data._go.SetActive(false);
                }

                // A system is still counted on the frame it is deactivated, so the poll ends one
                // frame after the last one turns off.
                ++aliveCount;
            }

            if(aliveCount == 0)
            {
                yield break;
            }

            yield return null;
        }
    }
}
