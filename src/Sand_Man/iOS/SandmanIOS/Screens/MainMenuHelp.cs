/*
 * Displays a paged help screen that pulls pages from the "main_help" localization table under keys
 * "HELP_TEXT_1", "HELP_TEXT_2", and so on. The left and right buttons change the page index, and
 * each page change fades the text out, swaps it in on a timer and fades it back in. Each arrow is
 * disabled when there is no page in its direction. The OK button and the Escape key both lead to
 * Close, which pops the screen from its stack once and then disables input.
 */
using UnityEngine;

public class MainMenuHelp : Screen
{	
	// ==========================================================================================
	public override void Start()
	{
		base.Start();

		if (App.isPhone)
		{
			m_buttonOkFrame.scale = new Vector2(1.4f, 1.4f);
			m_buttonOkFrame.y = -248;
			m_btnLeft.scale = new Vector2(1.4f, 1.4f);
			m_btnLeft.pos = new Vector2(-140f, -165f);
			m_btnRight.scale = new Vector2(1.4f, 1.4f);
			m_btnRight.pos = new Vector2(140f, -165f);
		}

		m_textMesh.text = GetText("HELP_TEXT_1");
		m_textMesh.lineSpacing = 0.85f;
		TextMeshExtensions.AlignWords(m_textMesh, 560f);

		m_btnLeft.onMouseClick += delegate(MouseResponder responder) {
			ScrollLeft();
        };
		m_btnRight.onMouseClick += delegate(MouseResponder responder) {
			ScrollRight();
        };

		m_btnOk.onMouseClick += Close;
		
		// The page index starts at 0, so this normally disables the left button.
		if(m_pageIndex == 0)
		{
			m_btnLeft.Disable();
		}
		else if(m_pageIndex == m_pageCount - 1)
		{
			m_btnRight.Disable();
		}
	}	
	
	// ==========================================================================================
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// The responder argument is unused by Close, so null is passed.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Close(null);
		}
	}	

	// -----------------------------
	private void ScrollLeft()
	{
		if(m_pageIndex > 0)
		{
			m_btnRight.Enable();
			--m_pageIndex;
			// The key is one-based: going from index 2 to index 1 loads "HELP_TEXT_2".
			FlipText("HELP_TEXT_"+(m_pageIndex + 1));
			if(m_pageIndex == 0)
			{
				m_btnLeft.Disable();
			}
		}
	}

	// -----------------------------
	private void ScrollRight()
	{
		// With m_pageCount 3, index 1 moves to 2, loads "HELP_TEXT_3" and disables the right
		// button.
		if(m_pageIndex < m_pageCount - 1)
		{
			m_btnLeft.Enable();
			++m_pageIndex;
			FlipText("HELP_TEXT_"+(m_pageIndex + 1));
			if(m_pageIndex == m_pageCount - 1)
			{
				m_btnRight.Disable();
			}
		}
	}

	// -----------------------------
	private void FlipText(string newTextID)
	{
		// Resolved now, so the timer's closure captures the localized text rather than the key.
		newTextID = GetText(newTextID);
		
		m_textMesh.FadeOutOldWay(0.25f);
		// The text is swapped after 0.25, matching the fade-out, so the change happens while it is
		// hidden.
		AddTimer(0.25f, delegate(Timer a) {
			m_textMesh.text = newTextID;
			// Texts longer than 300 characters get tighter line spacing (0.9).
			m_textMesh.lineSpacing = newTextID.Length > 300 ? 0.9f : 1f;
			TextMeshExtensions.AlignWords(m_textMesh, 560f);				
			m_textMesh.FadeInOldWay(1f, 0.25f);
		});
	}
	
	// ==========================================================================================
	private string GetText(string text)
	{	
		return Localization.GetString(text, "main_help");
	}
	
	// ==========================================================================================
	private void Close(MouseResponder responder)
	{		
		// ignoreMouse doubles as a closed flag: the first call sets it, and later calls from OK or
		// Escape return here.
		if(m_fade.ignoreMouse) return;
		if(m_screenStack != null) m_screenStack.Pop(this);
		m_fade.ignoreMouse = true;
		m_btnOk.Disable();
		m_btnLeft.Disable();
		m_btnRight.Disable();
	}

	// ==========================================================================================
	public override void FadeOut()
	{
		base.FadeOut();		
		m_textMesh.FadeOutOldWay(0.25f);
	}
	
	// ==========================================================================================
	public override void FadeIn(float to)
	{
		base.FadeIn(to);		
		m_textMesh.FadeInOldWay(1f, 0.25f);
	}	

	// ==========================================================================================
	// data
	// ==========================================================================================

	[SerializeField] ColorPlane m_fade;
	[SerializeField] TextButton m_btnOk;
	[SerializeField] TextMesh m_textMesh;	
	[SerializeField] Button m_btnLeft;
	[SerializeField] Button m_btnRight;
    [SerializeField] Sprite m_buttonOkFrame;
	/// <summary>
	/// Zero-based and not serialized; index 0 shows "HELP_TEXT_1".
	/// </summary>
	private int m_pageIndex;
	/// <summary>
	/// Number of pages; the right arrow stops at m_pageCount - 1.
	/// </summary>
	[SerializeField] int m_pageCount = 1;
}
