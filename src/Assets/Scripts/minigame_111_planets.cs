/*
 * Runs a puzzle where planets are shuffled into random slots and swapped until each one sits in
 * the zone whose index matches its own. Play stays locked until both the planets item and the sun
 * item are applied. Each apply callback records a GameState flag, so the items can be applied in
 * either order. A drag ends in DropPlanet, which swaps the planet with the one in the zone under
 * the mouse or sends it back. PlanetsSwap animates both moves, relights matching planets and
 * checks for the win, with the scene object zone_input_blocker shown while moves play.
 */
using UnityEngine;

public class minigame_111_planets : MinigameScene
{
    [SerializeField]
    mg111_planet[]      m_planets;
    
    [SerializeField]
    mg111_zone[]        m_planetZones;

    [SerializeField]
    ActiveZone          m_applyPlanets;

    [SerializeField]
    ActiveZone          m_applySun;

    [SerializeField]
    Sprite              m_sun;  

    /// <summary>
    /// Slot occupancy used by RandomSet: -1 marks a free slot, otherwise the value is the array
    /// position of the planet placed there. Start zeroes it, but RandomSet resets every entry to -1
    /// before placing.
    /// </summary>
    int[]               m_planetsFlags  = new int[8];

    /// <summary>
    /// Set once the puzzle is solved or skipped, so the completion path in PlanetsSwap and OnSkip
    /// runs at most once.
    /// </summary>
    bool m_win;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "111_ufo_street";
        ShowTipOnClick(m_applySun,    new [] { "111_planets", "111_planets1", "111_planets2" });
        ShowTipOnClick(m_applyPlanets,new [] { "111_planets", "111_planets1", "111_planets2" });
    }

    public override void Start()
    {
        base.Start();

        for (int i = 0; i < m_planetsFlags.Length; i++)
        {
            m_planetsFlags[i] = 0;
        }

        // Only onMouseDown is wired, so pressing a planet starts a drag at once; hover fades its
        // label in and out.
        foreach (var planet in m_planets)
        {
            planet.onMouseDown = OnPlanetMouseDrag;
            planet.onMouseEnter = (mr) =>
            {
                var pl = mr.GetComponent<mg111_planet>();
                pl.FadeInText();              
            };
            planet.onMouseLeave = (mr) =>
            {
                var pl = mr.GetComponent<mg111_planet>();
                pl.FadeOutText();
            };
        }

        // Planets start unclickable and unlit; the apply callbacks turn input on once both items
        // are in place.
        foreach (var planet in m_planets)
        {
            planet.ignoreMouse = true;
            planet.lightOn = false;
        }

        foreach (var planet in m_planetZones)
        {
            planet.Hide();
        }

        m_planets[4].Hide();
        m_planets[2].Hide();
        m_planets[6].Hide();

        m_sun.Hide();

        readyToPlay = false;
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();

        // The shuffle happens before either item is applied, so the layout is fixed before the
        // planets appear.
        RandomSet();

        // Each callback sets its own flag and checks the other's, so whichever item comes second
        // unlocks play: panels swap, planets become clickable, and planets already in their
        // matching zone light up.
        AddApplyToolTask("106_planets", m_applyPlanets, (task) => 
        {           
            m_applyPlanets.Hide();
            foreach (var item in m_planets)
            {
                item.Show();
                item.ignoreMouse = true;
            }

            GameState.Set("111_planets_input", true);
            if (GameState.Has("111_planets_sun_input"))
            {               
                readyToPlay = true;
                GenericPanel<MinigamePanel>.Show();
                GenericPanel<InventoryPanel>.Hide();

                foreach (var item in m_planets)
                {
                    item.Show();
                    item.ignoreMouse = false;
                    item.lightOn = false;

                    if (item.index == FindeZoneByPlanet(item).index)
                    {                                        
                        item.lightOn = true;
                    }
                    else
                    {
                        item.lightOn = false;
                    }
                }
            }
        });

        AddApplyToolTask("106_sun", m_applySun, (task) => 
        {           
            m_applySun.Hide();
            m_sun.Show();
            m_sun.ignoreMouse = true;

            GameState.Set("111_planets_sun_input", true);
            if (GameState.Has("111_planets_input"))
            {              
                readyToPlay = true; 
                GenericPanel<MinigamePanel>.Show();
                GenericPanel<InventoryPanel>.Hide();

                foreach (var item in m_planets)
                {
                    item.Show();
                    item.ignoreMouse = false;
                    item.lightOn = false;

                    if (item.index == FindeZoneByPlanet(item).index)
                    {                                        
                        item.lightOn = true;
                    }
                    else
                    {
                        item.lightOn = false;
                    }
                }
            }
        });
    }

    /// <summary>
    /// Linear search for the planet whose placeIndex equals the zone index; returns null when no
    /// planet has that placeIndex.
    /// </summary>
    public mg111_planet FindePlanetByZone(int zoneIndex)
    {
        for (int i = 0; i < m_planets.Length; i++)
        {
            if (m_planets[i].placeIndex == zoneIndex)
            {
                return m_planets[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Indexes the zone array by placeIndex directly. RandomSet writes an array position into
    /// placeIndex while PlanetsSwap writes zone.index, so the two agree only when the zone at
    /// position k has index k.
    /// </summary>
    public mg111_zone FindeZoneByPlanet(mg111_planet planet)
    {
        return m_planetZones[planet.placeIndex];
    }

    /// <summary>
    /// Each planet takes the other's zone and moves there over 0.3 seconds, lighting if that zone's
    /// index equals its own. Both destinations are read before either placeIndex changes; reading
    /// the second after the first assignment would hand planet1 its own zone back. When DropPlanet
    /// passes one planet twice, both lookups give its current zone and it glides back.
    /// </summary>
    public void PlanetsSwap(mg111_planet planet1, mg111_planet planet2)
    {       
        var newZonePlanet1  = FindeZoneByPlanet(planet2);
        var newZonePlanet2  = FindeZoneByPlanet(planet1);

        if (GameObject.Find("zone_input_blocker"))
        {
            GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Show();
        }

        planet2.placeIndex  = newZonePlanet2.index;
        var pos2            = new Vector3(newZonePlanet2.posForPlanet.x, newZonePlanet2.posForPlanet.y, planet2.startPos.z);

        planet2.RunAction(Actions.Sequence.Create(
            Actions.MoveTo.Create(0.3f, pos2), 
            Actions.CallFunc.Create(() => 
            {
                if (planet2.index == newZonePlanet2.index)
                {                   
                    planet2.lightOn = true;
                }
                else
                {
                    planet2.lightOn = false;
                }
            })
        ));

        planet1.placeIndex  = newZonePlanet1.index;
        var pos1            = new Vector3(newZonePlanet1.posForPlanet.x, newZonePlanet1.posForPlanet.y, planet1.startPos.z);

        planet1.RunAction(Actions.Sequence.Create(
            Actions.MoveTo.Create(0.3f, pos1),
            Actions.CallFunc.Create(() => 
            {
                // Only planet1's completion hides the blocker and tests for the win; both moves
                // last 0.3 seconds.
                if (GameObject.Find("zone_input_blocker"))
                {
                    GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Hide();
                }

                if (planet1.index == newZonePlanet1.index)
                {
                    planet1.lightOn = true;
                }
                else
                {
                    planet1.lightOn = false;
                }

                // On the first win the blocker goes back up to freeze input and OnComplete is
                // invoked by name one second later.
                if (IsWin() && !m_win)
                {
                    if (GameObject.Find("zone_input_blocker"))
                    {
                        GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Show();
                    }

                    m_win = true;
                    Debug.Log("Win!!!");
                    Invoke("OnComplete", 1f);
                }
            })
        ));
    }

    /// <summary>
    /// True only when every planet's index equals the index of the zone its placeIndex points to;
    /// an empty planet array counts as a win.
    /// </summary>
    public bool IsWin()
    {
        for (int i = 0; i < m_planets.Length; i++)
        {
            if (m_planets[i].index != FindeZoneByPlanet(m_planets[i]).index)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Skip path: every planet is lit and moved to its startPos over 0.3 seconds; only planet 0
    /// then waits 1.5 seconds and calls OnComplete, about 1.8 seconds in all.
    /// </summary>
    public void Win()
    {
        for (int i = 0; i < m_planets.Length; i++)
        {
            if (i != 0)
            {
                m_planets[i].RunAction(Actions.MoveTo.Create(0.3f, m_planets[i].startPos));
                m_planets[i].lightOn = true;
            }
            else
            {
                m_planets[i].lightOn = true;
                m_planets[i].RunAction(Actions.Sequence.Create(
                Actions.MoveTo.Create(0.3f, m_planets[i].startPos),
                Actions.Nop.Create(1.5f),
                Actions.CallFunc.Create(() => 
                {
                    OnComplete();
                })));
            }
        }
    }

    public override void OnSkip()
    {
        if (!m_win)
        {
            m_win = true;
            Win();
        }
    }

    /// <summary>
    /// Gives each planet a random free slot, moves it to that zone's position at z -100 and records
    /// it in m_planetsFlags. After 300 draws without a free slot it logs a warning and the planet
    /// keeps its previous placeIndex and position.
    /// </summary>
    public void RandomSet()
    {   
        for (int i = 0; i < m_planetsFlags.Length; i++)
        {
            m_planetsFlags[i] = -1;
        }

        for (int i = 0; i < m_planets.Length; i++)
        {
            int  loop   = 0;
            bool random = false;

            while (!random)
            {
                if (loop < 300)
                {
                    loop++;
                }
                else
                {
                    Debug.LogWarning("Errore: Looping!!!");
                    break;
                }

                int value = Randomizer.Int(0, 7);

                if (m_planetsFlags[value] == -1)
                {
                    m_planetsFlags[value] = i;
                    m_planets[i].placeIndex = value;
                    m_planets[i].transform.position = 
                    new Vector3(m_planetZones[value].posForPlanet.x, m_planetZones[value].posForPlanet.y, -100f);
                    random = true;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Any tap selection is cleared first, then zones are mesh-cast in array order against the
    /// mouse, and the first hit wins.
    /// </summary>
    public void DropPlanet(mg111_planet tPlanet, Vector2 tPos)
    {
        if (mg111_planet.selectedPlanet != null)
        {
            tPlanet.swiched = false;
            mg111_planet.selectedPlanet.swiched = false;
            mg111_planet.selectedPlanet = null;
        }

        mg111_zone zone = null;

        for (int i = 0; i < m_planetZones.Length; i++)
        {
            if (MG_Tools.MG_Tool_Functions.MeshCast(m_planetZones[i].gameObject, App.mousePosition))
            {
                zone  = m_planetZones[i];
                break;
            }
        }

        // Dropping onto its own zone finds the same planet, so the planet simply returns to its
        // slot.
        if (zone != null)
        {
            var pl = FindePlanetByZone(zone.index);
            PlanetsSwap(pl, tPlanet);
        }
        else
        {
            // No zone hit: the planet slides back to its current zone with the blocker up, and its
            // light is reset from whether that zone matches.
            if (GameObject.Find("zone_input_blocker"))
            {
                GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Show();
            }

            var        oldZone  = FindeZoneByPlanet(tPlanet);
            var         pos1     = new Vector3(oldZone.posForPlanet.x, oldZone.posForPlanet.y, tPlanet.startPos.z); 

            tPlanet.RunAction(Actions.Sequence.Create(Actions.MoveTo.Create(0.3f, pos1),
            Actions.CallFunc.Create(() => 
            {
                if (GameObject.Find("zone_input_blocker"))
                {
                    GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Hide();
                }

                if (tPlanet.index == oldZone.index)
                {
                    tPlanet.lightOn = true;
                }
                else
                {
                    tPlanet.lightOn = false;
                }
            })));
        }
    }

    Vector2 m_oldPos = Vector2.zero;

    /// <summary>
    /// Moves by mouse delta rather than snapping to the cursor, keeping the grab offset. Example:
    /// grabbed at (100,100), mouse moves to (110,95), planet shifts by (10,-5). While dragged, z is
    /// startPos.z - 50.
    /// </summary>
    public void OnPlanetMouseDrag(MouseResponder mr)
    {       
        m_oldPos = App.mousePosition2D;
        var planet = mr.GetComponent<mg111_planet>();

        App.TrackMouse(
        (vec1) =>
        {
            if (m_oldPos != vec1)
            {
                planet.transform.position = new Vector3(
                planet.transform.position.x + (vec1.x - m_oldPos.x), 
                planet.transform.position.y + (vec1.y - m_oldPos.y),
                planet.startPos.z - 50);
                m_oldPos = vec1;
            }
        }, 
        (vec2) => 
        {
            DropPlanet(planet, vec2);
        });
    }

    /// <summary>
    /// First tap selects; tapping the selected planet again clears it; tapping another planet drops
    /// the selected one at the mouse, so the zone under the tap decides the swap.
    /// </summary>
    public void OnPlanetTap(MouseResponder mr)
    {
        var planet = mr.GetComponent<mg111_planet>();

        if (mg111_planet.selectedPlanet == null)
        {
            mg111_planet.selectedPlanet = planet;
            planet.swiched = true;
            return;
        }
        else
        if (planet.swiched && mg111_planet.selectedPlanet == planet)
        {
            planet.swiched = false;
            mg111_planet.selectedPlanet = null;
            return;
        }
        else
        if (mg111_planet.selectedPlanet != planet)
        {
            DropPlanet(mg111_planet.selectedPlanet, App.mousePosition);
            return;
        }
    }

    /// <summary>
    /// Starts a drag only if the left button is still held 0.2 seconds after the press, so a quick
    /// click does not drag.
    /// </summary>
    public void OnPlanetPrepareDrag(MouseResponder mr)
    {
        AddTimer(0.2f, (t) => 
        {
            if (Input.GetMouseButton(0))
            {
                OnPlanetMouseDrag(mr);
            }
        });
    }
}
