/*
 * Runs a shelf puzzle in which each slot has a book, a click zone and two digit sprites, one in
 * m_pushDigs and one in m_popDigs. Pulling out one book and then another swaps the digits of those
 * two slots. Shortly afterwards both books go back, and the m_pushDigs digit strings, read in slot
 * order, are checked against m_winComb. A match sets "19_book_solved", hides all book zones and
 * reveals a paper sheet to take. The books, zones and digit arrays must share slot indices,
 * because a zone's index is passed to ToogleBook.
 */
using UnityEngine;

public class S19ZBooks_books : GameElement
{
	[SerializeField] int m_index;

	public Sprite selfSprite{ get { return GetComponent<Sprite>(); } }

	public override void Awake()
	{
		base.Awake();
	}

	public void HideBook()
	{
		selfSprite.Hide();
	}

	public void ShowBook()
	{
		selfSprite.Show();
	}

	public int index{ get { return m_index; } }
}

public class S19ZBooks_digits : GameElement
{
	[SerializeField] float[] m_positionX;
	[SerializeField] float[] m_positionY;
	[SerializeField] bool m_pushDig;
	[SerializeField] string m_digit;

	public Sprite selfSprite{ get { return GetComponent<Sprite>(); } }

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Moves this sprite to the position stored for slot `digit`, so both position arrays need an
	/// entry for every slot index used. The two digit sets get different depths (-100 and -130).
	/// </summary>
	public void Change(int digit)
	{
		float z;
		if (m_pushDig)
			z = -100.0f;
		else
			z = -130.0f;
		transform.localPosition = new Vector3(m_positionX[digit], m_positionY[digit], z);
	}

	public string digit{get { return m_digit;} }
}

public class S19ZBooks_zones : ActiveZone
{
	[SerializeField] int m_index;

	public override void Awake()
	{
		base.Awake();
	}

	public int index{ get { return m_index; } }
}

public class Scene_19_zoom_books : ZoomScene
{
	[SerializeField] S19ZBooks_books[] m_books;
	[SerializeField] S19ZBooks_zones[] m_bookZones;
	[SerializeField] S19ZBooks_digits[] m_pushDigs;
	[SerializeField] S19ZBooks_digits[] m_popDigs;
	[SerializeField] Sprite m_papper_sheet;
	[SerializeField] Sprite m_layerPaperSheetForTaking;
	[SerializeField] ActiveZone m_papper_zone;
	[SerializeField] string m_winComb;

	[SerializeField] ActiveZone m_zoneTipNumbers;

	public override void Awake()
	{
		base.Awake();

		// Registers a hint using the name of the third book zone (index 2).
		GlobalHint.RegisterMiniQuestInfo(name, m_bookZones[2].name, "21_find_newspaper", true);
		m_layerPaperSheetForTaking.Hide();
		m_papper_zone.Hide();
		m_papper_sheet.Hide();

		if(!GameState.Has("21_find_newspaper"))
			ShowTipOnClick(m_zoneTipNumbers, "19_books");
		else
			m_zoneTipNumbers.Hide();
	}

	public override void Start()
	{
		base.Start();
		// All books start hidden, and each zone click toggles the book at that zone's own index.
		foreach (S19ZBooks_books book in m_books)
		{
			book.HideBook();
		}
		foreach (S19ZBooks_zones zone in m_bookZones)
		{
			zone.onMouseClick += delegate(MouseResponder m)
			{
				S19ZBooks_zones curZone = m.GetComponent<S19ZBooks_zones>();
				ToogleBook(curZone.index);
			};
		}

		// Taking the sheet shows the layer for taking it, and on the first take it disables the
		// zoom 1.5 s later.
		AddFindToolTask("19_paper_sheet", m_layerPaperSheetForTaking.gameObject, m_papper_zone, (task) =>
			{
				m_papper_sheet.Hide();
				if (!task.complete)
				{
					m_layerPaperSheetForTaking.Show();
					DisableAt(1.5f);
				}
			}
		);

		// An unsolved puzzle starts from two swaps of the inspector layout; a solved one replays
		// three swaps and then checks IsWin to restore the revealed sheet.
		if (!GameState.Has("19_book_solved"))
		{
			ChangeDigs(0,4);
			ChangeDigs(1,3);
		}
		else
		{
			ChangeDigs (1, 3);
			ChangeDigs (2, 3);
			ChangeDigs (3, 4);
			if (IsWin())
			{
				Debug.Log("WIN!!!");
				// The delay lets this callback run after the loop at the end of Start, which hides
				// every m_popDigs entry, so m_popDigs[1] stays visible.
				AddTimer(0.2f, (Timer time1) =>
				         {
					m_books[1].ShowBook();
					m_popDigs[1].Show();
					m_papper_sheet.Show();
					
					foreach (S19ZBooks_zones zone in m_bookZones)
						zone.Hide();
					
					m_papper_zone.Show();
				}
				);
			}
		}
		foreach (S19ZBooks_digits popDigs in m_popDigs)
		{
			popDigs.Hide ();
		}
	}

