using UnityEngine;
using System;
using System.Collections.Generic;

public class TickTool : mygame.framework.Singleton<TickTool>
{
	List<Action> _frameList1;
	
	public void AddFrameEvent(Action action)
	{
		if (_frameList1 == null)
		{
			_frameList1 = new List<Action>();
		}
		
		if (_frameList1.Contains(action) == false)
		{
			// The list keeps the newest action first and Update walks it backwards, so actions run
			// in the order they were added. A duplicate action is ignored.
			_frameList1.Insert(0, action);
		}	
	}
	
	public void RemoveFrameEvent(Action action)
	{
		if (_frameList1 == null)
		{
			return;
		}
		
		_frameList1.Remove(action);
	}
	
	public void Update()
	{
		if (_frameList1 == null)
		{
			return;
		}
				
		// The backward loop lets an action remove itself during Update.
		for (int i=_frameList1.Count-1; i>-1; i--)
		{
			_frameList1[i]();		
		}
	}
}
