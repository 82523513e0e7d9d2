/// <summary>
/// Priority boost of the attackers in a battle. Nothing in the battle sets it.
/// </summary>
public class AttackerPriorityBoost
{
}
