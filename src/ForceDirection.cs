/*
 * Serializable enum of force directions, with None as the third value, 2.
 */
using UnityEngine;
using System;

[Serializable]
public enum ForceDirection{
    Right,
    Left,
    None
}
