using UnityEngine;
using System.Collections;
using GodLib;

[ExecuteInEditMode]
public class GUISpotLight : MonoBehaviour
{
    // 튜토리얼 타입에 따라 "강조 타입" 을 결정 합니다.
    // 정상적인 순서(될만한 순서)를 고려하여 만들었습니다.
    public enum LIGHT_TYPE
    {
        CIRCLE,                         
        SQUARE ,                        
		TRANSPARENT,      
    }

    // 보이고 안보임을 명령 하는 변수
	public bool _isPlay;
    // 강조할 object
	public Transform _TargetGameObject;
    // x축으로 움직일 길이
    [Range(0, 3000)]
    public float _x;
    // y축으로 움직일 길이
	[Range(0, 3000)]
	public float _y;
    // 가로 길이
    [Range(0, 3000)]
    public float _width = 100;
    // 세로 길이
    [Range(0, 3000)]
	public float _height = 50;
    // 강조타입
    private LIGHT_TYPE _lightType = LIGHT_TYPE.TRANSPARENT;
    // color
    public Color _color = Color.black;
    // 투명도 alpha
    [Range(0f, 1f)]
    public float _alpha = 0.9f;
    // 강조 하고 남은 부분을 잠굴지 여부 판단
    public bool _isLock = true;
    // Block Widget에 적용될 자동 이동 width, height값 설정할 것인지 여부 판단
    public bool _isAutoAdjustLock;
    // 강조 반복 여부 판단
    public bool _isReplaySpotLight = false;
    // 강조 완료 후 touch effect 표시 여부 판단
    public bool _isTouchEffect;
    // 강조될 Rect
    private Rect _innerRect = new Rect(0, 0, 100, 100);
    // 강조될 영역을 표시한는 UI rectangle
    private UIWidget[] _blockWidget = new UIWidget[4];
	private Transform[] _trnBlockWidget = new Transform[4];
    // 강조할 object의 transform 값 저장
    private Transform _trnGoal;
    // this object의 transform값 저장
    private Transform _pivot;
    // 강조 UI 표시 용 Texture
    private UITexture _lightPoint;
    private GetPositionMono _getPositionMono;
    // 강조 옵션 : 강조되는 부분 외에 block
    private GameObject _goLock;
	private GameObject _goBlocker;
    // 강조 옵션 : 강조를 done한 영역일 시 touch effect
    private GameObject _goTouchEffect;
    // 임시 Vector3 변수
    private static Vector3 _cachedVec3 = new Vector3();
    // 강조 되는 속도
    private const float _kAniTime = 0.25f;

    /// <summary>
    /// Setting this swaps the dim texture; the type is only stored when it differs from the current
    /// one.
    /// </summary>
    public LIGHT_TYPE lightType
    {
        get
        {
            return _lightType;
        }

        set
        {
            ChangeLightPointTexture(value);
        }
    }

    private void Awake()
    {
		InitComponent();
    }

	private void OnEnable()
	{
		InitComponent();
	}

	private void Update()
	{
		if (_isPlay)
		{
			Show();
		}

        Redraw();
	}

	/// <summary>
    /// 강조 용 show 함수
    /// </summary>
    /// <param name="target">강조할 target gameObject</param>
    /// <param name="calcType">계산 Type</param>
    /// <param name="lightType">강조 Type</param>
    public void Show(Transform target, GetPositionMono.Type calcType, LIGHT_TYPE lightType = LIGHT_TYPE.CIRCLE,
        float width = -1, float height = -1)
    {
        if (target == null)
        {
            MLog.LogWarning("GUISpotLight - NULL target!");
            return;
        }
        _TargetGameObject = target;
        Vector2 targetWidthHeight = new Vector2();
        _getPositionMono._calcType = calcType;
        if (calcType == GetPositionMono.Type.NGUI)
        {
            targetWidthHeight = _getPositionMono.GetTargetWidthHeight(_TargetGameObject);
            if (targetWidthHeight == Vector2.zero)
            {
                MLog.LogWarning("Target doesn't have NGUI WIDGET. : " + _TargetGameObject.name);
                Hide();
                return;
            }
            _width = targetWidthHeight.x;
            _height = targetWidthHeight.y;
            // -1 means "keep the size measured from the widget"; any other value overrides it.
            if (width != -1)
            {
                _width = width;
            }
            if (height != -1)
            {
                _height = height;
            }
        }
        else
        {
            if (width != -1)
            {
                _width = width;
            }
            if (height != -1)
            {
                _height = height;
            }
        }
        // Always true here, since a null target returned at the top; the position is read for both
        // calc types.
        if(target != null)
        {
            targetWidthHeight = _getPositionMono.GetTargetPosition(_TargetGameObject);
        }
        // targetWidthHeight is reused to hold the target position from this point on, not its
        // size.
        _x = targetWidthHeight.x;
        _y = targetWidthHeight.y;
        ChangeLightPointTexture(lightType);
        Show();
    }

