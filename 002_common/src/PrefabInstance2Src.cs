/*
 * Serializable component holding an update sequence number and a private re-save flag, with no
 * behavior of its own.
 */
using UnityEngine;
using System;
using LitJson;

[AddComponentMenu("Mojito/Prefab Instance2 src")]
[System.Serializable]
public class PrefabInstance2Src : MonoBehaviour {
    public int _UpdateSeq = 0;

    private bool _isReSaveState = false;
}
