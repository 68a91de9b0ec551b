using System;

/// <summary>
/// A bundle of mission packs sold together in the store.
/// </summary>
[Serializable]
public class StoreBoundleConfigs
{
    public MissionPackSet boundle;
}
