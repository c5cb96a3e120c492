/*
 * Marker component with empty hooks. Its presence tags the Image objects the loading screen
 * animates.
 */
using UnityEngine;

public class LoadingScreenAnimationFrame : MonoBehaviour
{
    void Start()
    {
    
    }
    
    void Update()
    {
    
    }
}
