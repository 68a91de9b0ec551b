using System;

/// <summary>
/// How a mission pack's board looks: its atlas, skyline, flag and name.
/// </summary>
[Serializable]
public class MissionPackConfigs
{
    public string packNameKey;
    public UIAtlas missionPackAtlas;
    public string skylineName;
    public int skylineWidth;
    public string flagSpriteName;
}
