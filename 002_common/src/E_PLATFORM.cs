/// <summary>
/// DEVICE_ENVIRONMENT.platform as sent to the game server; the other senders write 1 here.
/// </summary>
public enum E_PLATFORM
{
	PC = 1,
}
