/*
 * Drives one stat row in the UI: a name label, a value label and progress bars animated by
 * SmoothVal components. InitComponent must run before anything else, since it looks up child
 * widgets by path and attaches the animators; the plus, minus and forecast bars are optional. The
 * SetVal overloads either animate a single value or compare two values and animate their
 * difference on a plus or minus bar. The enchant overload keeps the last shown value in _val so
 * later calls can pop up the gain through CoShowEnchantPlus.
 */
using System.Collections;
using UnityEngine;

public class CharacterStatInfo : MonoBehaviour {
  public GameObject _go;

  UIProgressBar _proDefault;
  UIProgressBar _proMinus;
  UIProgressBar _proPlus;
  SmoothVal _smoothValDefault;
  SmoothVal _smoothValMinus;
  SmoothVal _smoothValPlus;
  UIProgressBar _proForecast;
  UILabel _lblStatName;
  UILabel _lblVal;

  SmoothVal _smoothVal;

  string _statName;
  int _val;

  public void InitComponent () {
    _go = gameObject;
    _lblStatName = util.GetComponent <UILabel> (_go, "lbl_name");
    _lblVal = util.GetComponent <UILabel> (_go, "progress/lblVal");
    _proDefault = util.GetComponent <UIProgressBar> (_go, "progress");
    // The label animator sits on the root while each bar gets its own SmoothVal, so the comparison
    // overload can run the default bar and a plus or minus bar at the same time.
    _smoothVal = _go.AddComponent <SmoothVal> ();

    // When "upgrade_progress" is absent _proForecast stays null, so SetValForecast needs a row
    // that has it.
    var find = util.Find (_go, "upgrade_progress");
    if (find != null)
      _proForecast = util.GetComponent <UIProgressBar> (_go, "upgrade_progress");

    var findPlus = util.Find (_go, "slider_plus");
    var findMinus = util.Find (_go, "slider_minus");
    
    if (findPlus != null) {
      _proPlus = util.GetComponent <UIProgressBar> (_go, "slider_plus");
      _smoothValPlus = _proPlus.gameObject.AddComponent <SmoothVal> ();
    }
    if (findMinus != null) {
      _proMinus = util.GetComponent <UIProgressBar> (_go, "slider_minus");
      _smoothValMinus = _proMinus.gameObject.AddComponent <SmoothVal> ();
    }

    _smoothValDefault = _proDefault.gameObject.AddComponent <SmoothVal> ();
  }

  public void SetAbilityName (string name) {
    _lblStatName.text = name;
  }

  /// <summary>
  /// Leaves _val untouched, so a later enchant SetVal measures its gain against the older _val.
  /// </summary>
  public void SetVal (string abilityName, int val, int max) {
    _smoothVal.Stop ();
    _statName = abilityName;
    val = Mathf.Max (0, val);

    _lblStatName.text = abilityName;
    _smoothVal.Play (delegate (float x) {
          _lblVal.text = ((int)x).ToString ();
          _proDefault.value = x / (float)max;
        }, 20, 0, val, 180);
  }
  /// <summary>
  /// Needs both slider children. Example: left 5, right 8, max 10 animates the default bar to 0.5
  /// and the plus bar to 0.8, with the label showing "-" until x passes 5 and then "+1" up to "+3".
  /// </summary>
  public void SetVal (int left, int right, int max) {
    left = Mathf.Max (0, left);
    right = Mathf.Max (0, right);
    
    _proMinus.gameObject.SetActive (false);
    _proPlus.gameObject.SetActive (false);
    
    if (left < right) {
      _proPlus.gameObject.SetActive (true);
      _smoothValDefault.Play (delegate (float x) {
          _proDefault.value = x / (float)max;
        }, 20, 0, left, 180);
      _smoothValPlus.Play (delegate (float x) {
          if ((int)x > left) {
            _lblVal.text = string.Format ("+{0}" , (int)x - left);
            _lblVal.color = UIDefine.CharacterCompareLabelColorPlus;
          }
          else {
            _lblVal.text = "-";
            _lblVal.color = UIDefine.CharacterCompareLabelColorDefault;
          }
          _proPlus.value = x / (float)max;
        }, 20, 0, right, 180);
    }
    else if (left > right) {
      _proMinus.gameObject.SetActive (true);
      _smoothValDefault.Play (delegate (float x) {
          _proDefault.value = x / (float)max;
        }, 20, 0, right, 180);
      _smoothValMinus.Play (delegate (float x) {
          if ((int)x > right) {
            _lblVal.text = string.Format ("-{0}" , (int)x - right);
            _lblVal.color = UIDefine.CharacterCompareLabelColorMinus;
          }
          else {
            _lblVal.text = "-";
            _lblVal.color = UIDefine.CharacterCompareLabelColorDefault;
          }
          _proMinus.value = x / (float)max;
        }, 20, 0, left, 180);
    }
    else {
      _lblVal.text = "-";
      _lblVal.color = UIDefine.CharacterCompareLabelColorDefault;
      _smoothValDefault.Play (delegate (float x) {
          _proDefault.value = x / (float)max;
        }, 20, 0, left, 180);
    }
  }

