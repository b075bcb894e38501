/*
 * Static readonly event name strings, each equal to its own field name, so callers can use these
 * fields instead of literals.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
public static class DRADEVO_NATIVE_EVENT_NAME
{
    public static readonly string OnClosedMain = "OnClosedMain";
    public static readonly string OnPromotionEvent = "OnPromotionEvent";
    public static readonly string OnChangedProfileImage = "OnChangedProfileImage";
    public static readonly string OnWithdraw = "OnWithdraw";
}