	/// <summary>
	/// Returns the index of the first visible book, or -1 if none is visible.
	/// </summary>
	public int FindOtherPopedBook()
	{
		for (int i = 0; i < m_books.Length; i++)
		{
			if(m_books[i].visible)
				return i;
		}
		return -1;
	}

	public bool IsWin()
	{
		string result = string.Empty;
		foreach (S19ZBooks_digits dig in m_pushDigs)
		{
			result += dig.digit;
		}
		// This is a substring test, so any run of digits found inside m_winComb counts as a win.
		// For example, with m_winComb "1234", the result "1234" passes and "2143" fails.
		if (m_winComb.Contains(result))
		{
			if(!GameState.Has("19_book_solved"))
				GameState.Set("19_book_solved", true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves the digit objects of slots a and b to each other's positions in both sets, then swaps
	/// the array entries so that index a again holds the object now at slot a. For example,
	/// ChangeDigs(0,4) places the old slot-0 digit at position 4 and stores it in m_pushDigs[4].
	/// </summary>
	public void ChangeDigs(int firstDig, int secondDig)
	{
		m_popDigs[firstDig].Change(secondDig);
		m_popDigs[secondDig].Change(firstDig);
		m_pushDigs[firstDig].Change(secondDig);
		m_pushDigs[secondDig].Change(firstDig);

		S19ZBooks_digits tmpDig = m_pushDigs[firstDig];
		m_pushDigs[firstDig] = m_pushDigs[secondDig];
		m_pushDigs[secondDig] = tmpDig;
		tmpDig = m_popDigs[firstDig];
		m_popDigs[firstDig] = m_popDigs[secondDig];
		m_popDigs[secondDig] = tmpDig;
		m_pushDigs[firstDig].Show();
		m_pushDigs[secondDig].Show();
		m_popDigs[firstDig].Show();
		m_popDigs[secondDig].Show();
	}

	public void ToogleBook(int dig)
	{
		if(!m_books[dig].visible)
		{
			// Only one other book can be out at this point, since every pull-out with a partner
			// pushes both back 0.2 s later.
			int otherBook = -1;
			if (FindOtherPopedBook() > -1)
			{
				otherBook = FindOtherPopedBook();
				ChangeDigs(dig, FindOtherPopedBook());
			}
			PlaySound("19/book_insert", false);
			m_books[dig].ShowBook();
			m_popDigs[dig].Show();
			// A lone pulled-out book stays out, and only the second book of a pair starts the
			// push-back and the win check.
			if(otherBook > -1)
				AddTimer(0.2f, (Timer time)=>{
				PlaySound("19/book_pop", false);
					m_books[dig].HideBook();
					m_books[otherBook].HideBook();
					m_popDigs[dig].Hide();
					m_popDigs[otherBook].Hide();
					if (IsWin())
					{
						Debug.Log("WIN!!!");
						AddTimer(0.2f, (Timer time1) =>
						         {
							PlaySound("19/book_drop", false);
							m_books[1].ShowBook();
							m_popDigs[1].Show();
							m_papper_sheet.Show();
							
							foreach (S19ZBooks_zones zone in m_bookZones)
								zone.Hide();
							
							m_papper_zone.Show();
						}
						);
					}
			});
		}
		else
		{
			PlaySound("19/book_pop", false);
			m_books[dig].HideBook();
			m_popDigs[dig].Hide();
		}
	}
}
