/*
 * Logs each script command notification for the Main form and re-enables the form once a script
 * run ends. The handler tests the event flags in a fixed order, and the first flag that is true
 * decides which trace entry is written. Only completed or stopped runs reach the final
 * InvokeHelper.SetEnabledValue call. Dispose releases the components container before the base
 * form disposes itself.
 */
namespace SC_Controller
{
    using BoMetDac;
    using BoSC;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGauges.Win;
    using DorviDor;
    using ZalraNo.Utils;
    using SC.DomainEntities;
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using ZedGraph;

    public partial class Main : XtraForm
    {
        private void scripting_CommandResult(object sender, ScriptCommandCompletedEventArgs e)
        {
            Trace.WriteLine("********\r\nCommand: " + e.ScriptCommand + "\nMessage: " + e.Message, "I");
            // Only the ExecutionCompleted and ExecutionStopped branches set this, because those
            // are the two outcomes that end a run.
            bool allDone = false;
            object[] objArray1 = new object[] { "###LINE: ", e.ExecutionStoppedOnLine, "\nTAB: ", e.ExecutionStoppedOnTab };
            Trace.WriteLine(string.Concat(objArray1), "I");
            // Because of the order, a progress event is logged as a wait even if any later flag is
            // also set.
            if (e.ProgressEvent)
            {
                Trace.WriteLine("Waiting " + e.DataString + " seconds", "I");
            }
            else if (e.ExecutionCompleted)
            {
                allDone = true;
                Trace.WriteLine("------------------------------", "I");
                Trace.WriteLine("Script execution completed with no errors", "I");
            }
            else if (e.Parsing)
            {
                // A parse that returns "PARSE_OK" writes nothing; any other parse result writes a
                // line.
                if (e.ParseError != "PARSE_OK")
                {
                    Trace.WriteLine("Starting execution of command:  " + e.ScriptCommand, "I");
                }
            }
            else if (e.StartExecuting)
            {
                Trace.WriteLine("******************************" + Environment.NewLine, "I");
                Trace.WriteLine("Starting execution of command:  " + e.ScriptCommand, "I");
            }
            else if (e.ExecutionStopped)
            {
                allDone = true;
                // This is the only failure path that adds the stop marker and sets allDone.
                object[] objArray2 = new object[] { "Command failed: ", e.ScriptCommand, Environment.NewLine, e.Exception.ToString(), Environment.NewLine, Environment.NewLine, "### EXECUTION STOPPED ###" };
                Trace.WriteLine(string.Concat(objArray2), "W");
            }
            else if (e.Success)
            {
                if (!e.ScriptCommand.StartsWith("GETPQX1INFO"))
                {
                    e.ScriptCommand.StartsWith("GETCONFIGURATION");
                }
                Trace.WriteLine("Command succeeded:  " + e.ScriptCommand + Environment.NewLine, "I");
                // Every successful command except those starting with DOWNLOAD has its data
                // logged.
                if (!e.ScriptCommand.StartsWith("DOWNLOAD"))
                {
                    Trace.WriteLine("Data:\r\n" + e.DataString + "\r\n", "I");
                }
                // Data shorter than ten characters is logged a second time as a message. For
                // example, "OK" on a non-DOWNLOAD command appears twice. Null data skips this
                // step.
                if ((e.DataString != null) && (e.DataString.Length < 10))
                {
                    Trace.WriteLine("Message:\r\n" + e.DataString + "\r\n", "I");
                }
            }
            else if (e.Comment)
            {
                Trace.WriteLine(e.Message + "", "I");
            }
            else if (e.UnrecognizedCommand)
            {
                Trace.WriteLine("Unrecognized command: " + e.ScriptCommand, "I");
            }
            else
            {
                // An event with no matching flag is logged as a warning. It does not re-enable the
                // form.
                object[] objArray3 = new object[] { "Command failed: ", e.ScriptCommand, Environment.NewLine, e.Exception.ToString(), Environment.NewLine };
                Trace.WriteLine(string.Concat(objArray3), "W");
            }
            if (allDone)
            {
                InvokeHelper.SetEnabledValue(this, true);
            }
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases components, which can be null.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
