/*
 * Opens the more-games manager on click, if an object with that name was found at Start.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MoreButtonClick : EventTrigger,IEventSystemHandler   
{
    void Start()
    {
        if(GameObject.Find("MoreGamesManager")!=null)
        moreManager = GameObject.Find("MoreGamesManager").GetComponent<MoreGamesManager>();

    }

    private MoreGamesManager moreManager;

    public override void OnPointerClick(PointerEventData data)
    {
        if (moreManager != null)
            moreManager.Show();
    }
}
