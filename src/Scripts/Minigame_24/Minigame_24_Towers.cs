/*
 * Runs a block-stacking puzzle in which blocks with a colour and a size are dealt at random into
 * seven columns. The player drags runs of same-coloured blocks with consecutive sizes between
 * columns until five figures are complete, then drops each complete run into the slot for its
 * colour; filling all five slots wins. Blocks stay hidden until the idol sign tool task is
 * applied. Each move goes through DropBlocks, which changes the column and slot lists, and then
 * AlignColumn, which recomputes positions from those lists and triggers ShowComplete. Undo
 * restores per-column snapshots of block indices taken by RememberHistory.
 */
using Actions;
using UnityEngine;
using System.Collections.Generic;


public class Minigame_24_Towers : MinigameScene 
{
	/// <summary>
	/// The order of this array defines each block's index, which history snapshots store and
	/// CallToMindHistory maps back through this array.
	/// </summary>
	[SerializeField] MG22_Towers_Block[] m_blocks;
	/// <summary>
	/// While dragging, BigArrow is shown over a column that would accept the pack and Arrow over
	/// one that would not.
	/// </summary>
	[SerializeField] Sprite Arrow, BigArrow;
	[SerializeField] Button Reset;
	[SerializeField] Button m_step_back;
	/// <summary>
	/// Indexed by colour minus one; a complete run dropped inside a zone's collider bounds moves
	/// into the slots list with the same index.
	/// </summary>
	[SerializeField] ActiveZone[] m_zones_figures_slots;
	[SerializeField] ActiveZone m_zoneApplyIdolSign;

	/// <summary>
	/// One sprite per figure, indexed by colorBlock minus one; their starting positions are saved
	/// in Start for OnSkip.
	/// </summary>
	[SerializeField] Sprite[] m_finish_blocks;
	[SerializeField] Sprite m_layerIdolSign;
	[SerializeField] mg24_front_door m_front_door;
	[SerializeField] CompositionSequence m_final_anim;
	
	List<MG22_Towers_Block> movedSprites;
	/// <summary>
	/// Each column lists its blocks from bottom (index 0) to top.
	/// </summary>
	List<MG22_Towers_Block>[] collumns = new List<MG22_Towers_Block>[7];
	/// <summary>
	/// Slots hold completed runs; they are not part of the undo snapshots.
	/// </summary>
	List<MG22_Towers_Block>[] slots = new List<MG22_Towers_Block>[5];

	/// <summary>
	/// One entry per accepted move, holding the block indices of each column.
	/// </summary>
	List<List<int>[]> m_play_history = new List<List<int>[]>();

	List<Vector3> m_finishBlockCoord = new List<Vector3>(); 

	int m_trackingColor;
	/// <summary>
	/// Set by SelectBlockPack to the row of the top of the picked run; callers require it to be the
	/// column's last row.
	/// </summary>
	int m_upbord;

	bool m_solved_figures;
	bool m_win;

	/// <summary>
	/// Column i is centred at m_leftBorder + m_part_width * i; m_multyplyer scales the blocks and
	/// their stacking gaps.
	/// </summary>
	float m_leftBorder = 90f;
	float m_buttomBorder = 180f;
	float m_part_width = 140f;
	float m_multyplyer = 0.9f;

	public override void Awake ()
	{
		base.Awake();
		// The phone layout is set before InitBlocks so the first deal is already positioned with
		// it.
		if (App.isPhone)
		{
			m_leftBorder = 170f;
			m_buttomBorder = 175f;
	
			m_part_width = 115;
			m_multyplyer = 0.8f;
		}


		m_returnLocationID = "24_dreamworld_4";

		ShowTipOnClick(m_zoneApplyIdolSign, new string[] { "24_mg_towers_no_sign" });

		// Dealing here records no history; Start takes the first snapshot after block indices are
		// assigned.
		InitBlocks(1);
		
		Arrow.Hide();
		BigArrow.Hide();
		
		this.Reset.onMouseClick = delegate (MouseResponder a) {
			ResetCollumns ();
		};
		this.m_step_back.onMouseClick = delegate (MouseResponder a) {
			Undo ();
		};
		foreach (MG22_Towers_Block k in m_blocks) 
		{
			k.Hide ();
		}
		m_layerIdolSign.Hide ();
	}


