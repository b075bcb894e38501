/*
 * Builds a scrollable list of skill card mix entries from DataManager's mix info list and sends a
 * tapped entry to either the regular mix panel or the mileage mix panel of the owning GUIskill.
 * Create instantiates the list prefab. Initialize must run before Show, because SetMixList needs
 * the grid and scroll view that InitComponent looks up. Show decides whether the tutorial is
 * active and then calls SetMixList, which destroys every row and rebuilds the list. Each row is a
 * nested SkillMixItem that runs a countdown when its entry has an end time and asks the list to
 * rebuild once that time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUISkillMixList : MonoBehaviour
{
    #region CLASS_DATA

    /// <summary>
    /// Row component added to each list item instance; it keeps the info it shows so the list's
    /// click handler can read it.
    /// </summary>
    class SkillMixItem : MonoBehaviour
    {
        #region UI

        GameObject _goBtn;
        UILabel _lblTitle;
        UILabel _lblDesc;
        GameObject _goTime;

        #endregion

        System.Action<SkillMixItem> OnSelectItem;
        GUISkillMixList _owner;

        public SKILLCARD_MIX_PROB_INFO _info;

        /// <summary>
        /// Hides every child of the row and then activates only the button variant named after the
        /// image index, so index 2 shows "btn_2". The click listener goes on the row root, not on
        /// the chosen button.
        /// </summary>
        public void InitItem(SKILLCARD_MIX_PROB_INFO info, UIGrid grid, System.Action<SkillMixItem> onCallback, GUISkillMixList owner)
        {
            _info = info;
            _owner = owner;

            for (int i = 0; i < this.gameObject.transform.childCount; i++)
            {
                this.gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }

            _goBtn = util.Find(this.gameObject, string.Format("btn_{0}", info.mixListImageIndex));
            _goBtn.SetActive(true);

            _lblTitle = util.GetComponent<UILabel>(util.Find(_goBtn, "label_title"));
            _lblDesc = util.GetComponent<UILabel>(util.Find(_goBtn, "label_dec"));
            _goTime = util.Find(_goBtn, "time");

            SetInfo(info);

            OnSelectItem = onCallback;

            UIEventListener.Get(this.gameObject).onClick = OnButton_Select_Item;
        }

        /// <summary>
        /// An end time of "-1" means the entry never expires, so the countdown object stays hidden.
        /// An end time that has already passed destroys the row without rebuilding the list.
        /// </summary>
        void SetInfo(SKILLCARD_MIX_PROB_INFO info)
        {
            _lblTitle.text = StringManager.Instance().GetString(info.mixNameStringIndex);
            _lblDesc.text = StringManager.Instance().GetString(info.mixDescStringIndex);

            long time = 0;

            if(info.endDateTime == "-1")
                time = -1;
            else
                time = TimeManager.ToUTCTime(info.endDateTime);

            if (time == -1)
            {
                _goTime.SetActive(false);
            }
            else if (time < TimeManager.GetCurrntUTCTime())
            {
                // Stopping by name before starting keeps a repeated SetInfo call from running two
                // countdown coroutines on the same row.
                StopCoroutine("CoRemainTime");
                Destroy(this.gameObject);
            }
            else
            {
                _goTime.SetActive(true);

                // 시간갱신 코루틴 실행
                StopCoroutine("CoRemainTime");
                StartCoroutine("CoRemainTime");
            }
        }

        void OnButton_Select_Item(GameObject go)
        {
            if(null != OnSelectItem)
                OnSelectItem(this);
        }

        /// <summary>
        /// Updates the remaining time label every half second. At zero or below it rebuilds the
        /// owner's list and destroys this row, and break ends the coroutine.
        /// </summary>
        IEnumerator CoRemainTime()
        {
            long time = TimeManager.ToUTCTime(_info.endDateTime);
            UILabel remainTimeLabel = util.GetComponent<UILabel>(util.Find(_goTime, "time"));

            while (true)
            {
                long currentTime = TimeManager.GetCurrntUTCTime();

                remainTimeLabel.text = StringManager.Instance().TimeToStr(time - currentTime, true);

                if (time - currentTime <= 0)
                {
                    // The rebuild applies the end-time filter, so the expired entry does not come
                    // back.
                    _owner.SetMixList();

                    Destroy(this.gameObject);
                    break;
                }

                yield return new WaitForSeconds(0.5f);
            }
        }
    }


    #endregion

    #region UI

    GUIskill _guiSkill;

    GameObject _goEmptyLabel;
    UIGrid _grid;
    UIScrollView _scrollView;
    GUISkillMix _guiSkillMix;
    GUISkillMixMileage _guiSkillMixMileage;
    #endregion

    #region SELF_DATA

    /// <summary>
    /// Holds the rows created by the latest rebuild and is cleared at the start of each one.
    /// </summary>
    List<SkillMixItem> _lstSkillMixItem = new List<SkillMixItem>();
    /// <summary>
    /// Lets the component lookup happen once, while each Initialize call still refreshes the panel
    /// references taken from GUIskill.
    /// </summary>
    bool _initialized = false;
    bool _isTutorialPlay = false;
    #endregion

    #region INIT

    public static GUISkillMixList Create(Transform trParent)
    {
        GameObject prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_MIX_LIST") as GameObject;
        GameObject go = ResourceManager.Instantiate(prefab, trParent);

        return go.AddComponent<GUISkillMixList>();
    }

    void InitComponent()
    {
        _goEmptyLabel = util.Find(this.gameObject, "Label_Empty",false);
        _goEmptyLabel.SetActive(false);

        _grid = util.GetComponent<UIGrid>(util.Find(this.gameObject, "ScrollView/grid",false));
        _scrollView = util.GetComponent<UIScrollView>(util.Find(this.gameObject, "ScrollView",false));
    }

    public void Initialize(GUIskill guiSkill)
    {
        _guiSkill = guiSkill;
        _guiSkillMix = _guiSkill._guiSkillMix;
        _guiSkillMixMileage = _guiSkill._guiSkillMixMileage;

        if (_initialized == false)
        {
            InitComponent();
            _initialized = true;
        }
    }

    #endregion

    #region EVENT

    public void Show()
    {
        this.gameObject.SetActive(true);

        SkillSceneMessage ssmsg = GameGlobal.Instance().currentSceneMsg as SkillSceneMessage;
        // Short-circuit evaluation means ProcessTutorial is called only when the guide mission
        // check passes, and both must succeed to enter tutorial mode.
        if(util.CanGuideMissionTutorial("tutorial_skillcard_mix")
            && ssmsg.ProcessTutorial("tutorial_skillcard_mix"))
        {
            _isTutorialPlay = true;
        }
        else
        {
            _isTutorialPlay = false;
        }                

        SetMixList();
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void SetMixList()
    {
        _lstSkillMixItem.Clear();

        // Old rows are destroyed before the scroll position and grid layout are reset for the new
        // content.
        _grid.transform.DestroyChildren();
        _scrollView.ResetPosition();

        _grid.repositionNow = true;
        _grid.Reposition();

        // In tutorial mode the list holds a single row, the tutorial ID entry, under a fixed name
        // and with drag scrolling disabled.
        if (_isTutorialPlay)
        {
            GameObject prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_MIX_LIST_ITEM") as GameObject;

            GameObject go = ResourceManager.Instantiate(prefab, _grid.transform, _grid.gameObject.layer);
            go.name = "SKILL_UI_MIX_LIST_ITEM_1";

            util.GetComponent<UIDragScrollView>(go).enabled = false;

            SkillMixItem comp = util.GetOrAddComponent<SkillMixItem>(go);

            var Info = DataManager.instance._skillCardMix_ProbInfoList.Find(x => x.skillCardMixID == Define.SKILL_CARD_MIX_TUTORIAL_ID);

            comp.InitItem(Info, _grid, OnSelectItem, this);
            _lstSkillMixItem.Add(comp);
        }
        else
        {
            // Sorts the shared DataManager list in place by ascending displayOrder, so other users
            // of that list see the new order. List.Sort is not stable, so entries with equal
            // displayOrder can appear in any order.
            DataManager.instance._skillCardMix_ProbInfoList.Sort((lhs, rhs) =>
            {
                int result = lhs.displayOrder.CompareTo(rhs.displayOrder);

                return result;
            });

            // A row is added only when now is between the start and end times, with "-1" dropping
            // either bound. An end time equal to now gives endtime minus now of 0, so that entry
            // is skipped.
            for (int i = 0; i < DataManager.instance._skillCardMix_ProbInfoList.Count; i++)
            {

                //HELP 팝업은 목록에서 나오지 않도록 
                if (DataManager.instance._skillCardMix_ProbInfoList[i].skillCardMixID == Define.SKILL_CARD_MIX_TUTORIAL_ID)
                    continue;

                if (DataManager.instance._skillCardMix_ProbInfoList[i].startDateTime != "-1")
                {
                    long starttime = TimeManager.ToUTCTime(DataManager.instance._skillCardMix_ProbInfoList[i].startDateTime);
                    // 시작 시간이 있고, 현재시간이 될 때까지 리스트에 넣지 않는다
                    if (TimeManager.GetCurrntUTCTime() < starttime)
                        continue;
                }

                if (DataManager.instance._skillCardMix_ProbInfoList[i].endDateTime != "-1")
                {
                    long endtime = TimeManager.ToUTCTime(DataManager.instance._skillCardMix_ProbInfoList[i].endDateTime);

                    // 종료 시간이 있고, 종료시간이 지나면 리스트에 넣지 않는다.
                    if (endtime - TimeManager.GetCurrntUTCTime() <= 0)
                        continue;
                }

                GameObject prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_MIX_LIST_ITEM") as GameObject;

                GameObject go = ResourceManager.Instantiate(prefab, _grid.transform, _grid.gameObject.layer);

                SkillMixItem comp = util.GetOrAddComponent<SkillMixItem>(go);
                comp.InitItem(DataManager.instance._skillCardMix_ProbInfoList[i], _grid, OnSelectItem, this);
                _lstSkillMixItem.Add(comp);
            }
        }

        // Reset again once the rows exist so the scroll view starts from the top of the rebuilt
        // content.
        _scrollView.ResetPosition();

    }

    /// <summary>
    /// An entry with more than zero mileage points opens the mileage panel, and zero or below opens
    /// the regular mix panel. In both cases the panel gets its info before Show, and the GUIskill
    /// state is set last.
    /// </summary>
    void OnSelectItem(SkillMixItem selectItem)
    {
        if (selectItem._info.mixMileagePoint > 0)
        {
            _guiSkillMixMileage.SetInfo(selectItem._info);
            _guiSkillMixMileage.Show();
            _guiSkill.SetState(GUIskill.SKILL_STATE.MIX_MILEAGE);
        }
        else
        {
            _guiSkillMix.SetInfo(selectItem._info);
            _guiSkillMix.Show();
            _guiSkill.SetState(GUIskill.SKILL_STATE.MIX);
        }
    }
    #endregion
}
