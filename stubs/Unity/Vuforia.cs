// Stand-in for the Vuforia plug-in: the AR behaviour, the camera device and image targets. There
// is no camera: a target is found or lost only by the player's `target` command, and only while
// the QCARBehaviour is enabled.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class QCARBehaviour : MonoBehaviour
    {
        bool mStarted;
        public bool HasStarted { get { return mStarted && enabled; } }
        void Start() { mStarted = true; }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }
        static readonly CameraDevice instance = new CameraDevice();
        public static CameraDevice Instance { get { return instance; } }
        public FocusMode Mode { get; private set; }
        public bool SetFocusMode(FocusMode mode) { Mode = mode; return true; }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }
        public string TrackableName;
        public Status CurrentStatus { get; private set; }
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (!handlers.Contains(handler)) handlers.Add(handler);
        }

        /// <summary>The camera sees (or loses) the target: each registered handler is told.</summary>
        public void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            CurrentStatus = status;
            foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
        }
    }
}
