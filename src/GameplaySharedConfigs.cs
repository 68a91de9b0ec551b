/// <summary>
/// A flight's landing result, shared from the flight to the results and the replay.
/// </summary>
public class GameplaySharedConfigs
{
    public bool missionCompleted;
    public int earnedPoints;
    public int stars;
    public int speedErrorPoints;
    public int rollErrorPoints;
    public int pitchErrorPoints;
    public int speedValue;
    public int rollAngle;
    public int pitchAngle;
    public int speedDelta;
    public int rollDelta;
    public int pitchDelta;
}
