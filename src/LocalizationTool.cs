/*
 * Declares a Unity component that adds no members to MonoBehaviour.
 */
using UnityEngine;

public class LocalizationTool : MonoBehaviour
{
}