	public override void Start ()
	{
		base.Start ();
		// On phone the layout values are applied again and the already-dealt blocks are realigned.
		if (App.isPhone)
		{
			m_leftBorder = 170f;
			m_buttomBorder = 175f;
			
			m_part_width = 115;
			m_multyplyer = 0.8f;

			AlignColumn();
		}


		// Positions are captured before hiding so OnSkip can put the finish sprites back.
		foreach(Sprite Block in m_finish_blocks)
		{
			m_finishBlockCoord.Add(Block.transform.position);
			Block.Hide();
		}

		readyToPlay = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();

		// After the door animation the buttons are moved to z -1000, in front of blocks that sit
		// at -120 to -130.
		m_front_door.OnAnimFinish = delegate 
		{
			Reset.z = -1000;
			m_step_back.z = -1000;
		};

		// Indices must be set before RememberHistory below, since snapshots store them.
		for (int i = 0; i < m_blocks.Length; i++) 
		{
			m_blocks [i].index = i;
		}

		m_final_anim.StopAndHide ();

		AddApplyToolTask ("25_idol_sign", m_zoneApplyIdolSign, delegate (Task task) 
		{
			m_zoneApplyIdolSign.Hide ();
			readyToPlay = true;

			GenericPanel<InventoryPanel>.Hide ();
			GenericPanel<MinigamePanel>.Show ();
			// On a first application the sign fades in and, after one second, the door opens with
			// 2 and the blocks appear; if the task is already complete, the door opens with 0 and
			// the blocks show at once.
			if (!task.complete) 
			{
				PlaySound ("24/mg_towers/insert_idol", false);
				m_layerIdolSign.ShowAndFadeIn ();
				AddTimer (1, delegate (Timer t) 
				{
					PlaySound ("24/mg_towers/open", false);
					m_front_door.OpenDoor (2);	
						foreach (MG22_Towers_Block k in m_blocks) 
						{
							k.Show ();
						}
					});
			} 
			else 
			{
				m_front_door.OpenDoor (0);	
				foreach (MG22_Towers_Block k in m_blocks) 
				{
					k.Show ();
				}
			}
		}, false);

		RememberHistory ();
	}

