using GodLib;
using UnityEngine;

public class SpinDrag : MonoBehaviour
{
    private Transform _selfTransform; // 자신의 트랜스폼.

    public Transform _targetTransform; // 타겟의 트랜스폼. 기본적으로 Scroll_tr라는 이름을 가진 트랜스폼을 타겟으로 잡아준다.

    public TweenRotation _tweenRotation;
    public UICamera _ui_camera;
    public Transform _camera_transform;

    public DirectGachaSkillCard _directGachaSkillCard;

    public int _fixAngle = 24;       // 고정되는 각도.
    public int _max_force = 8;      // 힘

    public float _rotate_amount = 200f;       // 회전양.
    public float _spring = 2.0f;                // 탄성 정도.
    public float _auto_rot_duration = 0.1f;     // Tween 회전 소요시간.

    public bool _isPress;   // 스핀 영역 누름 상태 flag

    public bool _isDrag;          // 드래그 상태 flag
    public bool _isInterpolate;   // 짜투리 각도 보정 flag
    public bool _isAutoRotate;    // 자동 회전 상태 flag

    public float _deltaTime;      // 프레임 변화량
    public float _deltaAngle;     // 각도 변화량.
    public float _currentAngle;   // 현재각도.
    public float _targetAngle;    // 타겟각도 : Spring 적용됨.

    private float _anglePerPixel;   // 한 픽셀당 움직이는 각도.

    private EventDelegate.Callback _callback_auto_rotate;

    private bool _skipInput;

    public bool SkipInput
    {
        get { return _skipInput; }
        set
        {
            // Turning input back on resets the drag state, so no old press or target carries over.
            if (_skipInput && !value)
                Reset();

            _skipInput = value;
        }
    }

    void Awake()
    {
        _selfTransform = transform;
    }

    void Start()
    {
        /// _targetTransform 값이 지정되어있지 않은 상태라면 Scroll_tr가 그것이 된다.
        if (_targetTransform == null)
        {
            _targetTransform = util.Find(transform.parent.gameObject, "BG_FOG_LIGHT_CAMERA/camera_anim/Scroll_tr").transform;
        }

        if (_targetTransform != null)
        {
            _tweenRotation = _targetTransform.gameObject.GetOrAddComponent<TweenRotation>();
        }

        if (_ui_camera == null)
        {
            _ui_camera = util.Find(transform.parent.gameObject, "BG_FOG_LIGHT_CAMERA/camera_anim/Scroll_tr/Camera").GetComponent<UICamera>();
            _camera_transform = _ui_camera.transform;
        }
    }

    public void Reset()
    {
        _deltaAngle = 0;
        _targetAngle = 0;
        _isDrag = false;
        _isInterpolate = false;
        _isPress = false;
    }

    void FixedUpdate()
    {
        if (_skipInput)
            return;

        /// 클릭되었을 때 이미지가 회전하는 비율 조정.
        _anglePerPixel = _rotate_amount / Screen.width;

        if (_isPress)
        {
            if (_isDrag)
            {
                UpdateDragAngle();
            }
        }
        else if (_isDrag || _isInterpolate)
        {
            UpdateDragAngle();
        }
    }

    /// <summary>
    /// Springs _currentAngle toward _targetAngle, then applies the angle to both the target and
    /// this transform.
    /// </summary>
    void UpdateDragAngle()
    {
        /// 현재각을 타겟각으로 smooth취급하여 변화시킴.  
        _currentAngle = NGUIMath.SpringLerp(_currentAngle, _targetAngle, _spring, Time.smoothDeltaTime);

        /// 보정 처리
        int _current = Mathf.CeilToInt(_currentAngle);
        int _target = Mathf.CeilToInt(_targetAngle);

        _current = Mathf.Abs(_current);
        _target = Mathf.Abs(_target);

        /// 최종값 보정 처리. -0.1 오차를 해결하지 않에 도착하지 않았다고 판단하는 경우를 해결했음.
        if (_current > _target - 2 && _current < _target + 2)
        {
            _currentAngle = _targetAngle;
            _isDrag = false;
            _isInterpolate = false;

            // The angle wraps past one full turn in either direction. The target wraps with it so
            // the spring does not swing back.
            if (_currentAngle > 360f)
            {
                _currentAngle = _currentAngle % 360f;
                _targetAngle = _currentAngle;
            }

            if (_currentAngle < -360f)
            {
                _currentAngle = _currentAngle % 360f;
                _targetAngle = _currentAngle;
            }

            SoundManager.instance.StopEffectLoopSound("FX_SkillGacha_Roll");

        }
            
        /// 현재각도 값에 따라 회전 처리
        _targetTransform.localRotation = Quaternion.Euler(0, _currentAngle, 0);
        _selfTransform.localRotation = Quaternion.Euler(0, _currentAngle, 0);
    }

