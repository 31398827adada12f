/*
 * Two enums: solid-or-wire topology and attractive-or-repulsive influence kinds.
 */
using UnityEngine;

public enum GizmoTopology
{
	Solid,
	Wire
}

public enum Influence
{
	Attractive,
	Repulsive
}
