/*
 * Declares one part of a Unity component, holding a single private field.
 */
using UnityEngine;
using Newtonsoft.Json;

public partial class DataManager : MonoBehaviour
{
    private GUILD_TEAM_PLAY_BONUS_POINT _guild_team_bonus_point;
}
