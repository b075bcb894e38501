/*
 * MakeColorKeeper adds a ColorKeeper to every UIWidget on this object and its descendants,
 * inactive ones included. It skips objects that already have one, so repeated calls add no
 * duplicates.
 */
using UnityEngine;

public class ColorKeeperMaker : MonoBehaviour {

    public void MakeColorKeeper()
    {
        var childs = this.GetComponentsInChildren<UIWidget>(true);

        if (childs != null)
        {
            for(int i = 0; i < childs.Length; ++i)
            {
                if(childs[i].GetComponent<ColorKeeper>() == null)
                {
                    childs[i].gameObject.AddComponent<ColorKeeper>();
                }
            }
        }
	}

    void Update()
    {

    }
}
