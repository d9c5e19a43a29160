using System;

namespace DorviDor
{
    /// <summary>
    /// Tells listeners which script line, in which editor tab, the engine is about to run.
    /// </summary>
    public class ExecutingCommandEventArgs : EventArgs
    {
        private int line;
        public int Line
        {
            get { return line; }
            set { line = value; }
        }

        private int tab;
        public int Tab
        {
            get { return tab; }
            set { tab = value; }
        }
    }
}
