using System;
using System.Diagnostics;
using System.Windows.Forms;
namespace SC_Controller {
    /// <summary>
    /// Usage: First register by calling for instance:
    /// 
    /// Trace.Listeners.Add(new TextboxTraceListener(textBoxLog, "init"));
    /// 
    /// and then pass 'init' to the Log method:
    /// 
    /// Log.LogStuff("Here goes Log stuff", "init");
    /// 
    /// The data will of course be visible via this method:
    /// 
    /// Trace.Flush();
    /// Trace.Close();
    /// 
    /// </summary>
    public class TextboxTraceListener : System.Diagnostics.TextWriterTraceListener {
        /// <summary>
        /// Unlike the trace listener's own writers, this one writes to the TextBox directly, so
        /// tracing from a background thread touches the control off the UI thread.
        /// </summary>
        private TextBox textBox;
        /// <summary>
        /// With the empty category this listener takes only uncategorised output, and with any
        /// other category only messages carrying that category.
        /// </summary>
        private String category = String.Empty;
        public TextboxTraceListener(TextBox textBox) {
            this.textBox = textBox;
        }
        public TextboxTraceListener(TextBox textBox, String category) {
            this.textBox = textBox;
            this.category = category;
        }

        /// <summary>
        /// Text without a category reaches the box only when this listener has no category of its
        /// own.
        /// </summary>
        public override void Write(string message) {
            if (category.Equals(String.Empty)) {
                textBox.AppendText(message);
            }
        }

        public override void Write(string message, string category) {
            // This matches the argument, not the field; a null category from the caller throws
            // NullReferenceException here.
            if (category.Equals(this.category)) {
                // Messages written with a category get a ">" in front, so they stand out from
                // plain trace text.
                textBox.AppendText(">" + message);
            }
        }

        public override void WriteLine(string message) {
            if (category.Equals(String.Empty)) {
                textBox.AppendText(message + System.Environment.NewLine);
            }
        }

        public override void WriteLine(string message, string category) {
            if (category.Equals(this.category)) {
                textBox.AppendText(">" + message + System.Environment.NewLine);
            }
        }

    }
}