	/// <summary>
	/// Clears all highlights, then moves every block to a target derived from its column and the
	/// block below it over 0.115 s, relights adjacent run pairs and places slot contents; it runs
	/// after every change to the lists.
	/// </summary>
	void AlignColumn()
	{
		foreach (MG22_Towers_Block m_block in m_blocks) 
		{
			m_block.renderer.material.SetFloat("_Shininess", 0.0f);
			m_block.m_lighted = false;
		}
		if(collumns != null)
		{
			for(int a = 0; a < collumns.Length; a++)
			{
				if(collumns[a] != null)
				{
						for(int b = 0; b < collumns[a].Count; b++)
						{
							// The top block of the last column schedules ShowComplete after 0.11
							// s, and the bottom block of column 0 calls it when its move ends, so
							// figures are rechecked even when the last column is empty.
							if(a == collumns.Length - 1 && b == collumns[a].Count - 1)
							{
								RunAction(Sequence.Create(Nop.Create(0.11f), CallFunc.Create(()=>ShowComplete())));
							}
							if(b == 0 && collumns[a].Count > 0)
							{
								// Bottom block, for example in desktop column 2: x = 90 + 140 * 2
								// = 370 and y = 180 + 22 = 202.
								collumns[a][b].m_currentPos = new Vector3(m_leftBorder + m_part_width * a , m_buttomBorder + 22 , -120);
								if(a==0)
								{
									
									collumns[a][b].RunAction(Sequence.Create(MoveTo.Create(0.115f, collumns[a][b].m_currentPos), CallFunc.Create(()=>ShowComplete())));
								}
								else
								{
									
									collumns[a][b].RunAction(MoveTo.Create(0.115f, collumns[a][b].m_currentPos));
								}
							}
							else if(collumns[a][b-1].sizeBlock+1 == collumns[a][b].sizeBlock && collumns[a][b-1].colorBlock == collumns[a][b].colorBlock)
							{
								// A block that continues the run below it (same colour, size one
								// larger) sits 65 * m_multyplyer above it (58.5 on desktop) and
								// both are lit; z drops by 0.01 so the upper block draws in front.
								collumns[a][b].m_currentPos = new Vector3(m_leftBorder + m_part_width * a , collumns[a][b-1].m_currentPos.y + 65 * m_multyplyer , collumns[a][b-1].m_currentPos.z - 0.01f);
								collumns[a][b].RunAction(MoveTo.Create(0.115f, collumns[a][b].m_currentPos));
								collumns[a][b-1].renderer.material.SetFloat("_Shininess", 0.5f);
								collumns[a][b-1].m_lighted = true;
								collumns[a][b].renderer.material.SetFloat("_Shininess", 0.5f);
								collumns[a][b].m_lighted = true;
							}
							else
							{
								// Any other block leaves a wider gap of 88 * m_multyplyer (79.2 on
								// desktop).
								collumns[a][b].m_currentPos = new Vector3(m_leftBorder + m_part_width * a , collumns[a][b-1].m_currentPos.y + 88 * m_multyplyer , collumns[a][b-1].m_currentPos.z - 0.01f);
								collumns[a][b].RunAction(MoveTo.Create(0.115f, collumns[a][b].m_currentPos));
							}

						}
				}
			}
		}

		// Slot contents are drawn unscaled at the slot zone's centre x, starting at m_buttomBorder
		// + 12 and stacking 65 apart.
		for(int s = 0; s < slots.Length; s++)
		{
			if(slots[s].Count>0)
			{
				for(int t = 0; t < slots[s].Count; t++)
				{ 
							if(slots[s][t].transform.childCount>0)
							{
								foreach(Sprite child in slots[s][t].GetObjects<Sprite>(false))
								{
									child.Show();
									if(child.name == "complete_figure")
									{
										Debug.Log(child.name);
									}
								}
							}
							if(t==0)
							{
							slots[s][t].scale = new Vector2 (1, 1);
							slots[s][t].transform.position = new Vector3 (m_zones_figures_slots [s].collider.bounds.center.x, m_buttomBorder + 12, -50);
							}
							else
							{
							slots[s][t].scale = new Vector2 (1, 1);
							slots[s][t].transform.position = new Vector3 (m_zones_figures_slots [s].collider.bounds.center.x, slots[s][t-1].y + 65, -50);
							}
				}
			}
		}
	}
	/// <summary>
	/// Refills the columns with blocks in m_blocks order, five per column, stopping after the last
	/// block; for 25 blocks, columns 0 to 4 end up full.
	/// </summary>
	void SetWinPos()
	{
		for(int i = 0; i < collumns.Length; i ++)
		{
			collumns[i].Clear();
		}
		for(int i = 0; i < collumns.Length; i ++)
		{
			collumns[i] = new List<MG22_Towers_Block>();
		}
		foreach (MG22_Towers_Block m_block in m_blocks) 
		{
			m_block.onMouseDown = OnBlock;
		}
		int n = 0;
		foreach (List<MG22_Towers_Block> check in collumns)
		{
			for(int i = 0; i < 5; i ++)
			{
					check.Add(m_blocks[n]);
					if(n<m_blocks.Length - 1)
					{
						n++;
					}
					else
					{
						break;
					}
				
			}
			if(n >= m_blocks.Length - 1)
			{
				break;
			}

		}
		AlignColumn();
	}
	/// <summary>
	/// Recreates both the column and slot lists, sets each block's scale and press handler, and
	/// deals every block again.
	/// </summary>
	void InitBlocks(int type)
	{
		for(int i = 0; i < collumns.Length; i ++)
		{
			collumns[i] = new List<MG22_Towers_Block>();
		}
		for(int s = 0; s < slots.Length; s ++)
		{
			slots[s] = new List<MG22_Towers_Block>();
		}
		switch(type)
		{
		case 1:
			foreach (MG22_Towers_Block m_block in m_blocks) 
		{
			m_block.scale = new Vector2(m_multyplyer, m_multyplyer);
			m_block.onMouseDown = OnBlock;
		}
			List<MG22_Towers_Block> m_check = new List<MG22_Towers_Block>();
			foreach (MG22_Towers_Block m_block in m_blocks) 
		{
				m_check.Add(m_block);
		}
		
			// Deals round-robin, giving each column one random remaining block per pass; 25 blocks
			// would leave columns 0 to 3 with four and columns 4 to 6 with three.
			while(m_check.Count > 0)
			{
				foreach (List<MG22_Towers_Block> check in collumns)
			{
					int total = Randomizer.Int(0,m_check.Count - 1);
					check.Add(m_check[total]);
					m_check.RemoveAt(total);
						
						if(m_check.Count == 0)
						{
							break;
						}
			}
				if(m_check.Count == 0)
				{
					break;
				}
			}
			AlignColumn();
			break;

		case 2:
			foreach (MG22_Towers_Block m_block in m_blocks) 
		{
			m_block.scale = new Vector2(m_multyplyer, m_multyplyer);
			m_block.onMouseDown = OnBlock;
		}
			// Cases 2 and default pick a random column for each block and re-roll while it already
			// holds more than five.
			int r=0;
			foreach (MG22_Towers_Block m_block in m_blocks) 
		{
			do
			{
					r = Randomizer.Int(0,7);
			}while(collumns[r].Count>5);
			collumns[r].Add(m_block);
			
		}
			AlignColumn();
			break;
		default:
			foreach (MG22_Towers_Block m_block in m_blocks) 
		{
			m_block.scale = new Vector2(m_multyplyer, m_multyplyer);
			m_block.onMouseDown = OnBlock;
		}
			int m=0;
			foreach (MG22_Towers_Block m_block in m_blocks) 
		{
			do
			{
					m = Randomizer.Int(0,7);
			}while(collumns[m].Count>5);
			collumns[m].Add(m_block);
			
		}
			AlignColumn();
			break;
		}
	
	}