    public void OnClick()
    {
        if (_isAutoRotate)
            return;

        if (_directGachaSkillCard.IsPlayAnimation())
            return;
        if (SkipInput)
            return;

        MLog.Log("SpinDrag.OnClick : " + UICamera.lastEventPosition + " Screen.Width : " + Screen.width + " Width division : " + Screen.width * 0.5f);

        // A tap is ignored while a drag or snap is still settling. A tap on the left half turns
        // one slot with dir 1, and a tap on the right half turns with dir -1.
        if (false == _isDrag && false == _isInterpolate)
        {
            if (UICamera.lastEventPosition.x <= Screen.width * 0.5f)
            {
                _callback_auto_rotate = new EventDelegate.Callback(OnFinishAutoRotate);
                EventDelegate ed = new EventDelegate(_callback_auto_rotate);
                ed.oneShot = true;

                AutoRotate(1, ed);
            }
            else
            {
                _callback_auto_rotate = new EventDelegate.Callback(OnFinishAutoRotate);
                EventDelegate ed = new EventDelegate(_callback_auto_rotate);
                ed.oneShot = true;

                AutoRotate(-1, ed);
            }
        }
    }

    void OnFinishAutoRotate()
    {
        _isAutoRotate = false;
        SoundManager.instance.StopEffectLoopSound("FX_SkillGacha_Roll");
        // The tween turns only the target, so this transform is synced to it afterwards.
        _selfTransform.localRotation = _targetTransform.localRotation;
        _currentAngle = Mathf.Round(_targetTransform.localEulerAngles.y);
        _targetAngle = _currentAngle;
    }

    public void OnPress(bool press)
    {
        if (_isAutoRotate)
            return;

        if (_directGachaSkillCard.IsPlayAnimation())
            return;

        /// 플래그 갱신
        _isPress = press;

        if (!_isPress)
        {
            /** 터치를 떼는 순간 터치를 하기 시작한 이후로 걸린시간을 체크해서
            걸린 시간이 지정된 시간 이하일 때 Flick 처리를 한다. 
            터치한 이후 시간이 많이 지났는데 각도값의 변화량이 크면 정상적인 빠른 드래그로 판단하여 
            Flick처리를 하지 않는다.**/

            /// 프레임 갱신
            _deltaTime = Time.realtimeSinceStartup - _deltaTime;

            // A flick counts only when the release comes within 0.3 s of the press.
            if (_deltaTime > 0f && _deltaTime < 0.3f)
            {
                /// 각도의 변화량과 프레임 간의 차이(+단말기성능에 따라 자동을 경과될 시간)값을 곱해준다.
                /// 드래그하는 정도를 계산한다.
                float force = (_deltaAngle * _deltaTime);

                /// 각도값을 최대각도값과 최소각도값 사이로 보정한다.
                /// 터치 후 누른 시간이 짧을 수록 심각하게 보정처리 된다.
                /// 누른 시간이 길수록 꽤 많은 각도 변이가 가능함.
                /// FixAngle의 절반값을 추가 처리하여 회전이 부족해지는 현상을 보완
                var _max = _fixAngle * _max_force;

                if (force < 0)
                {
                    force += -_fixAngle * _max_force * 0.5f;

                    if (force < -_max)
                        force = -_max;
                }
                else
                {
                    force += _fixAngle * _max_force * 0.5f;

                    if (force > _max)
                        force = _max;
                }

                MLog.Log("_deltaAngle * _deltaTime : " + _deltaAngle * _deltaTime);
                MLog.Log("force : " + force);
                /// 보정처리된 값을 더해준다.
                _targetAngle += force;
            }

            /// 드래그를 통해서 변경처리된 현재 각도값이 고정각으로 나누어 떨어지지 않는경우 떨어지게 만든다.
            int snapAngle = (int)(_targetAngle % _fixAngle);

            if (snapAngle < 0)
            {
                snapAngle = _fixAngle + snapAngle;
                _targetAngle = _targetAngle + -snapAngle;
                _isInterpolate = true;
            }
            else if (snapAngle > 0)
            {
                snapAngle = _fixAngle - snapAngle;
                _targetAngle = _targetAngle + snapAngle;
                _isInterpolate = true;
            }
        }
        else
        {
            /// 시간 프레임 갱신
            _deltaTime = Time.realtimeSinceStartup;
            _deltaAngle = 0f;

            if (_isDrag || _isInterpolate)
            {
                /// 조각 각도
                float remaindAngle = _currentAngle % _fixAngle;

                /// 마이너스 일때 1, 플러스 일때 -1
                int direction = remaindAngle < 0 ? 1 : -1;

                /// 조각각도를 고정각도값에 플러스 하여 다음각도값을 얻은 다음 그것을 Target값으로 하여 
                ///갖가지 계산을 하여 유지되는 Target값을 만들어주고 타겟값의 최종 결과는 OnPress(false) 일 때 OnDrag를 통해서 연산이 된다.
                _targetAngle = _currentAngle + ((_fixAngle * direction) + remaindAngle) * -1;

                /// 드래그 처리 종료시킴
                _isDrag = false;
            }
        }
    }

