/*
 * Codes for store platforms and for the categories of web API requests, notices and pushes.
 */
namespace Welmeza
{
    /// <summary>
    /// The market codes are sparse, with gaps such as 3 and 16; ALL is 0 and ETC is 90.
    /// </summary>
    public enum DRADEVO_WEB_API_PLATFORM_MARKET
    {
        ALL = 0,
        GOOGLE_PLAY_STORE = 1,
        APPLE_STORE = 2,
        NSTORE = 4,
        ONESTORE = 5,
        LGUPLUS = 6,
        MARKET_360 = 11,
        BAIDU = 12,
        XIAOMI = 13,
        UC = 14,
        WANDOUJIA = 15,
        HUAWEI = 17,
        LENOVO = 18,
        MYCARD = 21,
        FACEBOOK_CANVAS = 22,
        FACEBOOK_ARCADE = 23,
        ALIPAY = 25,
        AMAZON = 27,
        ETC = 90,
    }

    /// <summary>
    /// This enum and the notice and push enums below each use NONE = 0, so their default value is
    /// NONE.
    /// </summary>
    public enum eREQUEST_CATEGORY
    {
        NONE = 0,
        NOTICE = 1,
        PUSH = 2,
        ENDING_POPUP = 3,
        PROMO_CODE = 4,
    }

    public enum eREQUEST_NOTICE_CATEGORY
    {
        NONE = 0,
        URGENT = 1,
        NORMAL = 2,
        IMAGE = 3,
        BANNER = 4,
    }

    public enum eREQUEST_PUSH_CATEGORY
    {
        NONE = 0,
        SETTING_LOGIN = 1,
        ALARM_ON = 2,
        ALARM_OFF = 3,
    }
}