    /// <summary>
    /// 좌표, 가로, 세로 값으로 강조 하는 Show 함수
    /// </summary>
    /// <param name="x">x 좌표</param>
    /// <param name="y">y 좌표</param>
    /// <param name="width">가로 크기</param>
    /// <param name="height">세로 크기</param>
    /// <param name="lightType">강조 타입</param>
    public void Show(float x, float y, float width, float height,
        LIGHT_TYPE lightType = LIGHT_TYPE.CIRCLE)
    {
        _x = x;
        _y = y;
        _width = width;
        _height = height;
        ChangeLightPointTexture(lightType);
        Show();
    }

    /// <summary>
    /// 공통 Show 함수
    /// </summary>
	private void Show()
	{
		gameObject.SetActive(true);
        _goTouchEffect.SetActive(false);

		// In edit mode the overlay is only redrawn, because coroutines are not run for the
		// preview.
		if (!Application.isPlaying)
		{
			_isPlay = false;
			return;
		}

		// Restarting by name cancels a shrink already running, so two animations never fight over
		// _width and _height.
		StopCoroutine("PlaySpotLight");
		StartCoroutine("PlaySpotLight",
            new SpotLightInfo()
            {
				initialSize = new Vector2(_lightPoint.width - 1, _lightPoint.height - 1),
				finalSize = new Vector2(_width, _height),
			});
        Redraw();
		// _isPlay is a one-shot request: Update calls Show only on the frame it is set, then it is
		// cleared here.
		_isPlay = false;
	}

