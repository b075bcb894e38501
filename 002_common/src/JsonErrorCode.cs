/// <summary>
/// Web (guild) result codes that the mercenary contract screens and GUIAgitGuildDonate test by
/// name. The first two are ObveVik.Packet.ResultType codes.
/// </summary>
public enum JsonErrorCode
{
	NO_AUTHORITY			= (int)ObveVik.Packet.ResultType.ERROR_INVALID_GUILD_GRADE,
	GUILD_USER_NOT_EXIST	= (int)ObveVik.Packet.ResultType.ERROR_NOT_GUILD_MEMBER,
	NOT_MERCENARY			= -2158,
}
