/// <summary>
/// Stores one command as an enabled flag, a command kind and four int and four float slots that
/// each subclass maps to its own properties; ImportValue clones both arrays, so a copy never shares
/// them with its source.
/// </summary>
public class LimiteAuraCommandBase : LimitedAuraBase
{
	public bool enabled;
	public LimitedAuraBase.Command command;
	public int[] intValue = new int[4];
	public float[] floatValue = new float[4];

    public LimiteAuraCommandBase()
    {
    }

    public void CommandNone()
    {
        enabled = true;
        command = LimitedAuraBase.Command.None;
    }

    public void ImportValue(LimiteAuraCommandBase commandBase)
    {
        enabled = commandBase.enabled;
        command = commandBase.command;
        intValue = (int[])commandBase.intValue.Clone();
        floatValue = (float[])commandBase.floatValue.Clone();
    }
}
