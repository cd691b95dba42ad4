/*
 * Runs a music player screen with a list of track rows, prev/next/play/stop buttons, a draggable
 * volume slider and a progress slider. Clicks go through SetMark, which moves the highlight and
 * pause overlays and updates m_index, and then through PlayMusic, which starts the track through
 * AudioSystem only while m_isPlaying is set. A timer polls the current AudioItem to move the
 * progress slider and to restart the track near its end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MusicScreen: Screen
{
	/// <summary>
	/// Half the volume slider's travel: a drag is clamped to the start x plus or minus 45, and
	/// twice this value (90) converts position to volume.
	/// </summary>
	private const float VOLUME_MAX_DIF = 45f;
	/// <summary>
	/// Vertical distance between track rows; the overlays sit index times this below their
	/// first-row position.
	/// </summary>
	private const float ACTIVE_TRACK_STEP = 45f;
	
	[SerializeField]
	private Sprite m_btnPrev;
	[SerializeField]
	private Sprite m_btnNext;
	[SerializeField]
	private Sprite m_btnPlay;
	[SerializeField]
	private Sprite m_btnStop;
	[SerializeField]
	private Sprite m_musicSlider;
	[SerializeField]
	private Sprite m_volumeSlider;
	
	private Vector3 m_musicSliderStartPos;
	private Vector3 m_volumeSliderStartPos;
	
	[SerializeField]
	private TextMesh m_currentTrackName;
	[SerializeField]
	private Sprite m_layerTrackActive;
	[SerializeField]
	private Sprite m_layerTrackPause;
	[SerializeField]
	private List<Sprite> m_layerTracks = new List<Sprite>();
	
	/// <summary>
	/// Both lists are filled in Awake in m_layerTracks order, so one index addresses a row, its
	/// play icon and its name.
	/// </summary>
	private List<Sprite> m_btnPlayTracks = new List<Sprite>();
	private List<LocalizedText> m_nameTracks = new List<LocalizedText>();
	
	private Vector2 m_trackActivePos;
	private Vector2 m_trackPausePos;
	
	private AudioItem m_currentMusic;
	private int m_index;
	private bool m_isPlaying;
	
	public override void Awake()
	{
		base.Awake();
		
		// m_isPlaying is still false here, so play shows and stop hides.
		SetPlayBtnState();
		
		m_musicSliderStartPos = m_musicSlider.transform.localPosition;
		// World position, because the drag handler clamps transform.position against it.
		m_volumeSliderStartPos = m_volumeSlider.transform.position;
		
		m_layerTrackActive.ignoreMouse = true;
		m_layerTrackPause.ignoreMouse = true;
		m_layerTrackPause.opacity = 0;
		
		m_trackActivePos = m_layerTrackActive.pos;
		m_trackPausePos = m_layerTrackPause.pos;
		
		foreach (Sprite _sprite in m_layerTracks)
		{
			Sprite _btnPlayTrack = _sprite.GetComponentInChild<Sprite>("btn_play_track");
			_btnPlayTrack.ignoreMouse = true;
			m_btnPlayTracks.Add(_btnPlayTrack);
			
			LocalizedText _textName = _sprite.GetComponentInChild<LocalizedText>("name");
			_textName.ignoreMouse = true;
			m_nameTracks.Add(_textName);
			
			// The flag is set before SetMark so that it swaps the play icons and shows the pause
			// overlay.
			_sprite.onMouseClick += (MouseResponder m) => 
			{
				m_isPlaying = true;
				SetMark(m_layerTracks.IndexOf(m as Sprite));
				PlayMusic(m_index);
				SetPlayBtnState();
			};
		}
	}
	
	public override void Start ()
	{
		base.Start();
		ExtrasPanel.Initialize();
		
		// Maps volume 0..1 to slider x -45..45; for example, 0.75 gives 22.5.
		m_volumeSlider.x = 90f * (AudioSystem.MusicVolume - 0.5f);
		m_currentTrackName.text = m_nameTracks[m_index].Text;

		m_btnPrev.onMouseClick += (MouseResponder a) => 
		{
			// There is no wraparound, and while stopped only the marker moves because PlayMusic
			// then starts nothing.
			if (m_index > 0)
			{
				SetMark(m_index - 1);
				PlayMusic(m_index);
			}
		};
		
		m_btnNext.onMouseClick += (MouseResponder a) => 
		{
			if (m_index < m_layerTracks.Count - 1)
			{
				SetMark(m_index + 1);
				PlayMusic(m_index);
			}
		};
		
		m_btnPlay.onMouseClick += (MouseResponder a) => {
			m_isPlaying = true;
			SetMark(m_index);
			PlayMusic(m_index);
			SetPlayBtnState();
		};
		
		m_btnStop.onMouseClick += (MouseResponder a) => {
			StopMusic();
		};
		
		m_layerTrackActive.onMouseClick += (MouseResponder a) => 
		{
			StopMusic();
		};
		
		m_volumeSlider.onMouseDown = (MouseResponder a) => 
		{
			App.TrackMouse((Vector2 mp) =>
			{
				// Clamp to the start x plus or minus VOLUME_MAX_DIF.
				if (mp.x > m_volumeSliderStartPos.x + VOLUME_MAX_DIF)
					mp.x = m_volumeSliderStartPos.x + VOLUME_MAX_DIF;
				if (mp.x < m_volumeSliderStartPos.x - VOLUME_MAX_DIF)
					mp.x = m_volumeSliderStartPos.x - VOLUME_MAX_DIF;

				m_volumeSlider.transform.position = new Vector3(mp.x, m_volumeSlider.transform.position.y, m_volumeSlider.transform.position.z);
				// Inverse of the mapping in Start: pos.x 45 gives 1, -45 gives 0.
				AudioSystem.MusicVolume = 0.5f + m_volumeSlider.pos.x / 90f;
			}, null);
		};
		
		m_musicSlider.AddTimer(0.5f, (Timer a) => {
			// Fetch lazily when playing but no AudioItem is held yet, for example after StopMusic
			// cleared it.
			if (m_currentMusic == null && m_isPlaying)
			{
				m_currentMusic = GetCurrentMusic();
			}
			if (m_currentMusic != null)
			{
				// Maps progress to x between -180 and 180; halfway gives 0.
				m_musicSlider.x = 360f * m_currentMusic.time / m_currentMusic.length - 180f;
				// Above 178, near the end, the same track starts again, so it loops.
				if (m_musicSlider.transform.localPosition.x > 178)
					AudioSystem.PlayMusic(m_nameTracks[m_index].TextId.Substring(6));
			}
		}, true);
	}
	
	void StopMusic()
	{
		m_isPlaying = false;
		AudioSystem.StopMusic();
		
		// Dropping the AudioItem stops the timer from moving the slider.
		m_musicSlider.transform.localPosition = m_musicSliderStartPos;
		m_currentMusic = null;
		
		SetPlayBtnState();
		
		m_layerTrackActive.ignoreMouse = true;
		m_layerTrackPause.opacity = 0;
		
		m_btnPlayTracks[m_index].opacity = 1;
	}
	
	/// <summary>
	/// Moves the overlays to row index and makes it current; it reads the old m_index first, so it
	/// must run before m_index changes.
	/// </summary>
	void SetMark(int index)
	{
		// For example, index 2 puts the overlay 90 units below row 0.
		m_layerTrackActive.transform.SetLocalY(m_trackActivePos.y - index * ACTIVE_TRACK_STEP);
		m_layerTrackActive.ignoreMouse = false;
		
		if (m_isPlaying)
		{
			// m_index still names the previous row here.
			m_btnPlayTracks[m_index].opacity = 1;
			m_btnPlayTracks[index].opacity = 0;
			m_layerTrackPause.opacity = 1;
		}
		
		m_layerTrackPause.transform.SetLocalY(m_trackPausePos.y - index * ACTIVE_TRACK_STEP);
		m_index = index;
		
		m_currentTrackName.text = m_nameTracks[m_index].Text;
	}
	
	void PlayMusic(int index)
	{
		// A muted volume is reset to the middle, which is slider x 0.
		if (AudioSystem.MusicVolume == 0f)
		{
			AudioSystem.MusicVolume = 0.5f;
			m_volumeSlider.x = 0f;
		}
		
		if (m_isPlaying)
		{
			// The track name passed is the text id without its first six characters.
			AudioSystem.PlayMusic(m_nameTracks[index].TextId.Substring(6));
			m_currentMusic = GetCurrentMusic();
		}
	}
	
	AudioItem GetCurrentMusic()
	{
		return App.instance.GetComponent<AudioSystem>().currentMusic;
	}
	
	void SetPlayBtnState()
	{
		m_btnPlay.visible = !m_isPlaying;
		m_btnStop.visible = m_isPlaying;
	}
}
