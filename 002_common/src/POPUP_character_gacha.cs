/// <summary>
/// A popup type deriving from POPUP_Base that adds nothing of its own.
/// </summary>
public class POPUP_character_gacha : POPUP_Base
{
}
