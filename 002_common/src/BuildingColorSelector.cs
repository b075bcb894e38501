/*
 * Shows at most one building variant at a time: a team or individual object picked by color index,
 * or the Ghost object. Clear hides all of them first, so an earlier choice never stays visible.
 */
using UnityEngine;

public class BuildingColorSelector : MonoBehaviour
{
    public GameObject[] Individual;

    public GameObject[] Team;

    public GameObject Ghost;

    public void ApplyTeamColor(bool isTeam, int colorIndex)
    {
        this.Clear();
        if (isTeam)
        {
            if (this.Team != null)
            {
                if (this.Team.Length > colorIndex)
                {
                    // An index at or past the array length leaves everything hidden.
                    this.Team[colorIndex].SetActive(true);
                }
            }
        }
        else if (this.Individual != null)
        {
            if (this.Individual.Length > colorIndex)
            {
                this.Individual[colorIndex].SetActive(true);
            }
        }
    }

    /// <summary>
    /// With isGhost, clears and shows Ghost when one is assigned; without it, only hides Ghost.
    /// </summary>
    public void SetGhost(bool isGhost)
    {
        if (isGhost)
        {
            this.Clear();
        }
        if (this.Ghost != null)
        {
            this.Ghost.SetActive(isGhost);
        }
    }

    private void Clear()
    {
        // Every element of Individual and Team must be assigned, since each is deactivated without
        // a null check.
        if (this.Individual != null)
        {
            for (int i = 0; i < this.Individual.Length; i++)
            {
                this.Individual[i].SetActive(false);
            }
        }
        if (this.Team != null)
        {
            for (int j = 0; j < this.Team.Length; j++)
            {
                this.Team[j].SetActive(false);
            }
        }
        if (this.Ghost != null)
        {
            this.Ghost.SetActive(false);
        }
    }
}
