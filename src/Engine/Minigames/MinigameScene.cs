using UnityEngine;

public class MinigameScene : Scene
{
    public bool readyToPlay { get; set; }

    public override void Awake()
    {
        base.Awake();
        if (MinigamePanel.instance == null)
        {
            CreatePanel();
        }
        MinigamePanel.skipCooldown = MinigamePanel.s_skipCooldownTime;
    }

    // A minigame starts with its panel instead of the inventory; those that need a tool first swap them back.
    // Its scene's portal_back (hidden by some minigames on their win) leads back to the location.
    public override void Start()
    {
        base.Start();
        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<MinigamePanel>.Show();
        CreateLevelLink("portal_back", m_returnLocationID, Cursor.Type.MoveDown);
    }

    public virtual void OnComplete()
    {
        m_complete = true;
        readyToPlay = false;
        GameState.Set(name + "_complete", true);
        App.LoadLevel(m_returnLocationID);
    }

    public override void OnSkip()
    {
        OnComplete();
    }

    // A lost game: back to the location, the minigame not completed, to be played again.
    public void ReturnToParentLocation()
    {
        App.LoadLevel(m_returnLocationID);
    }

    public void PlayInternoise(string name)
    {
        AudioSystem.PlayInternoise(name);
    }

    public override void OnDestroy()
    {
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        base.OnDestroy();
    }

    // The panel's scene is not in the program: it is built here the first time a minigame needs it, at the in-game
    // panel's depth (IngamePanel.Awake), its skip button over the hint button whose fill shows the cooldown.
    static void CreatePanel()
    {
        var go = new GameObject("minigame_panel");
        go.transform.position = new Vector3(0f, 0f, -5000f);
        go.SetActive(false);
        DontDestroyOnLoad(go);
        var panel = go.AddComponent<MinigamePanel>();
        panel.m_skipButton = CreateButton(go, "button_skip", new Vector3(962f, 40f, -200f));
        panel.m_helpButton = CreateButton(go, "button_help", new Vector3(62f, 40f, -200f));
        go.SetActive(true);
    }

    static Button CreateButton(GameObject parent, string name, Vector3 position)
    {
        var button = Button.Create(name, null, Resources.Load("gui/common/" + name) as Texture, new Vector2(74, 52));
        button.transform.parent = parent.transform;
        button.transform.localPosition = position;
        return button;
    }
}
