namespace Welmeza.Tracker
{
    public enum DRADEVO_TRACKER_AUTH_TYPE
    {
        /// <summary>
        /// There is no member for 0, so default(DRADEVO_TRACKER_AUTH_TYPE) matches no named value.
        /// </summary>
        DRADEVO = 1,
    }

    public enum DRADEVO_TRACKER_LOG_ID
    {
        DW = 1,
        DRADEVO = 2,
        GAME = 3,
    }

    public enum DRADEVO_TRACKER_LOG_SUB_ID
    {
        FUNNEL = 1,
        ACCESS = 2,
        PAYMENT = 3,
        GOODS = 4,
        CONTENTS = 5,
        LEVEL_UP = 6,
        ITEM = 7,
        MEDIUM = 8,
    }

    public enum DRADEVO_TRACKER_MARKET
    {
        /// <summary>
        /// Most codes match DRADEVO_WEB_API_PLATFORM_MARKET. 23 is named FACEBOOK_GAME_ROOM here
        /// but FACEBOOK_ARCADE there. OCULUS (24) exists only here, and LENOVO (18) and
        /// FACEBOOK_CANVAS (22) exist only there.
        /// </summary>
        GOOGLE = 1,
        APPLE = 2,
        N_STORE = 4,
        ONE_STORE = 5,
        LG_UPLUS = 6,
        CHINA360 = 11,
        BAIDU = 12,
        XIAOMI = 13,
        UC = 14,
        WANDOUJIA = 15,
        HUAWEI = 17,
        MYCARD = 21,
        FACEBOOK_GAME_ROOM = 23,
        OCULUS = 24,
        ALIPAY = 25,
        AMAZON = 27,
    }

    public enum JSONNodeType
    {
        /// <summary>
        /// These values follow the same pattern as GodSimpleJSON.JSONBinaryTag but are a separate
        /// type, so convert by name or number, not by cast between the two.
        /// </summary>
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

    public enum JSONTextMode
    {
        Compact = 0,
        Indent = 1,
    }
}
