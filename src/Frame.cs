/*
 * Lets code register per-frame callbacks, and callbacks delayed by a number of frames, through
 * static helpers that forward to one shared FrameRunner. On each Update, FrameRunner runs every
 * per-frame callback, then fires and drops each delayed callback whose wait has passed.
 */
using System.Collections.Generic;
using mygame.framework;
using System;
using UnityEngine;


public class Frame
{
    public static void AddFrameEvent(Action callback)
    {
        Singleton<FrameRunner>.Instance.AddFrame(callback);
    }

    public static void RemoveFrameEvent(Action callback)
    {
        Singleton<FrameRunner>.Instance.RemoveFrame(callback);
    }

    public static void DelayCall(Action callback, int frame)
    {
        Singleton<FrameRunner>.Instance.DelayCall(callback,frame);
    }
}

class FrameRunner : Singleton<FrameRunner>
{
    List<Action> FrameList; 
    List<DelayCallItem> DelayList; 

    public FrameRunner()
    {
        FrameList = new List<Action>(20);
        DelayList = new List<DelayCallItem>(20);
    }

    public void AddFrame(Action t)
    {
        // Callbacks are inserted at the front and Update walks the list from the back, so they run
        // in the order they were registered.
        FrameList.Insert(0, t);
    }

    public void RemoveFrame(Action t)
    {
        FrameList.Remove(t);
    }

    public void DelayCall(Action callback,int frame)
    {
        var item = new DelayCallItem();
        item.action = callback;
        item.frame = frame;

        item.currentFrame = Time.frameCount;
        DelayList.Add(item);
    }

    void Update()
    {
        // Walking backwards lets a callback remove itself without causing the next one to be
        // skipped.
        for (int i = FrameList.Count-1; i > -1; i--)
        {
            FrameList[i]();
        }

        for (int i = DelayList.Count-1; i > -1; i--)
        {
            DelayCallItem item = DelayList[i];
            // Fires only once strictly more than `frame` frames have passed: registered at frame
            // 100 with frame 2, it runs at frame 103.
            if (Time.frameCount - item.currentFrame > item.frame)
            {
                item.action();
                DelayList.RemoveAt(i);
            }
        }
    }
}

class DelayCallItem
{
    public Action action;
    public int frame;
    public int currentFrame;
}
