/*
 * Pairs a measurement unit with a localization key and its ratio.
 */
using UnityEngine;

[System.Serializable]
public class MeasurementUnitsConfig
{
    public MeasurementUnits MeasurementUnit;
    public string LocalizationKey;
    public float RatioWithDefaultUnit;
}
