/*
 * Types implement this to report whether their cheat menu should be drawn, and to draw it.
 */
namespace JALVIBEX.Cheats
{
    public interface ICheatMenuDrawer
    {
        bool DrawCheatMenu { get; }
        void CheatMenuDraw();
    }
}
