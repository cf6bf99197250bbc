/*
 * Lists player actions, with None meaning that no action is chosen.
 */
namespace MrAsghar2.UI
{
    public enum ActionType
    {
        Move,
        Attack,
        Scavenge,
        None
    }
}
