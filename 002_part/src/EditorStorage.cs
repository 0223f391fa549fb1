/// <summary>
/// A plain class with no members. It is not a Unity component.
/// </summary>
public class EditorStorage
{
}
