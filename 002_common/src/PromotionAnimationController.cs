/*
 * Plays the promotion shop's intro and character-select animations on this object's Animation, and
 * forwards background swaps to the shop component on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PromotionAnimationController : MonoBehaviour
{
    private GUIpromotion_character_shop _owner;
    private Animation ani;
    private Coroutine delayCoroutine;

    void Start()
    {
        _owner = GetComponent<GUIpromotion_character_shop>();
        ani = GetComponent<Animation>();
    }

    public void PlayStartAnimation()
    {
        if (ani == null)
        {
            // The shop's OnEnable can call this before Start has run, so the component is fetched
            // here if needed.
            ani = GetComponent<Animation>();
        }

        ani.Play("lobby_char_ppl_start");
    }

    public void PlaySelectAnimation()
    {
        // Select requests are ignored during the intro. While select is playing, one replay is
        // queued and further requests are dropped.
        if (!ani.IsPlaying("lobby_char_ppl_start"))
        {
            if (ani.IsPlaying("lobby_char_select"))
            {
                if (delayCoroutine == null)
                    delayCoroutine = StartCoroutine(Delay());
            }
            else
            {
                ani.Play("lobby_char_select");
            }
        }


    }
    
    IEnumerator Delay()
    {
        while(ani.IsPlaying("lobby_char_select"))
        {
            yield return null;
        }
        ani.Play("lobby_char_select");
        delayCoroutine = null;
    }
    /// <summary>
    /// Forwards to ChangeBackground on the shop, making the preloaded next background the current
    /// one.
    /// </summary>
    public void OnEventAnimationChangeBackground()
    {
        _owner.ChangeBackground();
    }
}