	public void Hide()
	{
        // Growing the cut-out back to full screen before deactivating means the next Show starts
        // from the same full-screen state.
        _width = _lightPoint.width - 1;
        _height = _lightPoint.height - 1;
        Redraw();
        _goTouchEffect.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>
    /// 컴포넌트 초기화
    /// </summary>
	private void InitComponent()
	{
        _pivot = util.GetComponent<Transform>(gameObject, "Pivot", false);
        _trnGoal = util.GetComponent<Transform>(gameObject, "Pivot/Target", false);
		_lightPoint = util.GetComponent<UITexture>(gameObject, "LightPoint", false);
        _getPositionMono = util.GetComponent<GetPositionMono>(gameObject, "Pivot", false);
        _goBlocker = util.Find(gameObject, "Blocker", false);
        _goBlocker.SetActive(false);
        _goTouchEffect = util.Find(gameObject, "Pivot/Target/TOUCH_EFFECT", false);
        _goTouchEffect.SetActive(false);
		// The texture must use the inner-sliced type for _InnerRect to cut the highlight hole out
		// of the dim layer.
		_lightPoint.type = UIBasicSprite.Type.InnerSliced_Mojito;
        _innerRect = _lightPoint._InnerRect;

        // The dim texture is sized to the whole UI resolution so it covers the full screen.
        Vector2 res = util.GetUIResolution();
        _lightPoint.width = (int)res.x;
        _lightPoint.height = (int)res.y;

        // Pivot is moved at end of frame so it reads the final texture size; it sits at the
        // bottom-left corner, which makes _x and _y offsets from the screen's bottom-left.
        StartCoroutine(SetPivot());

        _goLock = util.Find(gameObject, "Pivot/Target/Lock", false);
        for (int i = 0; i < 4; i++)
        {
            _blockWidget[i] = util.GetComponent<UIWidget>(gameObject, "Pivot/Target/Lock/Block" + i, false);
			_trnBlockWidget[i] = _blockWidget[i].transform;
        }
	}

    IEnumerator SetPivot()
    {
		// Waits until the end of the frame so the width and height set above have taken effect.
		yield return new WaitForEndOfFrame();
        _cachedVec3.x = -(_lightPoint.width / 2);
        _cachedVec3.y = -(_lightPoint.height / 2);
        _cachedVec3.z = 0;
        _pivot.localPosition = _cachedVec3;
    }

    /// <summary>
    /// 강조 UI 부분 다시 그리기 
    /// </summary>
	private void Redraw()
	{
        if (_lightPoint == null)
        {
            return;
        }
		//강조 할 대상 object 좌표 넣기 
		if (_trnGoal != null)
		{
			_cachedVec3.x = _x;
			_cachedVec3.y = _y;
			_cachedVec3.z = 0;
			_trnGoal.localPosition = _cachedVec3;
            _innerRect.x = _trnGoal.localPosition.x;
            _innerRect.y = _trnGoal.localPosition.y;
        }
        //가로 세로 크기
        _innerRect.width = _width;
		_innerRect.height = _height;
		_lightPoint._InnerRect = _innerRect;
        //배경 색, 투명도
		_lightPoint.color = _color;
		_lightPoint.alpha = _alpha;
        SetLockBlock();
        SetBlockCollider();
        SetTargetObject();
        _lightPoint.MarkAsChanged();
    }

    /// <summary>
    /// Block Widget 강조 한영에 맞추어 이동
    /// </summary>
	private void SetBlockCollider()
	{
        if (!_isAutoAdjustLock)
        {
            return;
        }
        SetBlockCollider(_width, _height);
	}

    /// <summary>
    /// 강조될 범위에 따라 주변 부분을 막기 위한 Widget 위치 조정
    /// </summary>
    /// <param name="width">강조될 width</param>
    /// <param name="height">강조될 height</param>
	private void SetBlockCollider(float width, float height)
	{
        //Block 좌측
        _cachedVec3.x = 0;
        _cachedVec3.y = 0;
        _cachedVec3.z = 0;
        _cachedVec3.x = -(width / 2);
        _trnBlockWidget[0].localPosition = _cachedVec3;
        // Left block fills from the screen's left edge to the cut-out's left edge: a target at x
        // 500 with width 200 gives 500 - 100 = 400.
        _blockWidget[0].width = (int)_trnGoal.localPosition.x - (int)(width / 2);
        // 2000 is a fixed height meant to reach past the top and bottom of the screen.
        _blockWidget[0].height = 2000;
        //Block 우측
        _cachedVec3.x = width / 2;
        _trnBlockWidget[1].localPosition = _cachedVec3;
        // Right block fills from the cut-out's right edge to the screen width: 1280 - (500 + 100)
        // = 680.
        _blockWidget[1].width = _lightPoint.width - (int)(_trnGoal.localPosition.x + width / 2);
        _blockWidget[1].height = 2000;
        //Block 하단
        _cachedVec3.x = 0;
        _cachedVec3.y = -(height / 2);
        _trnBlockWidget[2].localPosition = _cachedVec3;
        // Top and bottom blocks are 100 wider than the hole so they overlap the side blocks at the
        // corners.
        _blockWidget[2].width = (int)width + 100;
        _blockWidget[2].height = (int)_trnGoal.localPosition.y - (int)(height / 2);
        //Block 상단
        _cachedVec3.y = height / 2;
        _trnBlockWidget[3].localPosition = _cachedVec3;
        _blockWidget[3].width = (int)width + 100;
        _blockWidget[3].height = _lightPoint.height - (int)(_trnGoal.localPosition.y + height / 2);
	}
    
    /// <summary>
    /// Target 객체 넣기
    /// </summary>
    private void SetTargetObject()
    {
        if (_TargetGameObject == null)
        {
            return;
        }
		if (_getPositionMono == null)
		{
			return;
		}
		_getPositionMono._trnTarget = _TargetGameObject;
    }

    /// <summary>
    /// 강조 하고 남은 부분 조정
    /// </summary>
	private void SetLockBlock()
	{
		if (_isLock)
		{
			_goLock.SetActive(true);
		}
		else
		{
			_goLock.SetActive(false);
		}
	}

    /// <summary>
    /// 강조 Animation 하는 부분
    /// </summary>
    /// <param name="info">강조 관련 정보 값 SpotLightInfo</param>
    /// <returns></returns>
	private IEnumerator PlaySpotLight(SpotLightInfo info)
	{
        _goBlocker.SetActive(true);
		float elapsed = 0f;

		float initialInnerWidth = info.initialSize.x;
		float initialInnerHeight = info.initialSize.y;

		float targetInnerWidth = info.finalSize.x;
		float targetInnerHeight = info.finalSize.y;

        float t = 0;
        // The block widgets are placed at the final size first, so touches outside the target are
        // held back for the whole shrink.
        SetBlockCollider(targetInnerWidth, targetInnerHeight);
		// t is updated after the lerp, so the last frame inside the loop can stop short of 1; the
		// sizes are snapped to the target after the loop.
		while (1f > t)
		{
			_width = Mathf.Lerp(initialInnerWidth, targetInnerWidth, t);
			_height = Mathf.Lerp(initialInnerHeight, targetInnerHeight, t);

			elapsed += Time.deltaTime;
			// t goes 0 to 1 over _kAniTime; at 60 fps about 15 frames.
			t = elapsed / _kAniTime;
			yield return null;
		}

		_width = targetInnerWidth;
		_height = targetInnerHeight;
        SetBlockCollider(_width, _height);

        _goBlocker.SetActive(false);

        if (_isTouchEffect)
        {
            _goTouchEffect.SetActive(true);
        }
        if (_isReplaySpotLight)
        {
            // On replay the new coroutine starts a fresh shrink from full screen after a 2.5
            // second pause, and keeps looping while _isReplaySpotLight stays true.
            yield return new WaitForSeconds(2.5f);

            _goBlocker.SetActive(true);
            StartCoroutine("PlaySpotLight",
                new SpotLightInfo()
                {
                    initialSize = new Vector2(_lightPoint.width - 1, _lightPoint.height - 1),
                    finalSize = new Vector2(targetInnerWidth, targetInnerHeight),
                });
        }
	}

    /// <summary>
    /// 강조 영역 Texture 바꾸기
    /// </summary>
    /// <param name="lightType">강조 타입</param>
    private void ChangeLightPointTexture(LIGHT_TYPE lightType)
    {
        // Returns early for an unchanged type so the texture is not reloaded on every Show.
        if (_lightType == lightType)
        {
            return;
        }
        _lightType = lightType;
        if (_lightType == LIGHT_TYPE.CIRCLE)
        {
            UtilForNGUI.SetTexture2(_lightPoint, "Sprite/common_spotlight_circle_dim");
            // The border is the slice margin kept unstretched around the hole edge; the square
            // texture uses a wider 30.
            _lightPoint.border = new Vector4(10, 10, 10, 10);
        }

        if (_lightType == LIGHT_TYPE.SQUARE)
        {
            UtilForNGUI.SetTexture2(_lightPoint, "Sprite/common_spotlight_square_dim");
            _lightPoint.border = new Vector4(30, 30, 30, 30);
        }

        if (_lightType == LIGHT_TYPE.TRANSPARENT)
        {
            UtilForNGUI.SetTexture2(_lightPoint, "Sprite/common_spotlight_transparent");
        }
    }
}
/// <summary>
/// Start and end sizes for one shrink of the cut-out, passed to the coroutine by name.
/// </summary>
public class SpotLightInfo
{
	public Vector2 initialSize;
	public Vector2 finalSize;
}
