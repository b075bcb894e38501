using UnityEngine;
using Junfine.Debuger;
using Newtonsoft.Json;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Public flag; nothing shown here sets or reads it.
    /// </summary>
    public bool isLoad;
    private GUILD_TEAM_PLAY_BONUS_POINT _guild_team_bonus_point;
    public RANK_INFO_GUILD _rank_info_guild;
}
