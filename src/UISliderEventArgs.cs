/*
 * Declares an EventArgs subclass that carries no data beyond its base.
 */
using UnityEngine;
using System;

public class UISliderEventArgs : EventArgs
{
}