  /// <summary>
  /// plusVal is the gain over the previous _val, clamped at 0; _val is updated before the animation
  /// so the callback can spot the final frame. Example: _val 12, val 15 gives plusVal 3 and a "+3"
  /// popup once the count reaches 15.
  /// </summary>
  public void SetVal (string abilityName, int val, int max, GameObject goEnchantPlus = null) {
    _statName = abilityName;

    if (_proForecast != null)
      _proForecast.gameObject.SetActive (false);
    if (goEnchantPlus != null)
      goEnchantPlus.SetActive (false);

    val = Mathf.Max (0, val);
    int plusVal = Mathf.Max (0, val - _val);
    _val = val;

    _lblStatName.text = _statName;
    _smoothVal.Play (delegate(float x) {
      _lblVal.text = ((int)x).ToString ();
      _proDefault.value = x / (float)max;

      if (_go.activeSelf && (int)x == _val && goEnchantPlus != null) {
        // Stopping by name first means a new popup replaces a running one instead of overlapping
        // it.
        StopCoroutine ("CoShowEnchantPlus");
        StartCoroutine ("CoShowEnchantPlus", new object[] { goEnchantPlus, plusVal });
      }
    }, 20, 0, val, 180);
  }

  /// <summary>
  /// Does not change _val, so repeated forecasts all compare against the last value set.
  /// </summary>
  public void SetValForecast (int val, int max, GameObject goEnchantPlus, bool showDiffStat) {
    _proForecast.gameObject.SetActive (true);
    _proForecast.value = (float)val / (float)max;

    if (showDiffStat && val > _val) {
      StopCoroutine ("CoShowEnchantPlus");
      StartCoroutine ("CoShowEnchantPlus", new object[] { goEnchantPlus, val - _val });
    }
  }

  IEnumerator CoShowEnchantPlus (object[] args) {
    var goEnchantPlus = args[0] as GameObject;
    int plusVal = (int)args[1];
    // A zero gain shows no popup.
    if (plusVal == 0)
      yield break;

    var label = util.GetComponent <UILabel> (goEnchantPlus, "Label");
    label.text = string.Format ("+{0}", plusVal);

    goEnchantPlus.SetActive (true);
    goEnchantPlus.GetComponent <Animation> ().Play ("common_popup_in");
    while (goEnchantPlus.GetComponent <Animation> ().isPlaying)
      yield return null;

    // Holds the popup visible for one second between its in and out animations.
    yield return new WaitForSeconds (1.0f);
    goEnchantPlus.GetComponent <Animation> ().Play ("common_popup_out");
    while (goEnchantPlus.GetComponent <Animation> ().isPlaying)
      yield return null;
    goEnchantPlus.SetActive (false);
  }
}
