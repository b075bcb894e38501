using UnityEngine;

[ExecuteInEditMode]
public class GetPositionMono : MonoBehaviour
{
    // 계산 방식 Type을 결정
    // NGUI는 높이, 넓이를 구할 때 사용
    public enum Type
    {
        NGUI,
        INGAME,
    }

    // 계산방식 Type
    public Type _calcType;
    // 계산할 Target의 Transform
    public Transform _trnTarget;
    // 계산된 결과
    public Vector3 _ReCalc;

    // GameObject의 Transform
    private Transform _transform;
    private UIWidget _cacheWidget;
    private Vector2 _cacheVec2 = new Vector2();

    private void Awake()
    {
        _transform = transform;
    }

    /// <summary>
    /// 업데이트에서 강조 위치 조정
    /// </summary>
    private void Update()
    {
        Checker();
    }

    /// <summary>
    /// 지정 Target 좌표 맞춰 해당 오브젝트의 위치 변경
    /// 실사이즈 비율 계산하는데 있어서 NGUI camera ViewPort(0~1), Target Camera ViewPort(0~1) 비율로 계산
    /// </summary>
    private void Checker()
    {
        if (_trnTarget == null)
        {
            return;
        }
        //오브젝트 Transform 이 없을 시 Transform 다시 또 찾기
        if (_transform == null)
        {
            _transform = transform;
        }
        Vector3 vecViewPort = Vector3.zero;
        // Both branches only give a viewport position from 0 to 1; it is scaled to UI pixels at
        // the end.
        if (_calcType == Type.NGUI)
        {
            // Target kinematic camera view port에서 NGUI camera view port 로 변환
            Camera inCamera = NGUITools.FindCameraForLayer(_trnTarget.gameObject.layer);
            Vector3 targetScreenPoint = inCamera.WorldToScreenPoint(_trnTarget.position);
            Camera nGUICamera = GUIManager.Instance._CameraAlwaysOnTop;
            vecViewPort = nGUICamera.ScreenToViewportPoint(targetScreenPoint);
        }
        else if (_calcType == Type.INGAME)
        {
            Camera targetCamera = NGUITools.FindCameraForLayer(_trnTarget.gameObject.layer);
            Camera thisCamera = NGUITools.FindCameraForLayer(gameObject.layer);
            // In this branch the target's screen point is turned into a viewport value of this camera.
            vecViewPort = thisCamera.ScreenToViewportPoint(targetCamera.WorldToScreenPoint(_trnTarget.position));
        }

        // 찾았다 변환 부분 !! 정석적으로 화면이 변하면 바로네 적용되는 계산방식
        Vector2 res = util.GetUIResolution();
        // A viewport value of 0.5 on a 1280 wide UI gives x 640, measured from the bottom-left,
        // which matches the spotlight pivot.
        _ReCalc.x = vecViewPort.x * res.x;
        _ReCalc.y = vecViewPort.y * res.y;
    }

    /// <summary>
    /// Target의 좌표를 구하기 위한 함수
    /// </summary>
    /// <param name="target">좌표를 구할 Target</param>
    /// <returns></returns>
    public Vector2 GetTargetPosition(Transform target)
    {
        if (target == null)
        {
            return Vector2.zero;
        }
        _trnTarget = target;
        Checker();
        return new Vector2(_ReCalc.x, _ReCalc.y);
    }

    /// <summary>
    /// Target의 Width와 Height를 구할 때 사용
    /// NGUI를 사용할때만 적용 됨.
    /// </summary>
    /// <param name="target">Width와 Height를 구할 Target</param>
    /// <returns></returns>
    public Vector2 GetTargetWidthHeight(Transform target)
    {
        if (target == null)
        {
            return Vector2.zero;
        }
        _trnTarget = target;
        Checker();
        if (_calcType == Type.NGUI)
        {
            // A widget on a child is tried first, then one on the target itself; with neither,
            // zero is returned, which callers treat as "not an NGUI target".
            _cacheWidget = _trnTarget.GetComponentInChildren<UIWidget>();
            if (_cacheWidget == null)
            {
                _cacheWidget = _trnTarget.GetComponent<UIWidget>();
                if (_cacheWidget == null)
                {
                    return Vector2.zero;
                }
                _cacheVec2.x = _cacheWidget.width;
                _cacheVec2.y = _cacheWidget.height;
                return _cacheVec2;
            }
            else
            {
                _cacheVec2.x = _cacheWidget.width;
                _cacheVec2.y = _cacheWidget.height;
                return _cacheVec2;
            }
        }
        // INGAME targets have no widget size, so zero is returned.
        return Vector2.zero;
    }
}
