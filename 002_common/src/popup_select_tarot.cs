// 카드 선택
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class popup_select_tarot : MonoBehaviour
{
    private Animator _aniComp;
    /// <summary>
    /// Each side has slots card01 to card05, and Init looks up this many children per side; a slot
    /// missing from the hierarchy is skipped.
    /// </summary>
    private const int UI_TAROT_COUNT = 5;
    /// <summary>
    /// Set to true only when SelectTarotEffect reveals a card. It then blocks both buttons until
    /// Show resets it.
    /// </summary>
    private bool _isActiveTarotEffect;
    /// <summary>
    /// Index 0 is the left button label and index 1 is the right one, the same side order as
    /// _tarotData.
    /// </summary>
    private UILabel[] _uiLabelDesc = new UILabel[2];

    /// <summary>
    /// Holds the two tarot IDs passed to Show, left at index 0 and right at index 1. A button
    /// handler copies its side's ID into _selectTarotID.
    /// </summary>
    private int[] _tarotData = new int[2];
    /// <summary>
    /// The value -1 means no card has been chosen. Show resets it to -1, and callers read the
    /// choice through SelectTarotID.
    /// </summary>
    private int _selectTarotID = -1;
    public int SelectTarotID { get { return _selectTarotID; } }

    /// <summary>
    /// Keys are "card01" to "card05". Show and SelectTarotEffect look up TAROT_DATA.displayResource
    /// here, so a card appears only if displayResource equals one of these keys, for example
    /// "card03".
    /// </summary>
    private Dictionary<string, GameObject> _mapLeftTarot = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> _mapRightTarot = new Dictionary<string, GameObject>();

    /// <summary>
    /// Must run before Show, because Show, the buttons and the animations rely on the animator, the
    /// labels and the card maps filled here. Both maps are cleared first, so a second call rebuilds
    /// them instead of keeping stale entries.
    /// </summary>
    public void Init(ingame_main main)
    {
        _aniComp = util.GetComponent<Animator>(gameObject, "anim");
        _uiLabelDesc[0] = util.GetComponent<UILabel>(gameObject, "anim/UI_btn_selection/btn_left_card/label");
        _uiLabelDesc[1] = util.GetComponent<UILabel>(gameObject, "anim/UI_btn_selection/btn_right_card/label");

        _mapLeftTarot.Clear();
        for (int loop = 0; loop < UI_TAROT_COUNT; ++loop)
        {
            // loop + 1 runs from 1 to 5, so the format gives "card01" to "card05". The fixed "0"
            // prefix only fits single-digit slot numbers.
            string strResource = string.Format("anim/Open_card/L_card/card0{0}", loop + 1);
            GameObject goCard = util.Find(gameObject, strResource);
            if (goCard != null)
            {
                goCard.SetActive(false);
                string strTarotKey = string.Format("card0{0}", loop + 1);
                if (!_mapLeftTarot.ContainsKey(strTarotKey))
                    _mapLeftTarot.Add(strTarotKey, goCard);
            }
        }

        _mapRightTarot.Clear();
        for (int loop = 0; loop < UI_TAROT_COUNT; ++loop)
        {
            string strResource = string.Format("anim/Open_card/R_card/card0{0}", loop + 1);
            GameObject goCard = util.Find(gameObject, strResource);
            if (goCard != null)
            {
                goCard.SetActive(false);

                string strTarotKey = string.Format("card0{0}", loop + 1);
                if (!_mapRightTarot.ContainsKey(strTarotKey))
                    _mapRightTarot.Add(strTarotKey, goCard);
            }
        }


        // The onClick handlers are assigned rather than added, so calling Init again replaces them
        // instead of stacking them.
        UIEventListener.Get(util.Find(gameObject, "anim/UI_btn_selection/btn_left_card")).onClick = OnButton_Left;
        UIEventListener.Get(util.Find(gameObject, "anim/UI_btn_selection/btn_right_card")).onClick = OnButton_Right;
    }

    IEnumerator PlayStartAnimation()
    {
        // The select clip starts only after the start clip has finished.
        yield return util.WaitAnimation(_aniComp, "ingame_anim_tarot_start", null);
        yield return util.WaitAnimation(_aniComp, "ingame_anim_tarot_select", null);
    }

    IEnumerator PlaySelectLeftAnimation()
    {
        // The left button plays the buff clip and the right button plays the debuff clip, matching
        // the groups used in SelectTarotEffect.
        yield return util.WaitAnimation(_aniComp, "ingame_anim_tarot_select_buff");
    }

    IEnumerator PlaySelectRightAnimation()
    {
        yield return util.WaitAnimation(_aniComp, "ingame_anim_tarot_select_debuff");
    }

    // 타로 선택 화면 출력
    // selectTarot 0 : Left, selectTarot 1 : Right
    public void Show(int[] selectTarot)
    {
        gameObject.SetActive(true);

        // Hides every card left on from an earlier Show, so only the two cards looked up below can
        // end up visible.
        foreach (KeyValuePair<string, GameObject> card in _mapLeftTarot)
        {
            card.Value.SetActive(false);
        }

        foreach (KeyValuePair<string, GameObject> card in _mapRightTarot)
        {
            card.Value.SetActive(false);
        }

        {
            // A missing tarot record shows "-" on the label. The card lookup below skips a
            // missing record as well, so no card is shown for that side.
            TAROT_DATA data = DataManager.instance.GetTarotData(selectTarot[0]);
            if (data != null)
                _uiLabelDesc[0].text = StringManager.Instance().GetString(data.descIndex);
            else
                _uiLabelDesc[0].text = "-";
        }
        {
            TAROT_DATA data = DataManager.instance.GetTarotData(selectTarot[1]);
            if (data != null)
                _uiLabelDesc[1].text = StringManager.Instance().GetString(data.descIndex);
            else
                _uiLabelDesc[1].text = "-";
        }

        {
            // Looks up the record again and shows the card whose key matches displayResource. A
            // missing record or an unknown key leaves the side with no card.
            GameObject goCard = null;
            TAROT_DATA data = DataManager.instance.GetTarotData(selectTarot[0]);
            if (data != null)
                _mapLeftTarot.TryGetValue(data.displayResource, out goCard);
            if (goCard != null)
                goCard.SetActive(true);
        }

        {
            GameObject goCard = null;
            TAROT_DATA data = DataManager.instance.GetTarotData(selectTarot[1]);
            if (data != null)
                _mapRightTarot.TryGetValue(data.displayResource, out goCard);
            if (goCard != null)
                goCard.SetActive(true);
        }

        // Clears the earlier effect and choice so the buttons accept input again. A caller reading
        // SelectTarotID sees -1 until a button is pressed.
        _isActiveTarotEffect = false;
        _selectTarotID = -1;

        // selectTarot must have at least two entries, because index 0 and index 1 are read here
        // and above.
        _tarotData[0] = selectTarot[0];
        _tarotData[1] = selectTarot[1];

        StartCoroutine(PlayStartAnimation());
    }

    private void OnButton_Left(GameObject go)
    {
        // Clicks are ignored only after an effect card is shown. Before that, a click on either
        // side, even during the start animation, overwrites the previous choice.
        if (_isActiveTarotEffect)
            return;
        _selectTarotID = _tarotData[0];
        StartCoroutine(PlaySelectLeftAnimation());
    }

    private void OnButton_Right(GameObject go)
    {
        if (_isActiveTarotEffect)
            return;
        _selectTarotID = _tarotData[1];
        StartCoroutine(PlaySelectRightAnimation());
    }

    /// <summary>
    /// Only hides the popup and leaves the choice and the cards as they are; Show resets them the
    /// next time it opens.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// tarotGroup 1 updates the left label and card and plays the buff clip. Group 2 updates the
    /// right side and plays the debuff clip. Any other group changes no label or card but still
    /// plays the debuff clip. A missing record hides the popup without any animation.
    /// </summary>
    public IEnumerator SelectTarotEffect(int activeTarot)
    {
        var activeTarotData = DataManager.instance.GetTarotData(activeTarot);
        if (null == activeTarotData) 
        {
            gameObject.SetActive(false);
            yield break;
        }

        GameObject goActiveCard = null;
        // This default is used for group 2 and for any group other than 1; only group 1 replaces
        // it with the buff clip.
        string strActiveAnimationName = "ingame_anim_tarot_select_debuff_active";

        if (activeTarotData.tarotGroup == 1)
        {
            // 왼쪽
            _uiLabelDesc[0].text = StringManager.Instance().GetString(activeTarotData.descIndex);
            strActiveAnimationName = "ingame_anim_tarot_select_buff_active";
            _mapLeftTarot.TryGetValue(activeTarotData.displayResource, out goActiveCard);
        }
        else if (activeTarotData.tarotGroup == 2)
        {
            _uiLabelDesc[1].text = StringManager.Instance().GetString(activeTarotData.descIndex);
            _mapRightTarot.TryGetValue(activeTarotData.displayResource, out goActiveCard);
        }

        if (goActiveCard != null)
        {
            // The input lock is set only when a matching card was found, so an unknown
            // displayResource leaves the buttons active.
            _isActiveTarotEffect = true;
            goActiveCard.SetActive(true);
        }

        yield return util.WaitAnimation(_aniComp, strActiveAnimationName);
    }
}
