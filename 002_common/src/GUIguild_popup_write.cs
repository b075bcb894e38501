/*
 * Modal popup for writing a guild board post, notice or about text. Initialize stores the type and
 * OK callback, wires the widgets on first use, registers the back button, shows the popup and
 * fills it through SetInfo. OK trims and checks the text, then sends it through the GuildManager
 * call that matches the type, with OnFinishWrite as the completion. OnFinishWrite closes the popup
 * and then calls the stored callback. Close plays the "common_popup_out" animation in a coroutine
 * and deactivates the object when it ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIguild_popup_write : MonoBehaviour
{
    public enum TYPE
    {
        BOARD,
        NOTICE,
        ABOUT
    }

    private GUIguild_popup_write.TYPE _type;

    private UILabel _lblPopupUserNick;

    private UILabel _lblTitle;

    private UIInput _ipPopupComment;

    /// <summary>
    /// Called only after a successful write, never on cancel.
    /// </summary>
    private Action _cbOk;

    private bool _initialized;

    private void InitComponent()
    {
        this._lblTitle = util.GetComponent<UILabel>(base.gameObject, "tit", false);
        this._lblPopupUserNick = util.GetComponent<UILabel>(base.gameObject, "label", false);
        this._ipPopupComment = util.GetComponent<UIInput>(base.gameObject, "Input", false);
        // Tapping the lock-back area behind the popup cancels it, the same as the cancel button.
        GameObject goLockBack = util.AddLockBack(base.gameObject);
        UIEventListener lockBackListener = UIEventListener.Get(goLockBack);
        lockBackListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_cancel);
        UIEventListener cancelListener = UIEventListener.Get(util.Find(base.gameObject, "btn_cancel", false));
        cancelListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_cancel);
        UIEventListener okListener = UIEventListener.Get(util.Find(base.gameObject, "btn_ok", false));
        okListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_ok);
        this._ipPopupComment.label.UseArial = true;
    }

    public void Initialize(GUIguild_popup_write.TYPE type, Action cb)
    {
        this._cbOk = cb;
        this._type = type;
        if (!this._initialized)
        {
            this.InitComponent();
            this._initialized = true;
        }
        // The 50-character limit is applied on every open.
        this._ipPopupComment.characterLimit = 50;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel", 0f, null);
        base.gameObject.SetActive(true);
        this.SetInfo();
    }

    private void SetInfo()
    {
        this._lblPopupUserNick.text = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName, -1);
        // The writer's nickname is shown only for board posts.
        this._lblPopupUserNick.gameObject.SetActive(this._type == GUIguild_popup_write.TYPE.BOARD);
        // Clearing first means a board post always starts empty, while notice and about are
        // prefilled below.
        this._ipPopupComment.value = string.Empty;
        if (this._type == GUIguild_popup_write.TYPE.BOARD)
        {
            this._lblTitle.text = StringManager.Instance().GetString("GUILD_WRITE_TITLE_BOARD", null);
        }
        else if (this._type == GUIguild_popup_write.TYPE.NOTICE)
        {
            this._lblTitle.text = StringManager.Instance().GetString("GUILD_WRITE_TITLE_NOTICE", null);
            // An empty notice is replaced by the localized default notice text, so the editor is
            // never blank for notices.
            if (string.IsNullOrEmpty(GuildManager.instance._ownerGuildInfo.notice))
            {
                this._ipPopupComment.value = StringManager.Instance().GetString("GUILD_DEFAULT_NOTICE", null);
            }
            else
            {
                this._ipPopupComment.value = GuildManager.instance._ownerGuildInfo.notice;
            }
        }
        else if (this._type == GUIguild_popup_write.TYPE.ABOUT)
        {
            this._lblTitle.text = StringManager.Instance().GetString("GUILD_WRITE_TITLE_ABOUT", null);
            this._ipPopupComment.value = GuildManager.instance._ownerGuildInfo.about;
        }
        else
        {
            // Reached only if _type holds a value other than the three named types; the popup
            // closes without sending.
            GodLib.MLog.LogCritical("Invalid guild write type: " + this._type);
            this.Close();
        }
    }

    private void OnFinishWrite()
    {
        // Unity's overloaded equality treats a destroyed object as null, so a write reply arriving
        // after the popup is destroyed does nothing.
        if (this == null || base.gameObject == null)
        {
            return;
        }
        // The popup starts closing before the callback runs, so the callback sees it on its way
        // out.
        this.Close();
        if (this._cbOk != null)
        {
            this._cbOk();
        }
    }

    private void OnSubmit()
    {
        // Trimming makes whitespace-only input count as empty. For example, "   " becomes "" and
        // shows the empty toast.
        string comment = this._ipPopupComment.value.Trim();
        if (comment.Length <= 0)
        {
            PopupManager.ShowToastID("GUILD_WRITE_EMPTY", new object[0]);
            return;
        }
        // A non-empty result from the chat filter blocks the send and is shown in the error toast.
        string bannedWord = StringManager.Instance().FilterChatting(comment, false);
        if (!bannedWord.Equals(string.Empty))
        {
            PopupManager.ShowToastID("ERROR_FILTER_STRING", new object[]
            {
                bannedWord
            });
            return;
        }
        if (this._type == GUIguild_popup_write.TYPE.BOARD)
        {
            GuildManager.instance.SendGuildBoardWrite(new Action(this.OnFinishWrite), comment, true);
        }
        else if (this._type == GUIguild_popup_write.TYPE.ABOUT)
        {
            GuildManager.instance.SendGuildAboutWrite(new Action(this.OnFinishWrite), comment, true);
        }
        else if (this._type == GUIguild_popup_write.TYPE.NOTICE)
        {
            GuildManager.instance.SendGuildNoticeWrite(new Action(this.OnFinishWrite), comment, true);
        }
        else
        {
            GodLib.MLog.LogCritical("Invalid guild write type: " + this._type);
            this.Close();
        }
    }

    private void Close()
    {
        base.StartCoroutine(this.CoClose());
    }

    /// <summary>
    /// Runs as a coroutine on this object, so the popup must still be active when Close is called;
    /// it is deactivated only after the out animation finishes.
    /// </summary>
    private IEnumerator CoClose()
    {
        yield return base.StartCoroutine(util.WaitAnimation(base.GetComponent<Animation>(), "common_popup_out", null));
        base.gameObject.SetActive(false);
        yield break;
    }

    private void OnButton_btn_cancel(GameObject goBtn)
    {
        this.Close();
    }

    private void OnButton_btn_ok(GameObject goBtn)
    {
        this.OnSubmit();
    }
}
