/*
 * Animates a found item flying along a curve into the inventory panel, shrinking it on the way and
 * destroying it when it arrives. The task-based Show overloads go through DoShow to FlyToPanel
 * with the tool's name. FlyToPanel opens the inventory panel, picks a target slot through
 * GetPosForTool, starts the flight, and closes the panel a quarter second after the one-second
 * flight ends. The Tool overloads only reload the inventory panel. A delay passed to Show is kept
 * in the shared static m_showDelay, which the task path resets to -1 when it is positive.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ToolFoundScreen : Screen
{
	/// <summary>
	/// A negative value means no delay is pending; only the task path of DoShow reads it and resets
	/// it.
	/// </summary>
	private static float m_showDelay = -1.0f;
	
	private static void DoShow(Tool tool, Action<ToolFoundScreen> onFinishCallback)
	{
		// onFinishCallback is not called here, so callers of the Tool overloads get no completion
		// notice.
		InventoryPanel.Reload(true);
	}
	
	private static void DoShow(FindToolTask task, Action<ToolFoundScreen> onFinishCallback)
	{
		if (m_showDelay > 0.0f)
		{
			m_showDelay = -1.0f;
		}
		
		GameElement element = task.reference.GetComponent<GameElement>();
		FlyToPanel(element, task.toolName, onFinishCallback);
		task.trigger.Hide();
		
	}
	
	public static void FlyToPanel(GameElement obj, Action<ToolFoundScreen> onFinishCallback = null) {
		FlyToPanel(obj, null, onFinishCallback);
	}
	
	public static void FlyToPanel(GameElement obj, string toolName, Action<ToolFoundScreen> onFinishCallback) {
		// Fallback target used when no inventory panel instance exists; its z also sets the depth
		// of the whole flight.
		Vector3 pos = new Vector3(512, 25, -5750f);
		float flyTime = 1f;
		
		if(GenericPanel<InventoryPanel>.instance != null)
		{
			if(!GenericPanel<InventoryPanel>.instance.opened)
			{
				InventoryPanel.DoOpen();
			}
			// A true result means the first slot was chosen in the scrolling case, so the panel
			// plays its scrolling animation.
			if (GetPosForTool(toolName, out pos)) {
				GenericPanel<InventoryPanel>.instance.PlayScrollingAnimation();
			}
		}
		
		AudioSystem.PlaySound("common/item_fly_to_panel_" + Randomizer.Int(1, 3), false);
		
		FlyToPanel(obj, flyTime, pos, onFinishCallback);
		
		if(GenericPanel<InventoryPanel>.instance != null)
		GenericPanel<InventoryPanel>.instance.AddTimer(flyTime + 0.25f, delegate(Timer t) {
			InventoryPanel.DoClose();
		});
		
	}
	
	public static void FlyToPanel(GameElement obj, float time, Vector3 targetPos, Action<ToolFoundScreen> onFinishCallback) {
		
		obj.Detach();
		
		// Moves the object and all of its descendants to the Default layer by recursing through
		// SetChildLayer.
		SetChildLayer(obj.transform);
		
		float pos_z = targetPos.z;
		
		obj.z = pos_z;
		Transform objectTransform;
		
		if (obj is CompositionSequence) {
			List<CompositionElement> objects = obj.GetObjects<CompositionElement>(false);
			// For a sequence, its first composition element is the transform used as the curve's
			// start and as the trail's parent; an empty sequence falls back to the object itself.
			objectTransform = objects.Count > 0 ? objects[0].transform : obj.transform;
		}
		else {
			objectTransform = obj.transform;
		}
		
		// Cubic curve from the current position, pulled toward (1024,768) and then (0,768), ending
		// at the target and sampled as 200 points, all at the target's z.
		List<Vector3> points = BezierSpline.MakeSimpleSpline(objectTransform.position, new Vector3(1024, 768, pos_z), targetPos, 	new Vector3(0, 768, pos_z), 200);
		
		obj.gameObject.AddComponent<PositionChanger>().Change(points,
			0, time, ChangeType.StartToEnd);
		
		obj.gameObject.AddComponent<ScaleChanger>().Change(new Vector3(0.2f, 0.2f, 1f)
			, 0, time, ChangeType.StartToEnd);
		
		obj.AddTimer(time, delegate(Timer timer) {
			Sprite sprite = obj.GetComponent<Sprite>();
			
			if (sprite != null) {
				sprite.Hide();
				sprite.ignoreMouse = true;
			}
			if (onFinishCallback != null) {
				// The callback always receives null rather than a screen instance.
				onFinishCallback(null);
			}
			
			GameObject.Destroy(obj.gameObject);
		});
		
		
		GameObject trailObj = (GameObject)GameObject.Instantiate(Resources.Load("particles/ho_trail"), objectTransform.position, Quaternion.identity);
		
		trailObj.transform.parent = objectTransform;
		
		trailObj.transform.localPosition = new Vector3(0, 0, 1);
		trailObj.transform.localScale = new Vector3(1, 1, 1);
		
		
		
		
		// The trail destroys itself after the same time as the flight.
		trailObj.AddComponent<Timer>().Init(time, t => {
			GameObject.Destroy(t.gameObject);
		}, false);
	}
	
	private static bool GetPosForTool(string toolName, out Vector3 targetPos) {
		
		List<Tool> tools = Tools.GetAllAlive();
		
		// With zero or one alive tool, the first slot is used without scrolling.
		if (tools.Count > 1) {
			if (toolName != null && 
				GenericPanel<InventoryPanel>.instance.getSlotForTool(toolName, out targetPos)) {
				// The tool already has its own slot, so the flight ends there and no scroll is
				// needed.
				return false; 	
			}
			else {
				if (toolName != null) {
					Tool tool = Tools.Get(toolName); 
					// A multi-piece tool with more than one piece found goes to the first slot
					// without scrolling.
					if (tool != null && tool.pieces > 1 && tool.piecesFound > 1) {
						targetPos = GenericPanel<InventoryPanel>.instance.getFirstSlot();
						return false;
					}
				}
				
				targetPos = GenericPanel<InventoryPanel>.instance.getFirstSlot();
				return true; 	
			}
		}
		
		targetPos = GenericPanel<InventoryPanel>
			.instance.getFirstSlot(); 
		
		return false;
	}
	
	private static void SetChildLayer(Transform tr) {
		
		tr.gameObject.layer = LayerMask.NameToLayer("Default");
		
		foreach(Transform t in tr) {
			SetChildLayer(t);
		}
	}
	
	public static void Show(Tool tool, Action<ToolFoundScreen> onFinishCallback)
	{
		DoShow(tool, onFinishCallback);
	}
	
	public static void Show(Tool tool, Action<ToolFoundScreen> onFinishCallback, float delay)
	{
		m_showDelay = delay;
		DoShow(tool, onFinishCallback);
	}
	
	public static void Show(FindToolTask task, Action<ToolFoundScreen> onFinishCallback)
	{
		DoShow(task, onFinishCallback);
	}
	
	public static void Show(FindToolTask task, Action<ToolFoundScreen> onFinishCallback, float delay)
	{
		m_showDelay = delay;
		DoShow(task, onFinishCallback);
	}
}
