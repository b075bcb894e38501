/*
 * On each enable, reads the pending update size from ResourceManager and converts it to a rounded
 * figure, then on the next frame substitutes it into the label's own text as a format placeholder.
 */
using UnityEngine;
using GodLib;
using System;

public class UpdateSizeLabel : MonoBehaviour
{
    UILabel label;
    public long updateSize;
    public double prefix;
    bool isVisible;

    void Awake() {
        label = GetComponent<UILabel> ();
        if(label == null )
            MLog.LogError("[UpdateSizeLabel::Awake] Not Find UILabel");
    }

    void Start() {
   
    }

    void OnEnable() {
        isVisible = true;

        updateSize = ResourceManager._updateSize;
        // Integer division by 1024 comes first: 5,242,880 gives 5120, then 5.12.
        prefix = updateSize / 1024 / 1000d ;
        prefix = Math.Round(prefix, 2);

    }

    void OnDisable() {
        isVisible = false;
   
    }


    void Update () {
        if(isVisible )
        {
            label.text = string.Format (label.text, prefix.ToString ());
            // Cleared so the formatting happens only once per enable.
            this.isVisible =false;
        }
    }
}
