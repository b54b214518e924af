/*
 * Binds a UI slider to either the sound or the music volume. The constructor loads the stored
 * level, and each slider change clamps the value, sends it to SoundManager and switches the icon
 * between its muted and audible frames.
 */
using System;
using UnityEngine;

public class Bar {
	
	private int channel = SOUND;
	
	private UISlider bar;
	
	private UISpriteAnimation slider;
	
	/// <summary>
	/// Starts at -1 so that the first updateValue call with any value of 0 or more is not skipped
	/// as a repeat.
	/// </summary>
	private float oldValue = -1;

	public Bar(string channel, Transform trans) {
		bar = trans.GetComponent<UISlider>();
		slider = trans.Find("Slider").GetComponent<UISpriteAnimation>();
		slider.RebuildSpriteList();
		slider.gotoAndStop(1);
		
		if(channel.Equals("sound")) {
			this.channel = SOUND;
			bar.sliderValue = LocalDB.soundVolume;
		} else {
			this.channel = MUSIC;
			bar.sliderValue = LocalDB.musicVolume;
		}
		
		bar.onValueChange = new UISlider.OnValueChange(updateValue);
	}
	
	public void updateValue(float value) {
		if(Mathf.Approximately(oldValue, value)) {return;}
		if(value < 0f) {
			value = 0f;
		}
		oldValue = value;
		if(channel == SOUND) {
			SoundManager.SetSoundVolume(value);
		} else {
			SoundManager.SetMusicVolume(value);
		}
		updateSign(value);
	}
	
	private void updateSign(float value) {
		if(Mathf.Approximately(value, 0f)) {
			slider.gotoAndStop(0);
		} else {
			slider.gotoAndStop(1);
		}
	}
	
	private static int SOUND = 0;
	private static int MUSIC = 1;

}
