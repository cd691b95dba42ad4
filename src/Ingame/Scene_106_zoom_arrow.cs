/*
 * A zoomed scene where the player finds a planet item, applies an arrow, then drags the arrow to
 * pick one of three levels kept in game state. Awake restores the arrow's rotation from the saved
 * level, Start registers the find and apply tasks, and ArrowLogic wires the drag. On release the
 * arrow snaps to 0, -90 or -180 degrees, and a changed level is saved before the scene closes.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class Scene_106_zoom_arrow : ZoomScene
{   
    [SerializeField] ActiveZone m_zoneApplyArrow;
	[SerializeField] ActiveZone m_zoneTakePlanet;
    [SerializeField] Sprite m_layerArrow;
	[SerializeField] Sprite m_layerPlanet;
	
	int m_liftPos;
    Vector2 m_centerPos = new Vector2(525, 348);

    public override void Awake()
    {
        base.Awake();
        GlobalHint.RegisterMiniQuestInfo(name, m_layerArrow.name, "106_can_lift", true);
        ShowTipOnClick(m_zoneApplyArrow, "106_arrow", "106_arrow1", "106_arrow2");
        
        m_layerArrow.Hide();
        
        // The level is saved as a float with a default of 1, so it is cast to int for the switch.
        // Any value other than 0, 1 or 8 leaves the rotation as it is.
        m_liftPos = (Int32)(float)GameState.Get("106_new_level", 1f);
        switch (m_liftPos)
        {
            case 0:
                m_layerArrow.transform.eulerAngles = Vector3.zero;
                break;
            case 1:
                m_layerArrow.transform.eulerAngles = new Vector3(0, 0, -90);
                break;
            case 8:
                m_layerArrow.transform.eulerAngles = new Vector3(0, 0, -180);
                break;
            default:
                Debug.Log("ERROR!");
                break;
        }
    }

    public override void Start()
    {
        base.Start();
	
	    AddFindToolTask("106_planets#1", m_layerPlanet.gameObject, m_zoneTakePlanet, (Task task) =>
        {
        });
	
	    AddApplyToolTask("104_arrow", m_zoneApplyArrow, (Task task) =>
        {
            m_zoneApplyArrow.Hide();
            m_layerArrow.Show();
                
            // Game state is written only the first time; for an already complete task, the
            // callback only restores the visuals.
            if(!task.complete)
            {
                GameState.Set("106_arrow_applied", true);
                GameState.Set("106_can_lift", true);
            }
        }, false);
        
        ArrowLogic();
    }

    void ArrowLogic()
    {
        m_layerArrow.cursor = Cursor.Type.HandAnimated;
        m_layerArrow.onMouseDown += (MouseResponder a) =>
        {
            App.TrackMouse((Vector2 v1) =>
            {
                // This is the angle from the horizontal, from 0 to 90 degrees. For example, a
                // pointer at (425, 448) gives 45, so the z rotation is -45. A pointer at (625,
                // 448) gives 180-45=135, so the z rotation is -135.
                float angle = Mathf.Atan ( Mathf.Abs (v1.y - m_centerPos.y) / Mathf.Abs (v1.x - m_centerPos.x) )  * Mathf.Rad2Deg;
                if( v1.x > m_centerPos.x )
                {
                    angle = 180 - angle;
                }
                // The arrow only turns while the pointer is above the centre.
                if( v1.y > m_centerPos.y )
                {
                    m_layerArrow.transform.eulerAngles = new Vector3( 0, 0, -angle );
                }
            },
            (Vector2 v2) =>
            {
                float zRot = m_layerArrow.transform.eulerAngles.z;
                float level;

                // Unity reports z in the range 0–360, so -45 reads as 315 and gives level 0, while
                // -135 reads as 225 and gives level 8.
                if( zRot > 300f || zRot < 60f )
                {
                    level = 0f;
                    m_layerArrow.transform.eulerAngles = Vector3.zero;
                }
                else if( zRot > 240f )
                {
                    level = 1f;
                    m_layerArrow.transform.eulerAngles = new Vector3(0, 0, -90);
                }
                else
                {
                    level = 8f;
                    m_layerArrow.transform.eulerAngles = new Vector3(0, 0, -180);
                }
           
                // If the level is unchanged, nothing is saved and the arrow can be dragged again.
                if( m_liftPos != level )
                {
                    GameState.Set("106_new_level", level);
                    GameState.Set("106_can_lift", false);
                    m_layerArrow.ignoreMouse = true;
                    CloseAt(0.5f);
                }
            });
        };
    }
}
