/// <summary>
/// Xbox One controller buttons, as XboxOneInput takes them. No button is named by the code.
/// </summary>
public enum XboxOneKeyCode
{
}
