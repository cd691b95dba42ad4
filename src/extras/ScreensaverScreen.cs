/*
 * Installs a bundled screensaver: the set button points the current user's Windows screensaver
 * registry values at a .scr file in the data folder, saves the viewed image's name with ".ogv"
 * appended to app.config, and shows a confirmation.
 */
using UnityEngine;
using System.IO;
using Microsoft.Win32;
using System.Text;

public class ScreensaverScreen : Screen
{
	[SerializeField]
	private Button m_btnSet;
	
	[SerializeField]
	private ImageViewer m_viewer;
	
	public override void Start ()
	{
		base.Start();
		ExtrasPanel.Initialize();
		
		m_btnSet.onMouseClick += OnSetClick;
	}
	
	void OnSetClick(MouseResponder m)
	{
		string currentScr = m_viewer.CurrentImage.texture.name;
		
		SetScreenSaver(Application.dataPath + "/extra_data/screensaver/Dreamscapes_TheSandman.scr");
		
		StringTable _st = new StringTable();
		
		_st.SetString("current_scr", currentScr + ".ogv");
		
		_st.Save(Path.Combine(Profiles.GetSavePath(), "app.config"), true, Encoding.ASCII);
		
		MessageDialog.DoShow("message_dialog",
				Localization.GetString("SCREENSAVER_SET", "common"), null);
	}
	
	public void SetScreenSaver(string filename)
	{
		// SCRNSAVE.EXE holds the screensaver path; ScreenSaveActive "1" enables it.
		Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "SCRNSAVE.EXE", filename); 
		Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "ScreenSaveActive", "1");
	}
}
