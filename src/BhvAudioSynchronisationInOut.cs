/*
 * Every frame, moves the sibling BhvInOut in while the assigned timeline item's time window covers
 * the cutscene's running time, and moves it out otherwise.
 */
using UnityEngine;
using CinemaDirector;

public class BhvAudioSynchronisationInOut : MonoBehaviour
{
    public TimelineAction timeLineItem;

    void OnEnable()
    {
    }
    
    void OnDisable()
    {
    }

    private bool IsAudioSourceIsPlaying()
    {
        // The window is half-open. With Firetime 2 and Duration 3, running times from 2 up to but
        // not including 5 count as playing. A missing item or cutscene counts as not playing.
        if (timeLineItem
            && timeLineItem.isActiveAndEnabled
            && timeLineItem.Cutscene
            && timeLineItem.Firetime <= timeLineItem.Cutscene.RunningTime
            && timeLineItem.Firetime + timeLineItem.Duration > timeLineItem.Cutscene.RunningTime)
        {
            return true;
        }
        return false;
    }

    void Update()
    {
        if (IsAudioSourceIsPlaying())
        {
            GetComponent<BhvInOut>().GoingIn();
        }
        else
        {
            GetComponent<BhvInOut>().GoingOut();
        }
    }
}
