/*
 * Holds settings for one map block; counter starts at float.MaxValue and tutorialPath starts
 * empty.
 */
using UnityEngine;

public class BlockInfo
{
	public float posX;
	public bool isStational;
	public bool isFinal;
	public bool isInHoles;
	public bool isTutorial;
	public float speed;
	public Block block;
	public float counter = float.MaxValue;
	public string tutorialPath = string.Empty;
}
