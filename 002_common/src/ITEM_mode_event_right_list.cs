/// <summary>
/// Right event list entry; it adds only a parameterless constructor to UIRootEx.
/// </summary>
public class ITEM_mode_event_right_list : UIRootEx
{
	public ITEM_mode_event_right_list() { }
}
