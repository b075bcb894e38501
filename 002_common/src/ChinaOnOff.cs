/*
 * Toggles its GameObject by build region. The constructor queues the instance with OnOffHelper. A
 * later Execute then activates it always (ALL_ON), only when BuildSetting._isChina is true
 * (CHINA_ON), or only when it is false (GLOBAL_ON).
 */
using UnityEngine;

public class ChinaOnOff : BaseOnOff
{

    public enum TYPE
    {
        CHINA_ON = 0,
        GLOBAL_ON = 1,
        ALL_ON = 2,
    }

    public TYPE _type;

    public ChinaOnOff()
    {
        OnOffHelper.Register(this);
    }

    public override void Execute()
    {
        if(this._type == TYPE.ALL_ON)
        {
            this.gameObject.SetActive(true);
        }
        else if(this._type == TYPE.CHINA_ON)
        {
            this.gameObject.SetActive(BuildSetting._isChina);
        }
        else if(this._type == TYPE.GLOBAL_ON)
        {
            this.gameObject.SetActive(BuildSetting._isChina == false);
        }
    }
}
