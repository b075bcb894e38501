/*
 * Cycles a SpriteRenderer's color around the hue wheel while fever is on. SetFever always stops
 * the running cycle and restarts it only when flag is true. One cycle lasts _second, split into
 * six equal blocks, and each block moves one channel up or down with SmoothStep. At the end, the
 * cycle calls SetFever(true) to start over from a new random offset.
 */
using System.Collections;
using UnityEngine;

public class MinigameFeverColor : MonoBehaviour
{
    public float _second = 2.0f;

    public void SetFever(bool flag)
    {
        // The string form of StopCoroutine only stops coroutines started by name, which is why
        // StartCoroutine uses the name as well.
        this.StopCoroutine("StartColorAnimation");
        if (flag)
        {
            this.StartCoroutine("StartColorAnimation");
        }
    }

    private IEnumerator StartColorAnimation()
    {
        // The random start between 0 and 2 seconds puts instances out of step. When _second is
        // under 2, the offset can land past the end and restart the cycle at once.
        var dTime = Random.Range(0, 2.0f);
        var block = this._second / 6;
        var spriteRenderer = this.GetComponent<SpriteRenderer>();
        spriteRenderer.color = Color.red;

        while (true)
        {
            if (block * 0 <= dTime && dTime < block * 1)
            {
                spriteRenderer.color = new Color(1, Mathf.SmoothStep(0, 1, (dTime - (block * 0)) / block), 0);
            }
            else if (block * 1 <= dTime && dTime < block * 2)
            {
                // For example, _second 2 gives blocks of about 0.333; a dTime of 0.5 gives t = 0.5
                // and the color (0.5, 1, 0).
                spriteRenderer.color = new Color(Mathf.SmoothStep(1, 0, (dTime - (block * 1)) / block), 1, 0);
            }
            else if (block * 2 <= dTime && dTime < block * 3)
            {
                spriteRenderer.color = new Color(0, 1, Mathf.SmoothStep(0, 1, (dTime - (block * 2)) / block));
            }
            else if (block * 3 <= dTime && dTime < block * 4)
            {
                spriteRenderer.color = new Color(0, Mathf.SmoothStep(1, 0, (dTime - (block * 3)) / block), 1);
            }
            else if (block * 4 <= dTime && dTime < block * 5)
            {
                spriteRenderer.color = new Color(Mathf.SmoothStep(0, 1, (dTime - (block * 4)) / block), 0, 1);
            }
            else if (block * 5 <= dTime && dTime < block * 6)
            {
                spriteRenderer.color = new Color(1, 0, Mathf.SmoothStep(1, 0, (dTime - (block * 5)) / block));
            }
            else if (block * 6 <= dTime)
            {
                this.SetFever(true);
                break;
            }
            dTime = dTime + Time.deltaTime;
            yield return null;
        }
    }
}
