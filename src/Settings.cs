/*
 * Holds one serializable flag recording whether sound is on.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
class Settings
{

    public bool SoundIsOn;

    /// <summary>
    /// Leaves SoundIsOn at its default, false.
    /// </summary>
    public Settings()
    {
    }

}