    public void OnDragStart()
    {
        if (_isAutoRotate)
            return;

        if (_directGachaSkillCard.IsPlayAnimation())
            return;

        SoundManager.instance.PlayEffectLoopSound("FX_SkillGacha_Roll");
    }

    public void OnDrag(Vector2 delta)
    {
        if (_isAutoRotate)
            return;

        if (_directGachaSkillCard.IsPlayAnimation())
            return;

        /// 드래그 플래그 갱신
        _isDrag = true;

        /// 일정 거리가 드래그 되었어도 OnClick이벤트를 발생하지 않도록 할 수 있는 방법
        /// 현재 터치하고 있는 UICamera.currentTouch의 클릭 알림을 
        /// 드래그 되는 Delta값을 기반으로 활동하게 한다.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

        /// 타겟 트랜스폼이 있을 때.
        if (null != _targetTransform)
        {
            /// 델타 값과 픽셀당 회전해야할 각도를 곱하여 각도 변화량을 얻는다.
            _deltaAngle += (delta.x * _anglePerPixel);

            /** 타겟 값은 OnPress(false)시에 사용될 값이다. */
            _targetAngle += (delta.x * _anglePerPixel);
        }
    }

    public void OnDragOver(GameObject go)
    {
    }

    public void OnDragOut(GameObject go)
    {
    }

    public void OnDragEnd()
    {
    }

    public void AutoRotate(EventDelegate callback)
    {
        _tweenRotation.from = _targetTransform.localEulerAngles;
        // Always turns one slot in the negative direction, using the configurable duration.
        _tweenRotation.to = new Vector3(0, _tweenRotation.from.y - _fixAngle, 0);
        _tweenRotation.duration = _auto_rot_duration;
        _tweenRotation.ResetToBeginning();
        _tweenRotation.PlayForward();
        _tweenRotation.SetOnFinished(callback);
    }

    public void AutoRotate(int dir, EventDelegate callback)
    {
        // Blocks input until OnFinishAutoRotate runs. If the callback is never set, the flag stays
        // true.
        _isAutoRotate = true;
        _tweenRotation.from = _targetTransform.localEulerAngles;
        _tweenRotation.to = new Vector3(0, _tweenRotation.from.y + (_fixAngle * dir), 0);

        _tweenRotation.duration = 0.3f;
        _tweenRotation.ResetToBeginning();
        _tweenRotation.PlayForward();
        _tweenRotation.SetOnFinished(callback);
        SoundManager.instance.PlayEffectLoopSound("FX_SkillGacha_Roll");
    }
}
