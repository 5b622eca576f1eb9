// A set of 32 flags kept in one int (bit i = 1 << i), so that it can be stored in PlayerPrefs.
public class BitwiseFlag
{
	int flags;
	
	public void FromInt(int value)
	{
		flags = value;
	}
	
	public int ToInt()
	{
		return flags;
	}
	
	public bool this[int bit]
	{
		get { return (flags & (1 << bit)) != 0; }
		set
		{
			if(value)
				flags |= 1 << bit;
			else
				flags &= ~(1 << bit);
		}
	}
}
