/*
 * Lists up to six profile names as labels inside sprites whose names contain "textZone", with one
 * label selected and its zone shown at opacity 1. Labels and zones share indexes: label i is
 * parented to zone i, and _selectedIndex indexes both lists. New opens the name dialog, which adds
 * a label and profile when the name is not already used, ignoring case and surrounding spaces.
 * Delete asks for confirmation, removes the profile and repacks the remaining labels into the
 * first zones. OK makes the selected profile current, saves and pops the screen. Whenever no
 * profiles are left, the name dialog opens with true for isDisableCancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfilesScreen : Screen
{
    /// <summary>
    /// Beyond this count, New shows a message instead of the dialog; CreateText also needs at least
    /// this many textZone sprites.
    /// </summary>
    private const int _maxProfiles = 6;
#pragma warning disable 169, 414, 649
    [SerializeField] private Sprite m_background;
    [SerializeField] private Sprite m_bgNew;
    [SerializeField] private Sprite m_bgOk;
    [SerializeField] private Sprite m_bgDelete;
    public TextButton m_btnNew;
    public TextButton m_btnOk;
    public TextButton m_btnDelete;
    public ColorPlane m_fade;
#pragma warning restore 169, 414, 649

    private List<TextMesh> _lables = new List<TextMesh>();
    private List<Sprite> _textZones = new List<Sprite>();
    /// <summary>
    /// -1 means no label is selected.
    /// </summary>
    private int _selectedIndex = -1;
    
    public override void Start()
    {
        base.Start();

        foreach (Sprite spr in GetObjects<Sprite>(this))
        {
            if (spr.name.Contains("textZone"))
            {
                _textZones.Add(spr);
                spr.onMouseClick += (responder) => {
                    // Only zones that carry a TextMesh react to clicks; the zone's list position
                    // is the label index.
                    if (responder.GetObject<TextMesh>() != null) {
                        Select(_textZones.IndexOf(responder as Sprite));
                    }
                };
            }
        }

        m_btnNew.onMouseClick += (btnNew) =>
        {
            if (_lables.Count < _maxProfiles)
            {
                // For the very first profile the dialog is opened with isDisableCancel true.
                if (_lables.Count == 0)
                {
                    ShowNewProfileScreen(true);
                }
                else
                {
                    ShowNewProfileScreen(false);
                }
            }
            else
            {
                MessageDialog.DoShow("message_dialog",
                    Localization.GetString("profile_many_players"), null);
            }
        };

        m_btnDelete.onMouseClick += (btnDelete) =>
        {
            // Delete does nothing without a selection.
            if (_lables.Count > 0 && _selectedIndex != -1)
            {
                string dialogId = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";

                RequestDialog<bool>.DoShow(dialogId, (dialog) =>
                {
                    if (dialog.result)
                    {
                        DeleteLabel(_selectedIndex);
                        // DeleteLabel leaves later labels in their old zones; with three labels,
                        // deleting index 1 moves the old label 2 into zone 1.
                        ResortLables();

                        if (_lables.Count > 0)
                        {
                            Select(0);
                        }
                        else
                        {
                            Unselect();
                            NotificationCenter.Post("LastProfileDelete", this);
                        }
                    }
                    
                    // Runs whether or not the user confirmed, so an empty list always leads back
                    // to the name dialog.
                    if (_lables.Count == 0)
                    {
                        ShowNewProfileScreen(true);
                    }
                }, Localization.GetString("profile_want_delete"));
            }
        };

        m_btnOk.onMouseClick += (btnOk) =>
        {
            Profile oldProfile = Profiles.current;
            Profiles.SetCurrent(_lables[_selectedIndex].text);
            Profiles.ApplyCurrent();
            
            // When Profiles.current is the same object as before, the profile takes Unity's
            // current full-screen state before Save.
            if (oldProfile == Profiles.current) {
                Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
            }
            NotificationCenter.Post("ProfileChoosed", this);
            Profiles.Save();
            Close();
        };

        foreach (string name in Profiles.GetProfileNames())
        {
            AddLabel(name);
        }

        // Highlights the label matching the current profile, overriding the selection AddLabel
        // left on the last one.
        for (int i = 0; i < _lables.Count; i++)
        {
            if (Profiles.current != null && Profiles.current.name == _lables[i].text)
            {
                Select(i);
            }
        }

        if (_lables.Count == 0)
        {
            ShowNewProfileScreen(true);
        }

        if (App.isPhone)
        {
            m_background.transform.localScale = new Vector3(1.4f, 1.4f, 1);
            m_bgDelete.transform.localScale = new Vector3(1.1f, 1.1f, 1);
            m_bgDelete.transform.localPosition = new Vector3(-130, -230, -1);
            
            m_bgNew.transform.localScale = new Vector3(1.1f, 1.1f, 1);
            m_bgNew.transform.localPosition = new Vector3(130, -230, -1);
            
            m_bgOk.transform.localScale = new Vector3(1.1f, 1.1f, 1);
            m_bgOk.transform.localPosition = new Vector3(0, -230, -1);
            foreach (Sprite spr in GetObjects<Sprite>(this))
            {
                if (spr.name.Contains("textZone"))
                {
                    spr.transform.localScale = new Vector3(1.4f, 1.4f, 1);
                }
            }
        }

    }

    private TextMesh CreateText(string text, int index, string fontName)
    {
        // The text is parented to zone index, so a zone must exist for every label position.
        TextMesh textMesh = TextMeshExtensions.CreateTextMesh(text, fontName, 10f,false,0,string.Empty);
        textMesh.transform.parent = _textZones[index].transform;
        if (App.isPhone)
        {
            textMesh.transform.localScale = Vector3.one;
        }
        textMesh.transform.localPosition = new Vector3(0f, 0f, -1f);
        // Sets the shared material's colour, so every renderer using that material changes too.
        textMesh.renderer.sharedMaterial.color = new Color32(0xf1, 0xea, 0xb4, 0xff);
        return textMesh;
    }

    /// <summary>
    /// Used both for names loaded at startup and for names from the dialog; each call selects the
    /// new label and registers it with Profiles.
    /// </summary>
    private void AddLabel(string text)
    {
        _lables.Add(CreateText(text, _lables.Count, "nrkis"));

        Select(_lables.Count - 1);

        Profiles.AddProfile(text, false);
    }

    private void DeleteLabel(int index)
    {
        // Removes the profile, destroys the label and makes the first remaining label's profile
        // current; zones are repacked separately by ResortLables.
        Profiles.Remove(_lables[index].text);

        DestroyImmediate(_lables[index].gameObject);
        _lables.RemoveAt(index);

        if (_lables.Count > 0) {
            Profiles.SetCurrent(_lables[0].text);
        }
    }

    private void Select(int index)
    {
        // Clears the previous highlight first; the index is not range-checked.
        if (_selectedIndex != -1)
        {
            _textZones[_selectedIndex].opacity = 0f;
        }
        _selectedIndex = index;
        _textZones[index].opacity = 1f;
    }

    private bool IsExistName(string name)
    {
        // Input is trimmed and both sides upper-cased, so "bob " matches an existing "BOB".
        name = name.Trim();
        foreach(TextMesh lable in _lables)
        {
            if (name.ToUpper() == lable.text.ToUpper())
            {
                return true;
            }
        }
        return false;
    }

    private void ShowNewProfileScreen(bool isDisableCancel)
    {
        RequestDialog<string>.DoShow("newProfile", (dialog) =>
        {
            // An empty result is the Cancel case and changes nothing.
            if (dialog.result != string.Empty)
            {
                if (IsExistName(dialog.result))
                {
                    MessageDialog.DoShow("message_dialog",
                        Localization.GetString("profile_name_taken"), null);
                }
                else
                {
                    AddLabel(dialog.result);
                }
            }
        }, null, isDisableCancel);
    }

    private void Unselect()
    {
        if (_selectedIndex != -1) {
            _textZones[_selectedIndex].opacity = 0f;
            _selectedIndex = -1;
        }
    }

    private void ResortLables()
    {
        for (int i = 0; i < _textZones.Count; i++)
        {
            // Stops once labels run out; unused zones keep whatever children they had.
            if (_lables.Count <= i)
            {
                break;
            }

            _lables[i].transform.parent = _textZones[i].transform;
            _lables[i].transform.localPosition = new Vector3(0f, 0f, -1f);
        }
    }

    public override void OnResignTop()
    {
        FadeOut();
        foreach (TextMesh textMesh in _lables) {
            textMesh.FadeOutOldWay(0.25f);
        }
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        FadeIn();
        foreach (TextMesh textMesh in _lables) {
            // Alpha is forced to 1 before the fade-in starts.
            Color color = textMesh.renderer.material.color;
            color.a = 1;
            textMesh.renderer.material.color = color;
            textMesh.FadeInOldWay(1f, 0.25f);
        }
        base.OnBecameTop();
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        foreach (TextMesh textMesh in _lables) {
            textMesh.FadeInOldWay(to, 0.25f);
        }
    }

    public override void FadeOut()
    {
        base.FadeOut();
        foreach (TextMesh textMesh in _lables) {
            textMesh.FadeOutOldWay(0.25f);
        }
    }

    private void Close()
    {
        // m_fade.ignoreMouse doubles as a closed flag, so a second call returns before popping
        // again.
        if (m_fade != null && m_fade.ignoreMouse) {
            return;
        }
     
        if (m_screenStack != null) {
            m_screenStack.Pop(this);
        }
        if (m_fade != null) {
            m_fade.ignoreMouse = true;
        }
        m_btnDelete.Disable();
        m_btnNew.Disable();
        m_btnOk.Disable();
    }
}
