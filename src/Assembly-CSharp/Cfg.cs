/*
 * Holds game-wide tuning constants in shared world units, plus a screen width derived from the
 * aspect ratio.
 */
using UnityEngine;

public static class Cfg {
	public const int ScreenUnitsHeight = 108;
	public const int HalfScreenUnitsHeight = ScreenUnitsHeight / 2;
	/// <summary>
	/// Computed once, when the class is first used, by scaling the fixed 108-unit height by the
	/// aspect ratio: 1920×1080 gives 192, so HalfScreenUnitsWidth is 96.
	/// </summary>
	public static int ScreenUnitsWidth = (int)(Screen.width * 1f / Screen.height * ScreenUnitsHeight);
	public static int HalfScreenUnitsWidth = (int)(ScreenUnitsWidth * 0.5f);
	public const int FormationSpace = 8;
	public const int MinPlaneSpace = 10;
	public const int FormationMinWidth = 12;
	public const int ActorSpace = 1;

	public const float GotHitValue = 40f;

	public const float ShootMaxSpeed = 500f;
	public const int ArrowHideDelayTime = 15;

	/// <summary>
	/// Units per second squared, used by the bonus physics.
	/// </summary>
	public const float Gravity = -100f;
	public const float ThrowingInitSpeed = 100f;

	public const float PlaneMiddleLine = 10f;

	public const float CollisionRatio = 0.15f;
	public const float PlaneImpactRatio = 1f;
	public const float PlaneWeight = 500f;
	public const float PlaneHitGroundDamage = 1000f;

	public const float RandomAttackMinRate = 0.8f;
	public const float RandomAttackMaxRate = 1.2f;
}
