/*
 * Declares event handler signatures that pair a sender with command, file-selection, progress or
 * plain event arguments.
 */
using System;

namespace DorviDor
{
    public delegate void CommandResultEventHandler(object sender, ScriptCommandCompletedEventArgs e);

    public delegate void ExecutingCommandEventHandler(object sender, ExecutingCommandEventArgs e);

    public delegate void FileSelectionResultEventHandler(object sender, FileSelectionResultEventArgs e);

    /// <summary>
    /// Progress arguments come from the ZalraNo.Connection namespace.
    /// </summary>
    public delegate void PercentEventHandler(object sender, ZalraNo.Connection.PercentEventArgs e);

    public delegate void ReadingResponseEventHandler(object sender, EventArgs e);
}
