/*
 * The same nine states, in the same order, as TrollWizardStates.
 */
namespace OrgeWizardStatus
{
    public enum OrgeWizardStates
    {
        Create,
        Idle,
        Walk,
        Attack,
        Chant,
        Release,
        GotHit,
        Dead,
        GoBack
    }
}
