// Story mode quest item ids. Quest 7, the gold card, is never counted as completed (StorymodeManager.IsQuestCompleted).
public enum ITEM_NUMBER
{
	GOLD_CARD = 7,
}
