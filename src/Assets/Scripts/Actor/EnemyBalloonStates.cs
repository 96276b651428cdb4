namespace EnemyBalloonStatus {
    /// <summary>
    /// States for a balloon enemy; this enum defines no transitions between them.
    /// </summary>
    public enum EnemyBalloonStates {
        Idle,
        Move,
        GotHit,
        Dead
    }
}
