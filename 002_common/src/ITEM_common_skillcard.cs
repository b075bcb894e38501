/*
 * Skill card item root that adds only a parameterless constructor to UIRootEx.
 */
using UnityEngine;

public class ITEM_common_skillcard : UIRootEx
{
    public ITEM_common_skillcard() { }
}
