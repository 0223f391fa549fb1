namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Which controller motors vibrate.
    /// </summary>
    public enum VibrationMode
    {
        AllMotors, LeftMotor, RightMotor
    }
}
