/*
 * Equipped skill card info popup that adds only a constructor to POPUP_Base.
 */
using UnityEngine;
using static Define;

public class POPUP_skillcard_popup_equipped_info : POPUP_Base {
    public POPUP_skillcard_popup_equipped_info() { }
}
