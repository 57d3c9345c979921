/// <summary>
/// A type that implements this compares itself with an arbitrary object and returns a bool.
/// </summary>
public interface IConfigCompare
{
	bool ConfigCompare(object obj);
}
