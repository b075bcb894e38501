// Drop item types (DROP_ITEM_SETTING_INFO.itemtype, as the server sends them with a drop). No table or packet of
// this client shows the ship-delete value, so it is kept apart from the ITEM_TYPE values.
public enum ITEM_CODE
{
	DROP_ITEM_POS_SHIP_DELETE = 1000,
}
