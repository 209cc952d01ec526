/*
 * Steps a bed cover through three visible stages as it is pressed while the toy room's progress is
 * BEDROOM, then moves that progress on.
 */
using System.Collections.Generic;
using UnityEngine;

public class BedCover : MonoBehaviour
{
    public List<GameObject> cover;
    public int complete;

    private void Start()
    {
        // Needs at least three entries in cover; only the first starts shown.
        cover[0].SetActive(true);
        cover[1].SetActive(false);
        cover[2].SetActive(false);

        complete = 0;
    }

    public void CoverPressed()
    {
        if (GameToyRoom.Instance.progres == (int)GameToyRoom.EState.BEDROOM)
        {
            complete += 1;
            switch (complete)
            {
                case 1:
                    cover[0].SetActive(false);
                    cover[1].SetActive(true);
                    break;
                
                case 2:
                    cover[1].SetActive(false);
                    cover[2].SetActive(true);
                    // After this the BEDROOM check fails, so later presses do nothing.
                    GameToyRoom.Instance.progres = (int)GameToyRoom.EState.ARLIGHT;
                    break;
            }
            
            GameToyRoom.Instance.Play((int)GameToyRoom.EState.ARLIGHT_COMPLETE);
        }
    }
}
