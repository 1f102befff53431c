/*
 * Keeps a list of callbacks that each call to Update runs. An action already in the list is not
 * added a second time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TickTool : mygame.framework.Singleton<TickTool>
{
	List<Action> _frameList;
	
	public void AddFrameEvent(Action action)
	{
		if (_frameList == null)
		{
			_frameList = new List<Action>();
		}
		
		if (_frameList.Contains(action) == false)
		{
			// New actions go to the front and Update walks backwards, so callbacks run in the
			// order they were added. Walking backwards also lets a callback remove itself without
			// skipping the others.
			_frameList.Insert(0, action);
		}	
	}
	
	public void RemoveFrameEvent(Action action)
	{
		if (_frameList == null)
		{
			return;
		}
		
		_frameList.Remove(action);
	}
	
	public void Update()
	{
		if (_frameList == null)
		{
			return;
		}
				
		for (int i=_frameList.Count-1; i>-1; i--)
		{
			_frameList[i]();		
		}
	}
}
