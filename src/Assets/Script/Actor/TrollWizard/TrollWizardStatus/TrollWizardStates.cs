/*
 * Nine TrollWizard states, Create through GoBack, including Chant and Release.
 */
namespace TrollWizardStatus
{
    public enum TrollWizardStates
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
