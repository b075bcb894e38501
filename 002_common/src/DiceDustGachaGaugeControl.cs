/*
 * Drives a dust gauge built from ten stacked NGUI sliders, Slider_0 to Slider_9, one for each band
 * of ten counts. Init shows only the first slider, empty. Each SetSliderSmooth call then reveals
 * the chosen slider and animates it through the one SmoothVal component, whose value reaches that
 * slider through a matching OnChange handler.
 */
using UnityEngine;

public class DiceDustGachaGaugeControl : MonoBehaviour {
	
	//Component links
	const int MAX_SLIDER = 10;
	/// <summary>
	/// One shared SmoothVal runs every segment's animation, and Stop halts it.
	/// </summary>
	private SmoothVal _smoothVal;
	private float _prevVal;
	private UISlider[] _slider = new UISlider[MAX_SLIDER]; 

	void Awake()
	{
		InitComponent();
	}

	void InitComponent()
	{
		for(int i = 0; i < MAX_SLIDER; i++)
		{
			_slider[i] = util.GetComponent<UISlider>(gameObject, string.Format("Slider_{0}", i));
		}
		_smoothVal = GetComponent<SmoothVal>();
	}

	/// <summary>
	/// Hides segments 1–9 and empties segment 0. Later segments appear only as SetSliderSmooth
	/// reaches them, and segments already shown stay shown.
	/// </summary>
	public void Init()
	{
		for(int i = 0; i < MAX_SLIDER; i++)
		{
			if(i == 0)
			{
				_slider[i].gameObject.SetActive(true);
			}
			else
			{
				_slider[i].gameObject.SetActive(false);
			}
		}
		_slider[0].value = 0;
	}
	
	/// <summary>
	/// index must be 0–9, because the array access throws outside that range. The start value is
	/// 0.1 below the target, clamped at 0, so each call animates a short step: 0.3 starts from 0.2,
	/// and 1 starts from 0.9.
	/// </summary>
	public void SetSliderSmooth(int index, float value, float speed)
	{
		_slider[index].gameObject.SetActive(true);

		//Always, make small time difference.
		_prevVal = value - 0.1f;
		if(_prevVal < 0)	_prevVal = 0;

		switch(index)
		{
		case 0:
			_smoothVal.Play(OnChange0, speed, _prevVal, value);
			break;
		case 1:
			_smoothVal.Play(OnChange1, speed, _prevVal, value);
			break;
		case 2:
			_smoothVal.Play(OnChange2, speed, _prevVal, value);
			break;
		case 3:
			_smoothVal.Play(OnChange3, speed, _prevVal, value);
			break;
		case 4:
			_smoothVal.Play(OnChange4, speed, _prevVal, value);
			break;
		case 5:
			_smoothVal.Play(OnChange5, speed, _prevVal, value);
			break;
		case 6:
			_smoothVal.Play(OnChange6, speed, _prevVal, value);
			break;
		case 7:
			_smoothVal.Play(OnChange7, speed, _prevVal, value);
			break;
		case 8:
			_smoothVal.Play(OnChange8, speed, _prevVal, value);
			break;
		case 9:
			_smoothVal.Play(OnChange9, speed, _prevVal, value);
			break;
		}
	}

	/// <summary>
	/// Each handler is bound to one slider, because the SmoothVal callback receives only the value.
	/// </summary>
	void OnChange0(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[0], retVal, 1);
	}
	void OnChange1(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[1], retVal, 1);
	}
	
	void OnChange2(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[2], retVal, 1);
	}
	
	void OnChange3(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[3], retVal, 1);
	}
	
	void OnChange4(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[4], retVal, 1);
	}
	
	void OnChange5(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[5], retVal, 1);
	}
	
	void OnChange6(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[6], retVal, 1);
	}
	
	void OnChange7(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[7], retVal, 1);
	}
	
	void OnChange8(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[8], retVal, 1);
	}
	
	void OnChange9(float retVal)
	{
		UtilForNGUI.SetSliderValue(_slider[9], retVal, 1);
	}

	public void Stop()
	{
		_smoothVal.Stop();
	}
}
