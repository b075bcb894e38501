/*
 * Wraps a server "other item" record of the timebox type and resolves its name, description and
 * sprite paths from DataManager's timebox table by item ID. SkillCardTicket and CharacterTicket
 * copy such a record's fields into a subclass instance that adds a grade.
 */
using System.Text;
using GodLib;

public class TimeBox
{
    public long _seq
    {
        get { return _userItemOther.seq; }
    }

    public int _id
    {
        get { return _userItemOther.iteminfo_ID; }
    }

    public string _name
    {
        get
        {
            var name = StringManager.Instance().GetString(_itemTimeBox.itemName);
            return name;
        }
    }

    public string _desc
    {
        get
        {
            var name = StringManager.Instance().GetString(_itemTimeBox.desc);
            return name;
        }
    }

    public string _innerIcoPath
    {
        get
        {
            // Sprite names are "Sprite" followed by the resource value, e.g. innerResource 12
            // gives "Sprite12"; the frame path is built the same way.
            var icoPath = string.Format("Sprite{0}",_itemTimeBox.innerResource);
            return icoPath;
        }
    }

    public string _framePath
    {
        get
        {

            var icoPath = string.Format("Sprite{0}", _itemTimeBox.frameResource);
            return icoPath;
        }
    }
    public string _fullIcoPath
    {
        get
        {
            return StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX, _id);
        }
    }

    public long _limitTime
    {
        get { return _userItemOther.limittime; }
    }

    public USER_ITEM_OTHER _userItemOther { get; private set; }

    public ITEM_TIMEBOX _itemTimeBox
    {
        // Looked up on every access, keyed by the record's iteminfo_ID.
        get { return DataManager.instance._itemTimeBoxMap[_id]; }
    }

    public static TimeBox Create(USER_ITEM_OTHER userItemOther)
    {
        // Records of any other item type are rejected, logged and turned into null, so callers
        // must check the result.
        if (userItemOther.itemtype != (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX)
        {
            MLog.LogCritical("TimeBox Crate failed. Invalid item type:" + userItemOther.itemtype);
            return null;
        }
        var timebox = new TimeBox();
        timebox._userItemOther = userItemOther;
        return timebox;
    }
}

public class SkillCardTicket : USER_ITEM_OTHER
{
    /// <summary>
    /// Starts at -1; the constructor copies the record's fields but leaves grade unset.
    /// </summary>
    public int grade = -1;

    public SkillCardTicket(USER_ITEM_OTHER userItemOther)
    {
        // The five fields are copied at construction, so later changes to the source record are
        // not reflected here.
        this.seq = userItemOther.seq;
        this.itemtype = userItemOther.itemtype;
        this.iteminfo_ID = userItemOther.iteminfo_ID;
        this.value = userItemOther.value;
        this.limittime = userItemOther.limittime;
    }
}

public class CharacterTicket : USER_ITEM_OTHER
{
    /// <summary>
    /// Starts at -1 and is not assigned by the constructor.
    /// </summary>
    public int grade = -1;
    public CharacterTicket(USER_ITEM_OTHER userItemOther)
    {
        this.seq = userItemOther.seq;
        this.itemtype = userItemOther.itemtype;
        this.iteminfo_ID = userItemOther.iteminfo_ID;
        this.value = userItemOther.value;
        this.limittime = userItemOther.limittime;
    }
}
