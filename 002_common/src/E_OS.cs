/// <summary>
/// DEVICE_ENVIRONMENT.os as sent to the game server; the other senders write 1 here.
/// </summary>
public enum E_OS
{
	ANDROID = 1,
}
