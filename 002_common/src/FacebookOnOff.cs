/*
 * Queued with OnOffHelper from its constructor. Execute shows or hides the GameObject by type,
 * then repositions the optional grid so the layout reflects the change.
 */
using UnityEngine;

public class FacebookOnOff : BaseOnOff
{
    public enum TOGGLE_TYPE
    {
        FACEBOOK_OFF = 0,    //기본
        FACEBOOK_ON = 1,
    }

    public TOGGLE_TYPE type;
    public UIGrid _gridReposition;

	public FacebookOnOff()
    {
        OnOffHelper.Register(this);
    }

    bool _isFaceBook
    {
        get
        {
            // Always false, so Execute activates FACEBOOK_OFF objects and deactivates FACEBOOK_ON
            // ones.
            return false;
        }
    }

    public override void Execute()
    {
        if (this.type == TOGGLE_TYPE.FACEBOOK_OFF)
        {
            this.gameObject.SetActive(!this._isFaceBook);
        }
        else if (type == TOGGLE_TYPE.FACEBOOK_ON)
        {
            this.gameObject.SetActive(this._isFaceBook);
        }

        if (this._gridReposition != null)
        {
            this._gridReposition.Reposition();
        }
    }
}