	/// <summary>
	/// Shown 0.2 s later, lit and ignoring the mouse; t_type is the colour minus one.
	/// </summary>
	public void ShowCompleteFigureSprite(int t_type)
	{
		

		Debug.Log("Show Complete");
		AddTimer(0.2f, delegate(Timer t)
		{
			Debug.Log("Show_complete_figure_for : " + t_type);
			m_finish_blocks[t_type].Show();
			m_finish_blocks[t_type].renderer.material.SetFloat("_Shininess", 0.5f);
			m_finish_blocks[t_type].ignoreMouse = true;
		});

	}

	/// <summary>
	/// Because InitBlocks also empties the slots, blocks already placed go back into the columns;
	/// history restarts from the new deal.
	/// </summary>
	void ResetCollumns()
	{
		foreach (MG22_Towers_Block m_block in m_blocks) 
		{
			m_block.renderer.material.SetFloat("_Shininess", 0.0f);
			m_block.m_lighted = false;
		}

		foreach(List<MG22_Towers_Block> check in collumns)
		{
			check.Clear();
		}
		foreach(Sprite check in m_finish_blocks)
		{
			check.Hide();
		}
		InitBlocks(1);
		m_play_history.Clear ();
		RememberHistory ();
	}
	public void ShowComplete()
	{
		List<int> m_result_of_figures;
		m_result_of_figures = new List<int> ();
		// For each column, pairs where the upper block has the same colour and a size one larger
		// are counted per colour; four pairs mean a five-block figure, for example sizes 1 to 5 of
		// one colour.
		foreach (List<MG22_Towers_Block> check in collumns)
					{
				int[] m_count = new int[5];
						if(check.Count>1)
						{
							
						for(int m = 1; m < check.Count; m++)
							{
								if (check[m].sizeBlock == check[m - 1].sizeBlock + 1 && check [m].colorBlock == check [m - 1].colorBlock) 
									{
										m_count[check [m].colorBlock-1]++;
									}

							}
						for(int m = 0; m < m_count.Length; m++)
						{	
							if(m_count[m]>=4)
							{
								m_result_of_figures.Add(m);
								ShowCompleteFigureSprite(m);
							}
						}
						}
					}
		// Once five figures exist, undo and reset are disabled.
		if (SolvedFigures ()) 
		{
			m_step_back.enabled = false;
			Reset.enabled = false;
		}
	}
	/// <summary>
	/// Uses the same count as ShowComplete but also hides the finish sprite of every figure no
	/// longer complete; Undo calls it.
	/// </summary>
	public void HideNotComplete()
	{
		List<int> m_result_of_figures;
		m_result_of_figures = new List<int> ();
		foreach (List<MG22_Towers_Block> check in collumns)
		{
			int[] m_count = new int[5];
			if(check.Count>1)
			{
				
				for(int m = 1; m < check.Count; m++)
				{
					if (check[m].sizeBlock == check[m - 1].sizeBlock + 1 && check [m].colorBlock == check [m - 1].colorBlock) 
					{
						m_count[check [m].colorBlock-1]++;
					}
					
				}

				for(int m = 0; m < m_count.Length; m++)
				{	
					if(m_count[m]>=4)
					{
						m_result_of_figures.Add(m);
						ShowCompleteFigureSprite(m);
					}
				}
			}
		}
		for(int i = 0; i < m_finish_blocks.Length; i++)
	   {
			if(!m_result_of_figures.Contains(i))
			{
				m_finish_blocks[i].Hide();
			}
	   }
	}
	/// <summary>
	/// True when the count used by ShowComplete finds at least five figures across all columns.
	/// </summary>
	bool SolvedFigures()
	{
		int total_figures = 0;
		foreach (List<MG22_Towers_Block> check in collumns)
		{
			int[] m_count = new int[5];
			if(check.Count>1)
			{
				
				for(int m = 1; m < check.Count; m++)
				{
					if (check[m].sizeBlock == check[m - 1].sizeBlock + 1 && check [m].colorBlock == check [m - 1].colorBlock) 
					{
						m_count[check [m].colorBlock-1]++;
					}
					
				}
				for(int m = 0; m < m_count.Length; m++)
				{
					if(m_count[m]>=4)
					{
						total_figures++;
					}
				}
			}
		}
			
		if(total_figures >= 5)
		{
			return true;
		} 
		return false;
	}
	/// <summary>
	/// Win means every one of the five slots holds at least one block.
	/// </summary>
	bool IsWin()
	{
		for (int i = 0; i < slots.Length; i ++)
		{
			if(slots[i].Count <= 0)
			{
				return false;
			}
		}
		m_win = true;
		return true;
	}

