/*
 * An ActiveZone carrying an index and the position where a planet is placed; the Vector2 is
 * widened to a Vector3 with z = 0.
 */
using UnityEngine;

public class mg111_zone : ActiveZone
{
    [SerializeField]
    private int m_index = -1;
    [SerializeField]
    private Vector2 m_posForPlanet = Vector2.zero;

    public int index { get { return this.m_index; } }
    public Vector3 posForPlanet { get { return m_posForPlanet; } }

    public override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();
    }
} // class mg111_zone 
