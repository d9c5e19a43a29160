using System;
using ZedGraph;
using SC_Controller.Utilities;
using System.Windows.Forms;
using System.Drawing;

namespace SC_Controller
{
    class TrendGraphs
    {
        public TrendGraphs()
        {
        }
    }

    /// <summary>
    /// Echoes trace output into a rich text box; the category-filtered overloads also write the
    /// message to the log.
    /// </summary>
    public class RichTextboxTraceListener : System.Diagnostics.TextWriterTraceListener
    {
        RichTextBox textBox;
        string category = String.Empty;
        Color color = Color.Black;
        public RichTextboxTraceListener(RichTextBox textBox) :
            base()
        {
            this.textBox = textBox;
        }

        public RichTextboxTraceListener(RichTextBox textBox, string category)
            : base()
        {
            this.textBox = textBox;
            this.category = category;
            // "I" draws black, "W" and "E" red; any other category keeps the default black.
            switch(category) {
                case "I":
                    color = Color.Black; break;
                case "W":
                case "E":
                    color = Color.Red; break;
            }
        }

        public override void Write(string message)
        {
            // The colour is set on the selection before appending so the new text takes it; the
            // helpers marshal calls onto the box's thread.
            SC_Controller.Utilities.InvokeHelper.SetSelectionColorRichTextBox(textBox, color);
            SC_Controller.Utilities.InvokeHelper.AppendTextRichTextBox(textBox, message);
            SC_Controller.Utilities.InvokeHelper.ScrollToCaret(textBox);
        }

        public override void Write(string message,string category)
        {
            // Only messages whose category matches this listener's exactly are shown and logged;
            // others are dropped silently.
            if (category.Equals(this.category))
            {
                SC_Controller.Utilities.InvokeHelper.SetSelectionColorRichTextBox(textBox, color);
                SC_Controller.Utilities.InvokeHelper.AppendTextRichTextBox(textBox, message);
                SC_Controller.Utilities.InvokeHelper.ScrollToCaret(textBox);

                ZalraNo.Utils.Logger.LogPackage(message);
            }
        }

        public override void WriteLine(string message)
        {
            SC_Controller.Utilities.InvokeHelper.SetSelectionColorRichTextBox(textBox, color);
            SC_Controller.Utilities.InvokeHelper.AppendTextRichTextBox(textBox, ">" + message + Environment.NewLine);
            SC_Controller.Utilities.InvokeHelper.ScrollToCaret(textBox);
        }

        public override void WriteLine(string message, string category)
        {
            if (category.Equals(this.category))
            {
                SC_Controller.Utilities.InvokeHelper.SetSelectionColorRichTextBox(textBox, color);
                SC_Controller.Utilities.InvokeHelper.AppendTextRichTextBox(textBox, ">" + message + Environment.NewLine);
                SC_Controller.Utilities.InvokeHelper.ScrollToCaret(textBox);

                ZalraNo.Utils.Logger.LogPackage(message);
            }
        }

    }
}
