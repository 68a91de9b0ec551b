/*
 * Serializable pairing of a FontSizeSet value with a font size.
 */
using UnityEngine;
using System;

[Serializable]
public class FontSizeConfigsSet 
{
	public FontSizeSet fontSizeSet;
	public int fontSizeValue;
}
