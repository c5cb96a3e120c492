/*
 * Derives the level's bounds from the positions of objects tagged "Boundary" and posts the result
 * as one reused CELevelBounds. It re-examines at Start and one Update after any level load or new
 * bounds listener. Each examination first posts invalid bounds, then posts either an error or the
 * valid box.
 */
using System;
using UnityEngine;

public class ControllerBounds : ControllerBase 
{
    /// <summary>
    /// Defers examination to the next Update, so objects from a level loaded this frame can be
    /// found.
    /// </summary>
    private bool    examineNextUpdate = false;
    
    private CELevelBounds  bounds = new CELevelBounds();      

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        examineBounds();
    }

    protected override void Update()
    {
        base.Update();

        if(examineNextUpdate)
        {
            examineNextUpdate = false;

            examineBounds();   
        }
    }  
    
    protected override void onLevelLoaded(string levelName)
    {
        base.onLevelLoaded(levelName);
        
        examineNextUpdate = true;
    }
    
    private void examineBounds()
    {
        bounds.valid = false;
        bounds. min = new Vector3(float.MaxValue, float.MaxValue, 0);
        bounds. max = new Vector3(float.MinValue, float.MinValue, 0);
        
        // Listeners are told the bounds are invalid before the scan, so they drop their old grids
        // even if the scan then fails.
        postEvent(bounds);

        GameObject[] boundariesGOList = GameObject.FindGameObjectsWithTag("Boundary");

        if ( boundariesGOList == null || boundariesGOList.Length == 0 )
        {
            bounds.error = "Could not find boundary objects in scene";
            
            postEvent(bounds);

            return;
        }

        foreach( GameObject bg in boundariesGOList )
        {
            Vector3 pos = bg.transform.position;

            if ( pos.x > bounds.max.x ) { bounds.max.x = pos.x; }
            if ( pos.y > bounds.max.y ) { bounds.max.y = pos.y; }
            if ( pos.x < bounds.min.x ) { bounds.min.x = pos.x; }
            if ( pos.y < bounds.min.y ) { bounds.min.y = pos.y; }
        }

        // At least two boundary objects differing in both x and y are needed. A single object
        // gives max equal to min and is rejected.
        if ( bounds.max.x <= bounds.min.x || bounds.max.y <= bounds.min.y)
        {
            bounds.error = "Invalid configuration of boundary objects";

            postEvent(bounds);

            return;
        }

        bounds.error = "Everything OK with boundary objects";
        bounds.valid = true;

        postEvent(bounds);
    }

    protected override void onEventListenerRegistration(System.Type type, Messenger.EventListener eventListener)
    {
        base.onEventListenerRegistration(type, eventListener);

        if ( type == typeof(CELevelBounds) )
        {
            // A new listener gets the current bounds at once, and a fresh scan is scheduled.
            eventListener(bounds);
            examineNextUpdate = true;
        }
    }
}
