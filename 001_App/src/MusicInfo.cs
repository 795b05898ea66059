/*
 * Serializable music track entry with fight and tutorial flags and allowed and disallowed location
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MusicInfo {
	public string Type;
	public bool IsFightMusic;
	public bool IsTutorial;
	public List<string> AllowLocations;
	public List<string> DisallowLocations;
}
