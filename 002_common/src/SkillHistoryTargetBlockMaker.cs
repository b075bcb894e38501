/*
 * Editor-only tool that rebuilds its children as NGUI previews of the blocks under _goMap when
 * _refresh is ticked outside play mode. Each block_link becomes one inactive child named after the
 * block. That child holds one UI2DSprite per chosen sprite, stacked by depth. Prison blocks take
 * two fixed sprites from a resource sheet. Other blocks copy their own enabled renderers, ordered
 * by z.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using GodLib;

[ExecuteInEditMode]
public class SkillHistoryTargetBlockMaker : MonoBehaviour
{
    public GameObject _goMap = null;
    public bool _refresh = false;
    
	private void Update()
    {
        // In play mode the component switches itself off, so rebuilding only happens in the
        // editor.
        if (Application.isPlaying)
        {
            enabled = false;
            return;
        }
        
        if (_refresh)
        {
            MakeBlocks();

            _refresh = false;
        }
    }

    private void MakeBlocks()
    {
        // The count is captured first and index 0 is always removed, because DestroyImmediate
        // shrinks the child list at once and indexing by i would skip children.
        for (int i = 0, iend = transform.childCount; i < iend; i++)
        {
            Transform childTransform = transform.GetChild(0);

            DestroyImmediate(childTransform.gameObject);
        }

        if (_goMap == null)
            return;

        // Passing true includes inactive blocks as well.
        var target_infos = _goMap.GetComponentsInChildren<block_link>(true);

        List<Sprite> selected_sprites = new List<Sprite>();
        List<SpriteRenderer> select_renderers = new List<SpriteRenderer>();
        

        foreach (var target_info in target_infos)
        {
            selected_sprites.Clear();
            select_renderers.Clear();

            if (target_info.blockType == ingame_main.Block.Type.BT_PRISON)
            {
                var champion_sprites = Resources.LoadAll<Sprite>("Sprite_local/ingame_sprite_block_champion");

                selected_sprites.Add(champion_sprites.Find(x => x.name == "blocks_bad"));
                selected_sprites.Add(champion_sprites.Find(x => x.name == "tile00_b_01"));
            }
            else
            {
                var target_sprites = target_info.GetComponentsInChildren<SpriteRenderer>();
                // This replaces the list cleared above with a fresh copy of the block's renderers.
                select_renderers = new List<SpriteRenderer>(target_sprites);

                // Sorts by descending local z, so z values 0, -1, 2 come out as 2, 0, -1. The
                // highest z then gets the lowest depth.
                select_renderers.Sort((SpriteRenderer lhs, SpriteRenderer rhs) =>
                {
                    var lhs_pos = lhs.transform.localPosition;
                    return -lhs_pos.z.CompareTo(rhs.transform.localPosition.z);
                });

                foreach (var sprite_renderer in select_renderers)
                {
                    if (sprite_renderer.enabled == false)
                        continue;

                    // Renderers whose name contains "number" are left out of the preview.
                    if (sprite_renderer.name.Contains("number"))
                        continue;

                    selected_sprites.Add(sprite_renderer.sprite);
                }
            }

            GameObject target_go = NGUITools.AddChild(gameObject);
            target_go.name = target_info.blockName;

            // Depth counts up only for sprites actually added, since null entries are skipped
            // before the increment. Three valid sprites get depths 1, 2, 3.
            int depth = 1;

            foreach(var selected_sprite in selected_sprites)
            {
                if (selected_sprite == null)
                    continue;

                GameObject sprite_go = NGUITools.AddChild(target_go);
                sprite_go.name = selected_sprite.name;
                        
                UI2DSprite ui_sprite = sprite_go.AddComponent<UI2DSprite>();
                ui_sprite.sprite2D = selected_sprite;

                // Every layer gets this fixed size whatever the source sprite's size.
                ui_sprite.width = 132;
                ui_sprite.height = 116;

                ui_sprite.depth = depth; // depth가 높을 수록 앞에 있게 된다
                depth++;
            }

            target_go.SetActive(false);
        }
    }

    private void MakeBlock()
    {
        
    }
}
