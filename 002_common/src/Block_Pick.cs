/*
 * While the skill card HUD is in its block-pick phase, reads the first touch each frame, converts
 * it to a world point and hit-tests the 2D colliders there. Each hit whose grandparent carries
 * block_link and whose region line is active goes to the HUD's OnClick_BlockPick. If onBlockPick
 * has subscribers, they then get a value chosen by the map ability. Init and SkilldHud must be set
 * before touches arrive.
 */
using UnityEngine;

public class Block_Pick : MonoBehaviour
{
    public delegate void BlockPickDelegate(int block_id);
    /// <summary>
    /// Subscribers receive either a block id or a block_deal group, depending on the map ability.
    /// </summary>
    public BlockPickDelegate onBlockPick;

    private SkillCardHud _skilldHud;
    private ingame_main _control;

    public SkillCardHud SkilldHud { set { _skilldHud = value; } get { return _skilldHud; } }

    public void Init(ingame_main main)
    {
        _control = main;
    }
    
    // Update is called once per frame
	void Update ()
	{
        if(SkilldHud == null) return;
        if(SkilldHud.SkillPickPhase != SkillCardHud.SKILL_PICK_PHASE.BLOCK_PICK)
            return;

        // Only touch input is read here; ScreenMouseRay can also be called directly with a world
        // point.
        if(Input.touchCount > 0) // The touch count will equal the number of fingers on the screen
        {
            Touch touch = Input.GetTouch(0); // The index tells you which finger to get information about.
            
            Vector3 tempCamera = touch.position;
            tempCamera.z = 0.0f;
            
            Vector2 _2DScreen = Camera.main.ScreenToWorldPoint(tempCamera);     
            
            ScreenMouseRay(_2DScreen);
        }
	}

    public void ScreenMouseRay(Vector2 vec2)
    {
        // Every overlapping collider is handled, so stacked colliders over one point can pick more
        // than once.
        Collider2D[] cols = Physics2D.OverlapPointAll(vec2);

        if(cols.Length > 0)
        {
            foreach(Collider2D col in cols)
            {
                GodLib.MLog.Log("Collided with: " + col.gameObject.GetComponent<Collider2D>().gameObject.transform.parent.parent.name);

                GameObject conatiner = col.gameObject.GetComponent<Collider2D>().gameObject.transform.parent.parent.gameObject;

                block_link block = conatiner.GetComponent<block_link>();
                if(block)
                { 
                    int blockid = conatiner.GetComponent<block_link>().GetBlockID();

				    if(_control.GetRegionLine(blockid).activeSelf) // disabled 되어있을 경우 무시
				    {
                        SkilldHud.OnClick_BlockPick(blockid);

                        if(onBlockPick != null)
				        {
                            // Ability 5 reports the tile's block_deal group instead of the block
                            // id, and only when that component exists; the listed abilities report
                            // the block id; any other ability notifies no subscriber.
                            if(_control.MapLogicInfo.mapAbilityID == 5)
                            {
                                var block_deal = conatiner.GetComponent<block_deal>();
                                if(block_deal != null)
                                    onBlockPick(block_deal._group);
                            }
                            else if(_control.MapLogicInfo.mapAbilityID == 6 ||
                                    _control.MapLogicInfo.mapAbilityID == 8 ||
                                    _control.MapLogicInfo.mapAbilityID == 9 ||
                                    _control.MapLogicInfo.mapAbilityID == 11 ||
                                    _control.MapLogicInfo.mapAbilityID == 12 ||
                                    _control.MapLogicInfo.mapAbilityID == 13 ||
                                    _control.MapLogicInfo.mapAbilityID == 14 ||
                                    _control.MapLogicInfo.mapAbilityID == 15 ||
                                    _control.MapLogicInfo.mapAbilityID == 16 ||
                                    _control.MapLogicInfo.mapAbilityID == 10 ||
                                    _control.MapLogicInfo.mapAbilityID == 17)
                            {
					            onBlockPick(blockid);
                            }
                        }
				    }
                }
            }
        }
    }
}
