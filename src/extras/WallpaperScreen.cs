/*
 * Lets the player set the image shown in the viewer as the desktop wallpaper. On Windows and
 * macOS, Start wires the set button to a click handler; on other platforms it hides the button and
 * its background. The handler builds a .bmp path from the texture name, passes it to SetWallpaper
 * and shows a localized message chosen by the result.
 */
using UnityEngine;
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

public class WallpaperScreen : Screen
{
	[SerializeField]
	private Sprite m_bgButton;
	
	[SerializeField]
	private Button m_btnSet;
	
	[SerializeField]
	private ImageViewer m_viewer;
	
	[DllImport("user32.dll", CharSet = CharSet.Auto)]
	static extern int SystemParametersInfo(uint uiAction, uint uiParam, string pvParam, uint fWinIni);
	/// <summary>
	/// Win32 action code that changes the desktop wallpaper to the path given in pvParam.
	/// </summary>
	static uint SPI_SETDESKWALLPAPER = 20;
	static uint SPIF_UPDATEINIFILE = 0x01;

	public override void Start ()
	{
		base.Start();
		
		ExtrasPanel.Initialize();
		
		if (Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXEditor)
		{
			m_btnSet.onMouseClick += OnSetClick;
		}
		else
		{
			m_bgButton.Hide();
			m_btnSet.Hide();
		}
	}
	
	void OnSetClick(MouseResponder m)
	{	
		// A texture named "forest" gives the path dataPath + "/extra_data/wallpapers/forest.bmp".
		Texture2D _texture = (m_viewer.CurrentImage.texture as Texture2D);
		
		if (SetWallpaper(Application.dataPath +
				"/extra_data/wallpapers/" + _texture.name + ".bmp")) {
			MessageDialog.DoShow("message_dialog",
					Localization.GetString ("WALLPAPER_SET", "common"), null);
		} else {
			MessageDialog.DoShow ("message_dialog",
					Localization.GetString ("WALLPAPER_NOT_SET", "common"), null);
		}
	}
	
	public bool SetWallpaper(string filename)
	{
		if (Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXEditor)
		{
			// Starts osascript so Finder sets the picture; the process is not awaited.
			System.Diagnostics.Process.Start("osascript",
				"-e 'tell application \"Finder\" to set desktop picture to POSIX file \"" + filename + "\"'");
			return true;
		}
		
		// On Windows, style "2" with tiling "0" stretches the image, and both values are written
		// before the wallpaper refresh below.
		Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "WallpaperStyle", "2", RegistryValueKind.String); 
		Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "TileWallpaper", "0", RegistryValueKind.String);
		SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, filename, SPIF_UPDATEINIFILE);
		return true;
	}
}
