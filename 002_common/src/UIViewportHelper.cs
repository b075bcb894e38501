/*
 * Requires a UIViewport and runs in edit mode; it holds a panel reference and a refresh flag but
 * defines no methods.
 */
using UnityEngine;

[RequireComponent(typeof(UIViewport))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/ViewportHelper")]
public class UIViewportHelper : MonoBehaviour
{
    public UIPanel _Panel;
    public bool _Refresh;
    private UIViewport _viewPort;
}
