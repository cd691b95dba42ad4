/*
 * A RequestDialog<bool> whose yes and no buttons store true or false in result and then close it.
 * The question is set in Start, after the base Awake has read m_text.
 */
using UnityEngine;

public class YesNoDialog : RequestDialog<bool>
{
    [SerializeField] TextMesh m_question;
    [SerializeField] Button m_btnYes;
    [SerializeField] Button m_btnNo;

    public override void Start()
    {
        base.Start();
        m_question.text = m_text;
        m_btnYes.onMouseClick += yes =>
        {
            result = true;
            Close();
        };
        m_btnNo.onMouseClick += no =>
        {
            result = false;
            Close();
        };
    }
}
