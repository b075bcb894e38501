using UnityEngine;

public class POPUP_Base : UIRootEx 
{
    public PopupInfo _PopupInfo
    {
        get;
        set;
    }

    protected UIEventListener.VoidDelegate _cbClickBackBoard = null;

    // Set false by popups that bind their components by hand in InitComponent. This base binds
    // no components itself, so nothing reads it.
    protected bool _BindComponent = true;

    /// <summary>
    /// Subclasses must call this base first so the back board click is hooked before they set the
    /// callback.
    /// </summary>
    public virtual void OnInitialized()
    {
        Transform goBackBoard = transform.Find("back_board/Sprite");
        if(goBackBoard != null)
        {
            UIEventListener.Get(util.Find(gameObject, "back_board/Sprite")).onClick = OnButton_btn_back_board;
        }
    }

    public virtual void OnLayerChanged(GUIManager.PopupInfo popupInfo)
    {}

    public virtual void SetPopupArg(object arg)
    {}

    /// <summary>
    /// Does nothing until a subclass sets the callback.
    /// </summary>
    public virtual void OnButton_btn_back_board(GameObject go)
    {
        if (_cbClickBackBoard == null)
            return;

        _cbClickBackBoard(go);
    }

    public virtual void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
    {
    }

    public virtual void OnReceiveOCPacket(Packet_OC.PACKET_OC packettype, object packetObj)
    {
    }
}
