// Stand-in for the Xbox One platform's XboxOneKeyCode: the controller buttons XboxOneInput takes; the code names none.
/// <summary>
/// Xbox One controller buttons, as XboxOneInput takes them. No button is named by the code.
/// </summary>
public enum XboxOneKeyCode
{
}
