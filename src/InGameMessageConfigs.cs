/*
 * Serializable entry linking an in-game message with its key, sound and priority.
 */
using System;

[Serializable]
public class InGameMessageConfigs 
{
	public InGameMessageSet Message;
	public string Key;
	public AudioSampleSet AudioSample;
	public int Priority;
}
