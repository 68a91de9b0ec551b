/*
 * Declares a serializable class that holds no fields or members.
 */
using UnityEngine;
using System;

[Serializable]
public class AircraftLocalizationSetDaCancellare
{
}
