/// <summary>
/// IAP_POPUP_STORE_INFO.searchIndex: Root marks the first store of a chain (nextAppearStoreInfoID).
/// </summary>
public enum IAP_POPUP_STORE_SEARCH_INDEX
{
	Root = 0,
}
