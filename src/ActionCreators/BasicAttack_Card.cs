/*
 * Card attacks keep the default attacker GUID of -1, so they produce GameActionCombat.
 */
using System;

namespace ActionCreators
{
  [Serializable]
  public class BasicAttack_Card : BasicAttack<BaseCard>
  {
    public BasicAttack_Card()
    {
    }
  }
}
