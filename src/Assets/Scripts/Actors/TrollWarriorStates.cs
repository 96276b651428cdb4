/*
 * Eight TrollWarrior states; it has Run but no Chant or Release.
 */
namespace TrollWarriorStatus {
    public enum TrollWarriorStates {
        Create,
        Idle,
        Walk,
        Run,
        Attack,
        GotHit,
        Dead,
        GoBack
    }
}
