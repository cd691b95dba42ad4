/*
 * A minigame cap sprite that owns an array of light sprites and a list of Point moves it blocks.
 * It has helpers to show, hide and blink those lights, and its swiched flag is mirrored in the
 * material's "_Shininess" value. Static fields hold drag and selection state shared by every cap.
 */
using UnityEngine;
using System.Collections.Generic;


public class mg11electick_caps : Sprite
{
    /// <summary>
    /// Creates four null slots; the lists themselves are not created here.
    /// </summary>
    public List<int>[] Way = new List<int>[4];
    
    public List<Point> blockedWays = new List<Point>();
    public List<Point> way_l = new List<Point>();
    public List<Point> light_indexes_l = new List<Point>();

    [SerializeField]
    private int index;

    public int getIndex {  get {  return index; }}
    
    public float getAngle { get { return angle;} }
    public int getCountLights { get { return lights.Length; } }

    [SerializeField] private Sprite[] lights;

    public bool lightsOn = true;

    public void SetLigthtVisible(int indexLight, bool value)
    {
        // Indices out of range are ignored silently; valid ones are also made to ignore the mouse.
        if (indexLight >= 0 && indexLight < lights.Length)
        {
            lights[indexLight].visible = value;
            lights[indexLight].ignoreMouse = true;
        }
    }

    public List<int> ligthBlinking;

    /// <summary>
    /// A linear search using Point's == operator, so it is true if any listed Point matches.
    /// </summary>
    public  bool HasBlock(Point Way)
    {
        foreach (Point w in blockedWays)
        {
            if (w == Way)
                return true;
        }
        return false;
    }

    public void AllLightsSwich(bool value)
    {
        lightsOn = value;
        foreach (Sprite l in lights)
        {
            l.ignoreMouse = true;
            l.visible = value;
        }
    }

    public bool InBlinkingList(int i)
    {
        foreach (int id in ligthBlinking)
        {
            if (id == i)
                return true;
        }
        return false;
    }

    private bool m_swiched = false;

    public bool swiched {

        get { return m_swiched; }
        set {  if (value)
            {
                // The shader value is 1 when swiched and 0 when not.
                renderer.material.SetFloat("_Shininess", 1);
            }
        else
            {
                renderer.material.SetFloat("_Shininess", 0);
            }
        m_swiched = value;
        }
    }

    public bool m_isDrag = false;
    /// <summary>
    /// Static, so one value is shared by every cap instance.
    /// </summary>
    public static int m_dragCap = -1;
    public static mg11electick_caps s_selectedCap;
    	
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
               
        foreach (Sprite l in lights)
        {
            l.ignoreMouse = true;
        }

        ligthBlinking = new List<int>();
    }

    public void Blinking()
    {
        // The list is filled only while it is empty. For example, if lights 0 and 2 are visible
        // and lightsOn is true, the list becomes [0, 2], both lights are hidden and lightsOn turns
        // false; the next call shows them again.
        if (ligthBlinking.Count <= 0)
        {
            for (int i = 0; i < lights.Length; ++i)
            {
                if (lights[i].visible && !InBlinkingList(i))
                    ligthBlinking.Add(i);
            }
        }

        foreach (int id in ligthBlinking)
        {
            if (lightsOn)
                lights[id].Hide();
            else
                lights[id].Show();
        }
        if (lightsOn)
            lightsOn = false;
        else
            lightsOn = true;
    }

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
	}
}
