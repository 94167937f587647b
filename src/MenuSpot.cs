/*
 * Serializable enum of five menu spots, BASE through SOCIAL, valued 0 to 4.
 */
using UnityEngine;
using System;

[Serializable]
public enum MenuSpot{
    BASE,
    MAP,
    CITY,
    HERO,
    SOCIAL
}
