/*
 * Audio settings stored inside Settings: musicVolume and the mute flag.
 */
using System;

[Serializable]
public class AudioData
{
	public float musicVolume = 1f;
	public bool mute = false;
}
