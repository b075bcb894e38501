/*
 * Drags the lobby camera vertically when a press starts on the agit_bg background, keeping the
 * camera's y between limits derived from a BoxCollider. LateUpdate reads mouse or touch input,
 * CalcTouched decides whether a drag may start, and OnTouchDrag moves and clamps the camera.
 */
using UnityEngine;

public class AgitMapScroll : MonoBehaviour
{
    public Camera _cam;
    public BoxCollider _collider;

    private bool _touched;
    private Vector3 _prevMousePos;

    /// <summary>
    /// Used both for the clamp limits and to turn viewport deltas into camera units.
    /// </summary>
    private Vector2 _uiResolution;

    private float _limitMinY;
    private float _limitMaxY;

	private void OnEnable()
	{
        _uiResolution = util.GetUIResolution();
        if (_collider != null)
        {
            // The limits keep half a screen height inside the collider's top and bottom. For
            // example, center.y 0, size.y 2000 and a UI height of 1280 give a max of 360 and a min
            // of -360. They are recomputed only in OnEnable.
            _limitMaxY = (_collider.center.y + _collider.size.y / 2f) - (_uiResolution.y / 2f);
            _limitMinY = (_collider.center.y - _collider.size.y / 2f) + (_uiResolution.y / 2f);
        }
	}
    
    private void LateUpdate()
    {
        if (_cam == null)
        {
            return;
        }
        if (_collider == null)
        {
            return;
        }

        // Mouse input is handled only while there are no touches, so both paths cannot move the
        // camera in the same frame.
        if (Input.touchCount == 0 && Input.GetMouseButtonDown(0))
        {
            _prevMousePos = Input.mousePosition;
            Ray cameraRay = _cam.ScreenPointToRay(Input.mousePosition);
            CalcTouched(cameraRay);
        }
        else if (Input.touchCount == 0 && Input.GetMouseButton(0) && _touched)
        {
            if (_prevMousePos != Input.mousePosition && _touched)
            {
                OnTouchDrag(Input.mousePosition - _prevMousePos);
            }
            _prevMousePos = Input.mousePosition;
        }
        if (Input.touchCount > 0)
        {
            // Only the first touch is used.
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                Ray cameraRay = _cam.ScreenPointToRay(touch.position);
                CalcTouched(cameraRay);
            }
            if (touch.phase == TouchPhase.Moved)
            {
                if (_touched)
                {
                    OnTouchDrag(touch.deltaPosition);
                }
            }
        }
    }

    /// <summary>
    /// A press counts only if the last UI hit is not on a non-Default layer and a Default-layer ray
    /// hits the collider named agit_bg.
    /// </summary>
    private void CalcTouched(Ray ray)
    {
        // UI에 와치되는 건 배제
        if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.gameObject.layer != LayerMask.NameToLayer("Default"))
        {
            _touched = false;
            return;
        }

        // 2d 콜라이더도 matching 될 수 있으니 필터
        RaycastHit cameraHit;
        int layerMask = (1 << LayerMask.NameToLayer("Default"));
        if (Physics.Raycast(ray, out cameraHit, float.MaxValue, layerMask))
        {
            _touched = cameraHit.collider.name.Equals("agit_bg");
        }
        else
        {
            _touched = false;
        }
    }

    /// <summary>
    /// Moves only on y and ignores x. The camera moves against the drag, so content follows the
    /// pointer. For example, a 96 pixel drag on a 1920 pixel screen is 0.05 of the viewport; times
    /// a UI height of 1280, that lowers the camera by 64.
    /// </summary>
    private void OnTouchDrag(Vector2 screenDelta)
    {
        Vector3 wdelta = _cam.ScreenToViewportPoint(screenDelta);
        Vector3 delta = new Vector3(0f, wdelta.y * _uiResolution.y, 0f);
        _cam.transform.localPosition -= delta;

        Vector3 localPosition = _cam.transform.localPosition;
        if (_cam.transform.localPosition.y > _limitMaxY)
        {
            _cam.transform.localPosition = new Vector3(localPosition.x, _limitMaxY, localPosition.z);
        }
        else if (_cam.transform.localPosition.y < _limitMinY)
        {
            _cam.transform.localPosition = new Vector3(localPosition.x, _limitMinY, localPosition.z);
        }
    }
}
