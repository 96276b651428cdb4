/// <summary>
/// Two states for a buff icon: Working or Unused.
/// </summary>
public enum BuffIconStates
{
    Working,
    Unused,
}
