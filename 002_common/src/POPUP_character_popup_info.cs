/*
 * Declares a popup type with no members beyond POPUP_Base.
 */
using UnityEngine;

public class POPUP_character_popup_info : POPUP_Base
{
}
