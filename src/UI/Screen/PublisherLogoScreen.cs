/*
 * Shows the publisher's splash logos before handing off to LogoScreen. Known publishers get one
 * built-in texture; otherwise images listed in splash.ini beside the build are loaded into a
 * queue. The Finish override shows the next queued image and restarts the display timer, and only
 * calls the base Finish once the queue is empty.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PublisherLogoScreen : LogoScreen {
	
	[SerializeField]
	private Texture m_cyderixLogo;
	[SerializeField]
	private Texture m_1CLogo;
	
	private Queue<Texture> m_logoTextures = new Queue<Texture>();
	
	public override void Start() {
		base.Start();
		switch (App.PUBLISHER) {
			case App.Publisher.CYDERIX:
			{
				m_logo.texture = m_cyderixLogo;
				break;
			}
			case App.Publisher.C1:
			{
				m_logo.texture = m_1CLogo;
				break;
			}
			default:
			{
				// If splash.ini is missing or yields nothing, the screen finishes right away.
				if (!PrepareLogoInfo()) 
				{
					Finish();
					return;
				}
				
				m_logo.texture = m_logoTextures.Dequeue();
				break;
			}
		}
	}
	
	protected override void Finish(MouseResponder mrsp = null) {
		// Once the base screen has started finishing, later calls are ignored.
		if (m_finishing) return;
		
		if (m_logoTextures.Count > 0) {
			m_logo.texture = m_logoTextures.Dequeue();
			// A timer that already exists is rewound to the full duration rather than created
			// again.
			if(m_endTimer == null)
			{
				InitTimer();
			} else {
				m_endTimer.timeToFire = m_duration;
			}
		} else {
			base.Finish(mrsp);
		}
	}
	
	private bool PrepareLogoInfo()
	{		
		string dir;
		
		if ( Application.isEditor ) {
			// In the editor the files are read from the build folder, with "_CE" added for the
			// collector's edition; in a player they are read from the folder that contains the
			// data folder.
			dir = Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty));
		} else {
			dir = Application.dataPath + "/..";
		}
		
		string assoc = dir + "/splash.ini";   
		
		if (File.Exists(assoc)) 
		{
			bool res = false;
            StringTable ostring = new StringTable();
            try {
                ostring.Load(assoc);
            } catch (Exception e) {
                Debug.LogError("error parsing splash.ini");
                Debug.LogError(e);
            }
            
            foreach(string key in ostring.keys)
              if(key.IndexOf("logo") == 0)
              {
                string val = ostring[key];
                string file = Path.Combine(dir, val);
                if(File.Exists(file))
                {
                    Texture2D t= new Texture2D(App.ScreenWidth, App.ScreenHeight);
                    
                    FileStream fs = File.Open(file, FileMode.Open);
            	    BinaryReader br = new BinaryReader(fs);
            	    // LoadImage sets the texture's size from the image, so the screen-sized start
            	    // size is not kept.
            	    t.LoadImage(br.ReadBytes((int)fs.Length));
            	    m_logoTextures.Enqueue(t);
            	    br.Close();
            	    fs.Close();
                }
              }
              
            return res;
		}
		return false;
	}
}
