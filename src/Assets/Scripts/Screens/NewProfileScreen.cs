/*
 * Shows a name-entry dialog whose string result is the edit field's text on OK, or on focus loss
 * when that text is not empty, and an empty string on Cancel. Start adjusts the layout for phones
 * and wires the buttons and text handlers, and only letters and digits pass input validation. When
 * no profile is current, the field starts with localized prompt text that the first edit strips.
 * Close disables both buttons after the base close.
 */
using UnityEngine;

public class NewProfileScreen : RequestDialog<string>
{
#pragma warning disable 169, 414, 649
    [SerializeField] private Sprite m_background;
    [SerializeField] private Sprite m_bgOk;
    [SerializeField] private Sprite m_bgCancel;
    [SerializeField] private TextButton m_btnOk;
    [SerializeField] private TextButton m_btnCancel;
    [SerializeField] private TextEdit m_textEdit;
    [SerializeField] private TextMesh m_enterYourNameTitle;
    [SerializeField] private Sprite m_layerNameSelection;
#pragma warning restore 169, 414, 649
    /// <summary>
    /// Set when the handler clears a lone space itself, so that the next text-change pass skips the
    /// typing sound once and then resets the flag.
    /// </summary>
    private bool m_ignoreTextUpdate;

    public override void Start()
    { 
        base.Start();

        if (App.isPhone)
        {
            m_background.y = 580;
            m_background.transform.localScale = new Vector3(1.2f, 1.1f, 1f);
            m_bgOk.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            m_bgOk.transform.localPosition = new Vector3(75, -145, -1);
            
            m_bgCancel.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            m_bgCancel.transform.localPosition = new Vector3(-75, -145, -1);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            m_background.y = 520;
        }

        // When m_userInfo is true, Cancel is disabled, so the dialog can only finish with a name.
        if (m_userInfo != null && (bool)m_userInfo)
        {
            m_btnCancel.Disable();
        }

        m_btnCancel.onMouseClick += (cancel) =>
        {
            result = string.Empty;
            Close();
        };

        m_btnOk.onMouseClick += (ok) =>
        {
            result = m_textEdit.Text;
            Close();
        };

        m_textEdit.onFocusOut += (text) =>
        {
            m_textEdit.editField.onMouseClick(m_textEdit.editField);
            if (text.Text.Length > 0)
            {
                result = text.Text;
                Close();
            }
        };

        m_textEdit.SymbolValidating += (c) => { return char.IsLetterOrDigit(c); };

        // Captured by the onTextChange lambda, so it stays true only until the first text change.
        bool firstChange = Profiles.current == null;

        if (firstChange)
        {
            m_textEdit.Text = Localization.GetString("profile_name");
        }
        else
        {
            m_layerNameSelection.Hide();
            // With profiles already present, OK stays off until something is typed.
            m_btnOk.Disable();
        }

        m_textEdit.onTextChange += (text) =>
        {
            if (firstChange)
            {
                firstChange = false;
                m_layerNameSelection.Hide();
                // Drops the first six characters on the first edit, and text shorter than six
                // becomes empty; "abcdefg" becomes "g".
                text.Text = text.Text.Length < 6 ? string.Empty : text.Text.Substring(6);
            }

            // A single space in an otherwise empty field is cleared at once.
            if (text.Text.Length == 1 && text.Text == " ")
            {
                m_ignoreTextUpdate = true;
                text.Text = string.Empty;
            }
            else
            {
                if (!m_ignoreTextUpdate)
                {
                    AudioSystem.PlaySound("common/print_letter", false);
                }
                m_ignoreTextUpdate = false;
            }
            // OK is enabled exactly while the text is non-empty.
            m_btnOk.enabled = text.Text.Length > 0;
        };

        m_enterYourNameTitle.text = Localization.GetString("enter_your_name");
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        // Child TextMeshes fade separately over 0.25 seconds, since the base fade does not cover
        // them here.
        foreach (TextMesh textMesh in GetComponentsInChildren<TextMesh>())
        {
            textMesh.FadeInOldWay(to, 0.25f);
        }
    }

    public override void FadeOut()
    {
        base.FadeOut();
        foreach (TextMesh textMesh in GetComponentsInChildren<TextMesh>())
        {
            textMesh.FadeOutOldWay(0.25f);
        }
    }

    protected override void Close()
    {
        base.Close();
        m_btnOk.Disable();
        m_btnCancel.Disable();
    }
}
