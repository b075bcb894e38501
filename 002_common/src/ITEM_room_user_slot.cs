/// <summary>
/// Room user slot root with only a parameterless constructor over UIRootEx.
/// </summary>
public class ITEM_room_user_slot : UIRootEx
{
	public ITEM_room_user_slot() { }
}
