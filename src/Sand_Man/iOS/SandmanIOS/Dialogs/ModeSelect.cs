/*
 * Shows a two-option mode dialog whose int result is 0 for Regular and 1 for Expert. Start wires
 * the two check boxes so they act as a radio pair, makes OK close the dialog, fills in the
 * localized texts and enlarges parts of the layout on phones. The FadeIn and FadeOut overrides
 * fade the five text meshes along with the base dialog.
 */
using UnityEngine;

public class ModeSelect : RequestDialog<int>
{
	public override void Start()
	{
		base.Start();
		
		// Each handler sets its own box back to true, so clicking the checked box never unchecks
		// it, and gives the other box the opposite value, keeping exactly one checked; the result
		// is then derived from the Regular box.
		m_checkBoxRegular.onChange += delegate(CheckBox a) {
			m_checkBoxRegular.Value = true;
			m_checkBoxExpert.Value = !m_checkBoxRegular.Value;
			result = m_checkBoxRegular.Value ? 0 : 1;
		};
		m_checkBoxExpert.onChange += delegate(CheckBox a) {
			m_checkBoxExpert.Value = true;
			m_checkBoxRegular.Value = !m_checkBoxExpert.Value;
			result = m_checkBoxRegular.Value ? 0 : 1;
		};
		// Regular is the default selection.
		m_checkBoxRegular.Value = true;
		m_buttonOK.onMouseClick += delegate(MouseResponder ok) {
			Close();
		};

		m_title.text = Localization.GetString("mode_select_title");
		m_regular_title.text = Localization.GetString("mode_select_regular");
		m_regular_details.text = Localization.GetString("mode_select_regular_details");
		m_expert_title.text = Localization.GetString("mode_select_expert");
		m_expert_details.text = Localization.GetString("mode_select_expert_details");

		// Wraps both description texts to a width of 340.
		TextMeshExtensions.AlignWords(m_regular_details, 340f);
		TextMeshExtensions.AlignWords(m_expert_details, 340f);

		// On phones the background and OK button are scaled up and the button is moved down to
		// -215.
		if(App.isPhone)
		{
			m_background.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
			m_btnOkBg.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
			m_btnOkBg.transform.localPosition = new Vector3(0f, -215f, -100f);
		}
	}
	
	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		
		// Each text fades toward the same target alpha as the dialog, over 0.25.
		m_title.FadeInOldWay(to, 0.25f);
		m_regular_title.FadeInOldWay(to, 0.25f);
		m_regular_details.FadeInOldWay(to, 0.25f);
		m_expert_title.FadeInOldWay(to, 0.25f);
		m_expert_details.FadeInOldWay(to, 0.25f);
	}

	public override void FadeOut()
	{
		base.FadeOut();

		m_title.FadeOutOldWay(0.25f);
		m_regular_title.FadeOutOldWay(0.25f);
		m_regular_details.FadeOutOldWay(0.25f);
		m_expert_title.FadeOutOldWay(0.25f);
		m_expert_details.FadeOutOldWay(0.25f);
	}

	[SerializeField] CheckBox m_checkBoxRegular;
	[SerializeField] CheckBox m_checkBoxExpert;
	[SerializeField] TextButton m_buttonOK;
	[SerializeField] Sprite m_background;
	[SerializeField] Sprite m_btnOkBg;
	[SerializeField] TextMesh m_title;
	[SerializeField] TextMesh m_regular_title;
	[SerializeField] TextMesh m_regular_details;
	[SerializeField] TextMesh m_expert_title;
	[SerializeField] TextMesh m_expert_details;
}
