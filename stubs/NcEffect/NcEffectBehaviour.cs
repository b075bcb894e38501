// Stand-in for the FXMaker effect plug-in (not its code): NcEffectBehaviour, the base component of
// the effect scripts (EffectScriptSample). Nothing of it is called.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
}