	/// <summary>
	/// Blocks are matched by colour and size, so each pair must be unique; returns -1 when the
	/// block is in no column, for example once it is in a slot.
	/// </summary>
	int FindColumn(MG22_Towers_Block Sprt)
	{
		for (int i = 0; i <collumns.Length; i++)
		{
			foreach(MG22_Towers_Block check in collumns[i])
			{
				if(check.colorBlock == Sprt.colorBlock && check.sizeBlock == Sprt.sizeBlock)
				{
					return i;
				}
			}
		
		}
		return -1;
	}
	/// <summary>
	/// Returns the row in the first column holding a matching block.
	/// </summary>
	int FindRow(MG22_Towers_Block Sprt)
	{
		foreach(List<MG22_Towers_Block> match in collumns)
		{
			for(int i = 0; i < match.Count;i ++)
			{
				if(match[i].colorBlock == Sprt.colorBlock && match[i].sizeBlock == Sprt.sizeBlock)
				{
					return i;
				}
			}
		}
		return -1;
	}
	int FindRow(MG22_Towers_Block Sprt,List<MG22_Towers_Block> coll)
	{
		for(int i = 0; i < coll.Count;i ++)
			{
				if(coll[i].colorBlock == Sprt.colorBlock && coll[i].sizeBlock == Sprt.sizeBlock)
				{
					return i;
				}
			}	
		return -1;
	}
	/// <summary>
	/// Counts steps of size +1 between neighbours from the start, ignoring colour; when the count
	/// reaches five (sizes 1 to 5) it returns that block's colour, otherwise 0.
	/// </summary>
	int CompliteFigure(List<MG22_Towers_Block> coll)
	{
		int total = 1;
		for(int i = 1; i < coll.Count; i++)
		{
			if(coll[i].sizeBlock - 1  == coll[i-1].sizeBlock)
			{
				total++;
				if(total >= 5)
				{
					return coll[i].colorBlock;
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Walks up and then down from the block through neighbours of the same colour with sizes
	/// differing by one. For example, with a run on rows 2 to 5 of a six-block column and row 3
	/// clicked, it returns rows 2 to 5 and sets m_upbord to 5.
	/// </summary>
	public List<MG22_Towers_Block> SelectBlockPack(MG22_Towers_Block block)
	{
		List<MG22_Towers_Block> returned = new List<MG22_Towers_Block>();
		m_upbord = FindRow(block);
		int m_lbord = FindRow(block);
		MG22_Towers_Block current = block;
		// current advances one row per matching step, so i keeps pace with its row until the run
		// breaks.
		for(int i = FindRow(current); i < collumns[FindColumn(current)].Count; i++)
		{
			if(FindRow(current) < collumns[FindColumn(current)].Count- 1)
			if(collumns[FindColumn(current)][FindRow(current)+1].colorBlock == current.colorBlock && collumns[FindColumn(current)][FindRow(current)+1].sizeBlock == current.sizeBlock + 1)
			{
					current = collumns[FindColumn(current)][FindRow(current)+1];
					m_upbord = i + 1;
			}
		}
		current = block;
		for(int i = FindRow(current); i > 0; i--)
		{
			if(FindRow(current) > 0)
			if(collumns[FindColumn(current)][FindRow(current)-1].colorBlock == current.colorBlock && collumns[FindColumn(current)][FindRow(current)-1].sizeBlock == current.sizeBlock - 1)
			{
				current = collumns[FindColumn(current)][FindRow(current)-1];
				m_lbord = i-1;
			}
		}
		for(int j = m_lbord; j<=m_upbord; j++)
		{
			returned.Add(collumns[FindColumn(block)][j]);
		}
		return returned;
	}
	public void OnBlock (MouseResponder mr)
	{
		OnBlockMouseDown (mr);
	}
	/// <summary>
	/// Compares by reference, element by element and in order.
	/// </summary>
	public bool ListEquivalent<T>(List<T> list1, List<T> list2) where T : GameElement
	{
		if(list1.Count != list2.Count)
		{
			return false;
		}
		for(int i = 0; i < list1.Count; i++)
		{
			if(list1[i] != list2[i])
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Moves the pack into a slot or a column by its drop position; a rejected drop changes no
	/// list, and the following AlignColumn snaps the blocks back.
	/// </summary>
	public void DropBlocks(List<MG22_Towers_Block> list, Vector2 dropPos)
	{
		// The slot path opens only after SolvedFigures has once reported five figures; the slot
		// index is the figure's colour minus one.
		if(CompliteFigure(list)>0 && m_solved_figures)
		{
			if(dropPos.x >= m_zones_figures_slots[CompliteFigure(list)-1].collider.bounds.min.x)
			{
				
				if(dropPos.x <= m_zones_figures_slots[CompliteFigure(list)-1].collider.bounds.max.x)
				{
					
					if(dropPos.y >= m_zones_figures_slots[CompliteFigure(list)-1].collider.bounds.min.y)
					{
						
						if(dropPos.y <= m_zones_figures_slots[CompliteFigure(list)-1].collider.bounds.max.y)
						{
							for(int i = 0; i < list.Count; i++)
							{
								collumns[FindColumn(list[i])].RemoveAt(FindRow(list[i]));
								slots[CompliteFigure(list)-1].Add(list[i]);
							}
							m_finish_blocks[list[0].colorBlock-1].renderer.material.SetFloat("_Shininess", 0.0f);
							PlaySound("24/mg_towers/placed_idol");
							// Snapshots do not record slots, so history restarts here and undo
							// cannot go back past a slot placement.
							m_play_history.Clear ();
							RememberHistory ();
							return;
						}
					}
				}
			}
			m_step_back.enabled = false;
			Reset.enabled = false;
		}
		// Column i accepts drops strictly between m_leftBorder - 40 + m_part_width * i and the
		// next band; on desktop, column 1 spans 190 to 330.
		for(int i = 0;i < collumns.Length; i++)
		{
			if(dropPos.x > m_leftBorder -40 + m_part_width * i && dropPos.x < m_leftBorder-40 + m_part_width * (i+1))
			{
				if(collumns[i].Count>0)
				{
					// The target's top block must share the pack's colour and be smaller than the
					// pack's top block; an empty column accepts any pack.
					if(collumns[i][collumns[i].Count-1].colorBlock == list[0].colorBlock && collumns[i][collumns[i].Count-1].sizeBlock < list[list.Count-1].sizeBlock)
					{

						for(int j = 0; j < list.Count; j++)

						{
							collumns[FindColumn(list[j])].RemoveAt(FindRow(list[j]));
							collumns[i].Add(list[j]);
						}
						// History is recorded only when the move is accepted.
						RememberHistory ();
					}
						
				}
				else
				{
					for(int j = 0; j < list.Count; j++)
						
					{
						collumns[FindColumn(list[j])].RemoveAt(FindRow(list[j]));
						collumns[i].Add(list[j]);
					}
					RememberHistory ();
				}
			
			}
		}

	}
	/// <summary>
	/// Tap selection: a first tap selects a run reaching the column top, tapping the same run
	/// deselects it, and tapping elsewhere drops the selection at the pointer.
	/// </summary>
	public void OnBlockTap(MouseResponder mr)
	{
		MG22_Towers_Block thisBlock = (MG22_Towers_Block)mr;
		MG22_Towers_Block current = thisBlock;
		if(FindRow(current)!=-1)
		{
				movedSprites = SelectBlockPack(thisBlock);
				// Only runs that reach the top of their column can be picked.
				if(collumns[FindColumn(thisBlock)].Count - m_upbord <= 1)
				{
				if(MG22_Towers_Block.m_selected_blocks.Count < 1)
				{
					foreach(MG22_Towers_Block block in movedSprites)
					{
						MG22_Towers_Block.m_selected_blocks.Add(block);
						block.selected = true;
					}
					movedSprites.Clear();
					
				}
				else
				{
					if(ListEquivalent<MG22_Towers_Block>(MG22_Towers_Block.m_selected_blocks, movedSprites))
					{
						MG22_Towers_Block.m_selected_blocks.Clear();
						foreach(MG22_Towers_Block block in movedSprites)
						{
							block.selected = false;
						}
						movedSprites.Clear();
					}
					else
					{
						DropBlocks(MG22_Towers_Block.m_selected_blocks, App.mousePosition2D);
						foreach(MG22_Towers_Block block in MG22_Towers_Block.m_selected_blocks )
						{
							block.selected = false;
						}
						MG22_Towers_Block.m_selected_blocks.Clear();
						if(SolvedFigures())
						{
							m_solved_figures = true;
						}
						movedSprites.Clear();
						Arrow.Hide();
						BigArrow.Hide();
						if(IsWin())
						{
							
							m_final_anim.onFinish = delegate(CompositionSequence a)
							{
								Invoke("OnComplete", 0.3f);
							};
							m_final_anim.ShowAndPlay();
							Debug.Log("WIN!!!");
								GameState.Set(name + "_complete", true);
						}
					}
					AlignColumn();
				}

			}
		}
	}
	
	/// <summary>
	/// Starts a drag of the pressed block's run if it reaches the column top; the first delegate
	/// runs on each pointer move and the second on release.
	/// </summary>
	public void OnBlockMouseDown (MouseResponder m)
	{
		MG22_Towers_Block thisBlock = (MG22_Towers_Block)m;
		MG22_Towers_Block current = thisBlock;
		if(FindRow(current)!=-1)
		{
			
		movedSprites = SelectBlockPack(thisBlock);
			if(collumns[FindColumn(thisBlock)].Count - m_upbord <= 1)
			{
				PlaySound("24/mg_towers/picked_figure");
				App.TrackMouse(delegate(Vector2 position) 
				{
					Arrow.Hide();
					BigArrow.Show();
					for(int i = 0; i < movedSprites.Count; i++)
					{
						movedSprites[i].x = position.x;
						if(App.isPhone)
						{
							// The pressed block stays at the pointer and the others stack 65 *
							// m_multyplyer apart around it; on phone the pack is raised by 100 and
							// shifted 20 to the left.
							movedSprites[i].y = position.y + 65 * m_multyplyer * (i - FindRow(thisBlock, movedSprites))+ 100;
							movedSprites[i].x = position.x - 20;
						}
						else
						{
							movedSprites[i].y = position.y + 65 * m_multyplyer * (i - FindRow(thisBlock, movedSprites));
						}
						movedSprites[i].z = -130;
					}
					for(int i = 0;i < collumns.Length; i++)
					{
						// thisBlock.x has already been moved to the pointer, so this finds the
						// column under the drag.
						if(thisBlock.x > m_leftBorder-40 + m_part_width * i && thisBlock.x < m_leftBorder-40 + m_part_width * (i+1))
						{
							Arrow.x = position.x;
							if(collumns[i].Count>0)
							{
								if(collumns[i][collumns[i].Count-1].colorBlock == movedSprites[0].colorBlock && collumns[i][collumns[i].Count-1].sizeBlock < movedSprites[movedSprites.Count-1].sizeBlock)
								{
									BigArrow.Show();
									Arrow.Hide();
								}
								else
								{
									BigArrow.Hide();
									Arrow.Show();
								}
							}
							else
							{
								BigArrow.Show();
								Arrow.Hide();
							}
						}
					}

				}, delegate(Vector2 v) {
					PlaySound("24/mg_towers/placed_figure");
					// Any tap selection is cleared, the figure state is rechecked and the blocks
					// are realigned from the updated lists.
					DropBlocks(movedSprites, v);
					
						foreach(MG22_Towers_Block block in MG22_Towers_Block.m_selected_blocks )
						{
							block.selected = false;
						}
						MG22_Towers_Block.m_selected_blocks.Clear();
						if(SolvedFigures())
						{
							m_solved_figures = true;
							UnityEngine.Debug.Log("Figures Solved!!!");
						}

						AlignColumn();
					movedSprites.Clear();
						Arrow.Hide();
						BigArrow.Hide();
						// On a win the final animation plays, OnComplete follows 0.3 s after it
						// ends, and completion is stored in GameState.
						if(IsWin())
						{
							m_final_anim.onFinish = delegate(CompositionSequence a)
							{
								Invoke("OnComplete", 0.3f);
							};
							m_final_anim.ShowAndPlay();
					Debug.Log("WIN!!!");
							GameState.Set(name + "_complete", true);
						}
					});
			}
		}

	}
	/// <summary>
	/// A drag starts only if the button is still held 0.2 s after the press; any tap selection is
	/// cleared first.
	/// </summary>
	public void OnPrepareDrag(MouseResponder mr)
	{
		AddTimer (0.2f, delegate(Timer t) 
		{
				if(Input.GetMouseButton(0))
				{
					if(MG22_Towers_Block.m_selected_blocks.Count > 0)
					{
						foreach(MG22_Towers_Block block in MG22_Towers_Block.m_selected_blocks )
						{
							block.selected = false;
						}
						MG22_Towers_Block.m_selected_blocks.Clear();
					}
					OnBlockMouseDown(mr);
				
				}
		});
	}
	public void RememberHistory()
	{
		// Fourteen lists are made, but only the first seven are filled, one per column.
		List<int>[] m_history = new List<int>[14];
		for(int i = 0; i < 14;i++)
		{
			m_history[i] = new List<int>(); 
		}
		for(int i= 0; i < collumns.Length; i++)
		{
			for(int j = 0; j < collumns[i].Count; j ++)
			{
				m_history[i].Add(collumns[i][j].index);
			}
		}
		m_play_history.Add (m_history);
	}
	/// <summary>
	/// Restores columns from entry Count - steps and then drops only the last entry; if history
	/// becomes empty, the current state is snapshotted again.
	/// </summary>
	public void CallToMindHistory(int steps)
	{
		for(int a = 0; a < 7; a ++)
		{
			
		collumns[a].Clear ();
		for(int i = 0; i < m_play_history[m_play_history.Count-steps][a].Count; i ++)
		{
			
				collumns[a].Add(m_blocks[m_play_history[m_play_history.Count-steps][a][i]]);
		}
		}
		m_play_history.RemoveAt(m_play_history.Count-1);
		if(m_play_history.Count == 0)
		{
			RememberHistory();
		}

	}
	/// <summary>
	/// With snapshots [S0, S1, S2], Undo restores S1 and leaves [S0, S1]; with a single snapshot it
	/// restores that snapshot and records it again.
	/// </summary>
	public void Undo()
	{
		if(m_play_history.Count > 1)
		{
			CallToMindHistory(2);
		}
		else if(m_play_history.Count > 0)
		{
			CallToMindHistory(1);
		}
		HideNotComplete ();
		AlignColumn();
	}
	/// <summary>
	/// Runs at most once: it hides the blocks, shows the enlarged finish sprites at their saved
	/// positions, plays the final animation and completes after 1.5 s.
	/// </summary>
	public override void OnSkip()
	{
		if(!m_win)
		{
			m_win = true;
			foreach(MG22_Towers_Block k in m_blocks)
			{
				k.SelfSprite.Hide();
			}
			for(int i = 0; i < m_finish_blocks.Length; i++)
			{
				m_finish_blocks[i].scale = new Vector3(m_finish_blocks[i].scale.x*(1.111f),m_finish_blocks[i].scale.y*(1.111f), 1);
				m_finish_blocks[i].transform.position = m_finishBlockCoord[i];
				Debug.Log("Skip!!!");
				m_finish_blocks[i].Show();
			}
			m_final_anim.ShowAndPlay();

			GameState.Set(name + "_complete", true);
			Invoke("OnComplete", 1.5f);
		}
	}
	
	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate (timeDelta);
	}
	
}
