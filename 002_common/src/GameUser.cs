/// <summary>
/// One seat of the current room: the records the game server sends for the player in it. Each
/// starts as an empty record, so the offline match can fill them in place.
/// </summary>
public class GameUser
{
	public USER_INFO _userInfo = new USER_INFO();
	public USER_EQUIP_INFO _equipInfo = new USER_EQUIP_INFO();
	public USER_PLAY_INFO _playInfo = new USER_PLAY_INFO();
	public USER_GAME_RECORD _gameRecordInfo = new USER_GAME_RECORD();
	public USER_MERCENARY_INFO _mercenaryInfo = new USER_MERCENARY_INFO();
	public USER_GUILD_INFO _guildInfo = new USER_GUILD_INFO();
}
