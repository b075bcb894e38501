/*
 * Displays one guild emblem slot. Initialize looks up the emblem's data by ID and either blanks
 * the slot or calls Refresh. Refresh shows the emblem either as active, with a countdown of its
 * remaining active time, or as charging, with a percentage. It then animates the gauge from
 * _beforeChargeValue up to the current charge through CoEmblemValue. _beforeEmblemStat remembers
 * whether the last animated refresh showed the emblem as active, which decides the next transition
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ITEM_guild_emblem : MonoBehaviour
{
    /// <summary>
    /// Comp is a struct stored in the _c field, so its members are assigned directly through _c;
    /// copying it to a local would leave the field unchanged.
    /// </summary>
    private struct Comp
    {
        public UITexture _textureEmblem;

        public UIProgressBar _proEmblem;

        public UILabel _lblChargePercent;

        public GameObject _goOn;

        public GameObject _goOff;

        public Animation _aniEmblemFlare;

        public Animation _aniEmblemCharge;

        public GameObject _goEffActive;

        public AnimationAttatchSound _aniAttachSound;
    }

    private bool _initialized;

    private int _currentEmblemID;

    /// <summary>
    /// Start point of the gauge animation, updated every frame by CoEmblemValue so a later charge
    /// refresh continues from where the gauge stopped.
    /// </summary>
    private float _beforeChargeValue;

    private float _currentChargeValue;

    private float _maxChargeValue;

    private bool _beforeEmblemStat;

    private ITEM_guild_emblem.Comp _c = default(ITEM_guild_emblem.Comp);

    private void InitComponent()
    {
        this._c._textureEmblem = util.GetComponent<UITexture>(base.gameObject, "off/slot/icon", false);
        this._c._proEmblem = util.GetComponent<UIProgressBar>(base.gameObject, "off/slot/back/Progress Bar", false);
        this._c._lblChargePercent = util.GetComponent<UILabel>(base.gameObject, "off/slot/back/Sprite/Label", false);
        this._c._goOn = util.Find(base.gameObject, "on", false);
        this._c._goOff = util.Find(base.gameObject, "off", false);
        this._c._aniEmblemFlare = util.GetComponent<Animation>(base.gameObject, "off/slot/back/Progress Bar/eff_flare_tr", false);
        this._c._aniEmblemCharge = util.GetComponent<Animation>(base.gameObject);
        this._c._goEffActive = util.Find(base.gameObject, "eff_upgrade", false);
        this._c._aniAttachSound = util.GetComponent<AnimationAttatchSound>(base.gameObject);
    }

    public void Initialize(int emblemID, bool bCharge, bool isAniPlay)
    {
        if (!this._initialized)
        {
            this.InitComponent();
            this._beforeEmblemStat = false;
            this._initialized = true;
        }
        GUILD_EMBLEM_INFO emblemInfo = DataManager.instance._guildEmblemList.Find((GUILD_EMBLEM_INFO x) => x.emblemID == emblemID);
        this._currentEmblemID = emblemID;
        // A non-charge refresh restarts the gauge from zero; a charge refresh keeps the previous
        // value, so only the increase is animated.
        if (!bCharge)
        {
            this._beforeChargeValue = 0f;
        }
        if (emblemInfo == null)
        {
            this.SetEmpty();
        }
        else
        {
            this.Refresh(emblemInfo, isAniPlay, bCharge);
        }
    }

    private void SetEmpty()
    {
        UtilForNGUI.SetTexture2(this._c._textureEmblem, string.Empty);
        this._c._goEffActive.SetActive(false);
        this.SetProgress(0f);
        this._c._lblChargePercent.text = string.Empty;
    }

    private void Refresh(GUILD_EMBLEM_INFO info, bool isAniPlay, bool isCharge)
    {
        // Stopping by name works because the countdown is started by name below, which keeps at
        // most one countdown running.
        base.StopCoroutine("CoActiveEmblemRemainTime");
        if (info == null || info.emblemID == 0)
        {
            this.SetEmpty();
            return;
        }
        GUILD_EMBLEM_LEVEL_INFO levelInfo = DataManager.instance.GetGuildEmblemLevelInfo(info.emblemID);
        // Before an animated refresh, attached sound entries are reset to STOP and the current
        // slot animation is halted, so the new sequence starts clean.
        if (isAniPlay)
        {
            for (int i = 0; i < this._c._aniAttachSound._soundDatas.Length; i++)
            {
                this._c._aniAttachSound._soundDatas[i]._state = AnimationAttatchSoundData.STATE.STOP;
            }
            this._c._aniEmblemCharge.Stop();
        }
        string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, info.iconResource);
        UtilForNGUI.SetTexture2(this._c._textureEmblem, fullTextureName);
        // Treated as active only if this emblem is the guild's active one and its limit time is
        // still in the future.
        if (info.emblemID == GuildManager.instance._guildEmblemInfo.emblem_activeIndex && GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime > TimeManager.GetCurrntUTCTime())
        {
            // The full active duration is levelInfo.activeTime multiplied by TimeManager.MIN_SEC.
            // The countdown divides the remaining time by it, so 900 remaining out of 1800 shows a
            // half-full bar.
            base.StartCoroutine("CoActiveEmblemRemainTime", levelInfo.activeTime * TimeManager.MIN_SEC);
            this._c._lblChargePercent.text = string.Empty;
            this._c._goEffActive.SetActive(true);
            if (isAniPlay)
            {
                this._c._goOn.SetActive(true);
                this._c._aniEmblemCharge.Play("emblem_change");
                // The "on" animation is queued to play after the change animation finishes.
                this._c._aniEmblemCharge.PlayQueued("emblem_change_on");
                this._beforeEmblemStat = true;
            }
        }
        else
        {
            float currentCharge = GuildManager.instance._guildEmblemInfo.DicEmblemInfo[info.emblemID].charge;
            float limitCharge = levelInfo.limitCharge;
            // For example, a charge of 45 against a limit of 60 gives 0.75, and the label shows
            // "75%"; truncation means 0.999 shows as "99%".
            float chargeRate = currentCharge / limitCharge;
            this.SetProgress(chargeRate);
            this._c._lblChargePercent.text = string.Format("{0}%", Math.Truncate((double)(chargeRate * 100f)));
            this._c._goEffActive.SetActive(false);
            if (isAniPlay)
            {
                // If the last animated state was active, it plays the switch-off animation;
                // otherwise it plays the change animation only for non-charge refreshes.
                if (this._beforeEmblemStat)
                {
                    this._c._aniEmblemCharge.Play("emblem_change_off");
                }
                else if (!isCharge)
                {
                    this._c._aniEmblemCharge.Play("emblem_change");
                }
                this._c._goOn.SetActive(false);
                this._beforeEmblemStat = false;
            }
        }
        // The gauge target and maximum come from the emblem's level derived from its exp, not from
        // the levelInfo looked up above without a level.
        int guildEmblemLevel = DataManager.instance.GetGuildEmblemLevel(info.emblemID, GuildManager.instance._guildEmblemInfo.DicEmblemInfo[info.emblemID].exp);
        long charge = GuildManager.instance._guildEmblemInfo.DicEmblemInfo[info.emblemID].charge;
        GUILD_EMBLEM_LEVEL_INFO guildEmblemLevelInfo = DataManager.instance.GetGuildEmblemLevelInfo(info.emblemID, guildEmblemLevel);
        this._currentChargeValue = charge;
        this._maxChargeValue = guildEmblemLevelInfo.limitCharge;
        // Restarting makes a new refresh replace any gauge animation already in progress.
        base.StopCoroutine("CoEmblemValue");
        base.StartCoroutine("CoEmblemValue");
    }

    public void SetOnOff(bool emblemActive)
    {
        this._c._goOn.SetActive(emblemActive);
    }

    /// <summary>
    /// Sets the bar value and scrubs the flare animation to the matching point with speed 0, so it
    /// holds that frame. For example, a value of 0.25 on a 2-second clip places it at 0.5 seconds.
    /// </summary>
    private void SetProgress(float val)
    {
        this._c._proEmblem.value = val;
        float d = val * this._c._aniEmblemFlare["anim_emblem_flare"].length;
        this._c._aniEmblemFlare["anim_emblem_flare"].time = d;
        this._c._aniEmblemFlare["anim_emblem_flare"].speed = 0f;
        this._c._aniEmblemFlare.Play("anim_emblem_flare");
    }

    /// <summary>
    /// Rechecks once per second against the server limit time, with the bar showing the remaining
    /// share of maxTime. On expiry it refreshes with animation, which shows the charge state, and
    /// then exits.
    /// </summary>
    public IEnumerator CoActiveEmblemRemainTime(long maxTime)
    {
        long remainedTime = default(long);
        while (true)
        {
            remainedTime = GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime - TimeManager.GetCurrntUTCTime();
            if (remainedTime <= 0L)
            {
                this.Refresh(DataManager.instance._guildEmblemList.Find((GUILD_EMBLEM_INFO x) => x.emblemID == this._currentEmblemID), true, false);
                break;
            }
            this.SetProgress((float)remainedTime / (float)maxTime);
            yield return new WaitForSeconds(1f);
        }
        yield break;
    }

    /// <summary>
    /// The gauge speeds up each frame: every step adds deltaTime times 3 plus accel, and accel
    /// itself grows by deltaTime times 3. At about 60 fps the first step is 0.05 and the next about
    /// 0.1. If the start value is not below the current charge, nothing is animated.
    /// </summary>
    private IEnumerator CoEmblemValue()
    {
        float ChargeValue = this._beforeChargeValue;
        float GAUGE_SPEED = 3f;
        float accel = 0f;
        float ACCEL_SPEED = 3f;
        if (ChargeValue < this._currentChargeValue)
        {
            while (ChargeValue < this._currentChargeValue)
            {
                ChargeValue += Time.deltaTime * GAUGE_SPEED + accel;
                accel += Time.deltaTime * ACCEL_SPEED;
                UtilForNGUI.SetSliderValue(this._c._proEmblem, ChargeValue, this._maxChargeValue);
                this.SetProgress(ChargeValue / this._maxChargeValue);
                // Saving progress every frame lets a restarted animation continue from the value
                // already reached.
                this._beforeChargeValue = ChargeValue;
                yield return null;
            }
        }
        yield break;
    }
}
