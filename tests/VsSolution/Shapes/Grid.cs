/*
 * A class nesting a private class, a struct with a field and an event, and a delegate.
 */
namespace Shapes
{
    public class Grid
    {
        private class Cell
        {
            double size = 2;
            const int Corners = 4;
        }
    }

    public struct Shelf
    {
        public int Width;
        public event System.EventHandler Moved;
    }

    public delegate void Resized(Shelf shelf);
}
