namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A level object whose state SaveLoad keeps per unique id: the component a UniqueId's
    /// GameStateEvent points at.
    /// </summary>
    public interface Saveable
    {
        int GetState();
        void SetState(int state);
    }
}
