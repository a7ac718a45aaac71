/// <summary>
/// A grid position: X is the column, Y the row. Compared by value; default(XY) is (0, 0).
/// </summary>
public struct XY
{
	public int X;
	public int Y;

	public XY(int x, int y)
	{
		X = x;
		Y = y;
	}

	public static bool operator ==(XY a, XY b)
	{
		return a.X == b.X && a.Y == b.Y;
	}

	public static bool operator !=(XY a, XY b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is XY && this == (XY)obj;
	}

	public override int GetHashCode()
	{
		return X * 31 + Y;
	}

	public override string ToString()
	{
		return "(" + X + ", " + Y + ")";
	}
}
