// Stand-in (see Math.cs): the keys held in the program's windows, seen through a message filter.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Values are the Windows virtual-key codes, as in XNA.</summary>
    public enum Keys { Space = 32 }

    public struct KeyboardState
    {
        readonly HashSet<int> down;
        internal KeyboardState(HashSet<int> down) { this.down = new HashSet<int>(down); }
        public bool IsKeyDown(Keys key) { return down != null && down.Contains((int)key); }
    }

    public static class Keyboard
    {
        static readonly HashSet<int> down = new HashSet<int>();

        class Filter : IMessageFilter
        {
            const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105, WM_KILLFOCUS = 0x8;

            public bool PreFilterMessage(ref Message m)
            {
                lock (down)
                {
                    if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) down.Add((int)m.WParam & 0xFFFF);
                    else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP) down.Remove((int)m.WParam & 0xFFFF);
                    else if (m.Msg == WM_KILLFOCUS) down.Clear();
                }
                return false;
            }
        }

        static Keyboard()
        {
            // Only keys whose messages pass this thread's Windows Forms message loop are seen.
            Application.AddMessageFilter(new Filter());
        }

        public static KeyboardState GetState()
        {
            lock (down) return new KeyboardState(down);
        }
    }
}
