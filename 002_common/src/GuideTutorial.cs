/*
 * Runs a three-step guide panel: it marks one step as current, sets step label text, shows a toast
 * message and hides itself directly or through an out animation. Toast objects are looked up once
 * in Awake, while step objects are looked up by path on each call.
 */
using UnityEngine;

public class GuideTutorial : MonoBehaviour
{
	/// <summary>
	/// Steps are numbered 1 to MAX_STEP, and out-of-range steps such as 0 or 4 are ignored.
	/// </summary>
	private const int MAX_STEP = 3;

	private GameObject _goToastPop = null;
	private UILabel _lblToastMsg = null;

	#region MONOBEHAVIOUR_METHOD
	private void Awake()
	{
		InitComponent();
	}
	#endregion

	#region PRIVATE_METHOD
	private void InitComponent()
	{
		_goToastPop = util.Find(this.gameObject, "toast_pop", false);
		_lblToastMsg = util.GetComponent<UILabel>(this.gameObject, "toast_pop/pivot/label", false);
    }
    #endregion

    public void SetActive(bool val, bool isShowHideEffect = false)
    {
        if (val)
        {
            gameObject.SetActive(true);
        }
        else
        {
            if (isShowHideEffect)
            {
                // Here the object stays active and only the out animation plays.
                GetComponent<Animation>().Play("guide_tutorial_out");
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void SetLabel(int step, string msg)
    {
        if (step <= 0 || step > MAX_STEP)
        {
            return;
        }
        util.GetComponent<UILabel>(this.gameObject, string.Format("step_{0}/label", step), false).text = msg;
    }

    public void SetActiveStep(int step)
    {
        if (step <= 0 || step > MAX_STEP)
        {
            return;
        }
        for (int i = 1; i <= MAX_STEP; i++)
        {
            // Only the requested step's "on" child stays active; for step 2, step_1/on and
            // step_3/on are turned off.
            util.Find(this.gameObject, string.Format("step_{0}/on", i), false).SetActive(i == step);
        }
    }

    public void ShowToast(string msg)
    {
        _lblToastMsg.text = msg;
        _goToastPop.SetActive(true);
    }

}
