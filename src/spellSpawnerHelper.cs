/*
 * Stores a spawn position name as a string, empty by default.
 */
using UnityEngine;

public class spellSpawnerHelper : MonoBehaviour 
{
	public string spawnPos = string.Empty;
	public spellSpawnerHelper(){}

}
