/*
 * Keeps ad-display values in PlayerPrefs: an integer flag that defaults to 0, and a per-store time
 * saved as text, read back as the current UTC time when absent and as 0 when unparsable.
 */
using UnityEngine;
using GodLib;

public partial class GameGlobal
{
    //일/월 제한 사용 카운트를 하기 위함.
    public int NOT_TODAY_SHOW_IAP_TARGET_AD
    {
        get
        {
            return PlayerPrefs.GetInt("NOT_TODAY_SHOW_IAP_TARGET_AD", 0);
        }
        set
        {
            PlayerPrefs.SetInt("NOT_TODAY_SHOW_IAP_TARGET_AD", value);
        }
    }
    public long DAY_SHOW_IAP_AD_TIME(int storeId)
    {
        long time = 0;
        long.TryParse(PlayerPrefs.GetString(PlayerPrefsKey.DAY_SHOW_TARGET_IAP_AD_TIME(storeId), TimeManager.GetCurrntUTCTime().ToString()), out time);

        return time;
    }
    public void DAY_SHOW_IAP_AD_TIME(int storeId, long value)
    {
        PlayerPrefs.SetString(PlayerPrefsKey.DAY_SHOW_TARGET_IAP_AD_TIME(storeId), value.ToString());
    }
}//end class
