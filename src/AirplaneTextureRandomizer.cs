using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the airplane model one of its textures: a kept index when it is valid, a random one
/// otherwise.
/// </summary>
public class AirplaneTextureRandomizer : MonoBehaviour
{
    [SerializeField]
    private List<string> textureNames = new List<string>();

    public string TextureName { get; private set; }

    /// <summary>The index used; -1 when there is no texture to choose.</summary>
    public int SetupRandomTexture(int textureIndex)
    {
        if (this.textureNames.Count == 0)
        {
            return -1;
        }
        if (textureIndex < 0 || textureIndex >= this.textureNames.Count)
        {
            textureIndex = Random.Range(0, this.textureNames.Count);
        }
        this.TextureName = this.textureNames[textureIndex];
        return textureIndex;
    }
}
