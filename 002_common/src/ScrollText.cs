/*
 * Runs a marquee for a label inside a clipping UIPanel. When the text is wider than 90% of the
 * clip width, a copy of the label is added and both slide sideways each frame, taking turns so the
 * text wraps around with a 20-unit gap. Initialize builds the copy once and is called from both
 * Awake and SetText, so SetText can run before Awake. CheckScroll decides whether scrolling is
 * needed and places the two labels, and Update moves them.
 */
using UnityEngine;


[RequireComponent(typeof(UIPanel))]
public class ScrollText : MonoBehaviour
{
    public GameObject _scrollText;
    private GameObject _scrollText2;
    private UILabel[] _textLabel = new UILabel[2];

    private float _clipPanelWidth;

    [System.NonSerialized]
    public bool _resetPosWhenSetText = false;

    public int _speed = 30;

    private Vector3 _originPos = Vector3.zero;

    private bool _needScroll = false;
    private bool _isReverse = false;

    private bool _initialized = false;

    [System.NonSerialized]
    public bool _changePosWhenNeedScrollFalse = true;

	void Awake ()
	{
	    Initialize();
	}

    void Initialize()
    {
        if (_initialized)
            return;
        _clipPanelWidth = gameObject.GetComponent<UIPanel>().baseClipRegion.z * 0.9f;
        if ( _scrollText == null )
        	_scrollText = util.FindChildRecursive(gameObject.transform, "scroll_text").gameObject;
        _textLabel[0] = _scrollText.GetComponent<UILabel>();

        // A nonzero Y component in the rotation quaternion marks the label as flipped, which
        // reverses the scroll direction and the signs used below.
        _isReverse = (_scrollText.transform.localRotation.y != 0.0f);

        // The clone copies the original's world position and rotation, and stays hidden until
        // CheckScroll finds that scrolling is needed.
        _scrollText2 = util.AddChild(gameObject, _scrollText);
        _scrollText2.transform.position = _scrollText.transform.position;
        _scrollText2.transform.rotation = _scrollText.transform.rotation;

        _textLabel[1] = _scrollText2.GetComponent<UILabel>();

        _scrollText2.SetActive(false);

        _originPos = _textLabel[0].transform.localPosition;

        _initialized = true;
    }

    void Start()
    {
        CheckScroll();
    }

    public void SetText(string text)
    {
        Initialize();
        _textLabel[0].text = text;
        _textLabel[1].text = text;
        CheckScroll();
    }

    void CheckScroll()
    {
        if (_resetPosWhenSetText)
        	_textLabel[0].transform.localPosition = _originPos;
        _needScroll = _clipPanelWidth < _textLabel[0].width;
        if (_needScroll)
        {
            Vector3 vPos = _textLabel[0].transform.localPosition;
            // With a clip width of 270 and a label width of 400, the start x is (400 - 270) / 2 =
            // 65, or -65 when reversed.
            if (_isReverse)
                vPos.x = (-_textLabel[0].width + _clipPanelWidth) / 2.0f;
            else
                vPos.x = (_textLabel[0].width - _clipPanelWidth) / 2.0f;
            _textLabel[0].transform.localPosition = vPos;
            _scrollText2.SetActive(true);

            // The copy trails the original by one label width plus a 20-unit gap, so in the
            // example above it sits at 65 + 420 = 485.
            if (_isReverse)
            {
                vPos.x -= (_textLabel[0].width + 20);
            }else
                vPos.x += (_textLabel[0].width + 20);
            _textLabel[1].transform.localPosition = vPos;
        }
        else
        {
            if (_changePosWhenNeedScrollFalse)
            {
                Vector3 vPos = _textLabel[0].transform.localPosition;
                // Text that fits is moved by half the spare width minus 10; a clip of 270 and a
                // label of 200 give (270 - 200) / 2 - 10 = 25.
                vPos.x = (-_textLabel[0].width + _clipPanelWidth) / 2.0f - 10.0f;
                _textLabel[0].transform.localPosition = vPos;
            }
            _scrollText2.SetActive(false);
        }
    }

    void Update () {
        if (!_needScroll)
            return;
        
        for (int i = 0; i < 2; ++i)
        {
            Vector3 vPos = _textLabel[i].transform.localPosition;
            if (_isReverse)
            {
                vPos.x += Time.deltaTime * _speed;
                // Once a label has moved fully past the clip edge, it jumps behind the other label
                // by one width plus 20, which keeps the pair looping.
                if (_clipPanelWidth / 2.0f + _textLabel[i].width / 2 < vPos.x)
                {
                    vPos.x = _textLabel[(i+1) % 2].transform.localPosition.x - _textLabel[i].width - 20.0f;
                }
            }else
            {
                vPos.x -= Time.deltaTime * _speed;
                if (vPos.x + _textLabel[i].width / 2 < -_clipPanelWidth / 2.0f)
                {
                    vPos.x = _textLabel[(i + 1) % 2].transform.localPosition.x + _textLabel[i].width + 20.0f;
                }
            }
            _textLabel[i].transform.localPosition = vPos;
        }
	}
}
