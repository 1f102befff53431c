using UnityEngine;
using Vuforia;

/// <summary>
/// On an image target: tells SceneMgr when the camera finds or loses it, by the target's name.
/// </summary>
public class ImageTargetHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour mTrackableBehaviour;

    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour != null)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED)
        {
            Messenger.Broadcast<string>(SceneMgr.EVENT_GET_TARGET, mTrackableBehaviour.TrackableName);
        }
        else
        {
            Messenger.Broadcast<string>(SceneMgr.EVENT_LOST_TARGET, mTrackableBehaviour.TrackableName);
        }
    }
}
