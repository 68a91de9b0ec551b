/*
 * Specializes ComponentHandlerController to DifficultyConfiguration, adding no members of its own.
 */
using UnityEngine;

public class DifficultyHandlerController : ComponentHandlerController<DifficultyConfiguration>
{
    
}
