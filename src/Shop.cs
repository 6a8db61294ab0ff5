/// <summary>
/// An empty singleton component that adds no members of its own.
/// </summary>
public class Shop : Singleton<Shop>
{
}
