/// <summary>
/// Event data carrying one boolean flag, set at construction.
/// </summary>
public sealed class FlagEventArgs : System.EventArgs
{
	public bool Flag;

	public FlagEventArgs(bool flag)
	{
		Flag = flag;
	}
}
