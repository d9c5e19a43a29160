using Timer = System.Timers.Timer;

namespace DorviDor
{
    partial class DorviDor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DorviDor));
            this.button_Start = new System.Windows.Forms.Button();
            this.groupBoxScriptsEditor = new System.Windows.Forms.GroupBox();
            this.tabControl_Scripts = new System.Windows.Forms.TabControl();
            this.contextMenuStrip_RichTextCommand = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allCharactersToUpperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runScriptFromHereToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.richTextBox_CommandEditor = new System.Windows.Forms.RichTextBox();
            this.richTextBox_LineNumbers = new System.Windows.Forms.RichTextBox();
            this.groupBox_CommandResults = new System.Windows.Forms.GroupBox();
            this.richTextBox_CommandResults = new System.Windows.Forms.RichTextBox();
            this.contextMenuStrip_CommandStatus = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.button_Abort = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox_Scriptexecution = new System.Windows.Forms.GroupBox();
            this.button4 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.groupBox_CommandStatus = new System.Windows.Forms.GroupBox();
            this.groupBox_Parsing = new System.Windows.Forms.GroupBox();
            this.button_Debug = new System.Windows.Forms.Button();
            this.textBox_ParsingMessage = new System.Windows.Forms.TextBox();
            this.buttonParse = new System.Windows.Forms.Button();
            this.checkBox_CheckSyntax = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.statusStrip_Main = new System.Windows.Forms.StatusStrip();
            this.checkBox_LogToFile = new System.Windows.Forms.CheckBox();
            this.groupBoxScriptsEditor.SuspendLayout();
            this.tabControl_Scripts.SuspendLayout();
            this.contextMenuStrip_RichTextCommand.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox_CommandResults.SuspendLayout();
            this.contextMenuStrip_CommandStatus.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox_Scriptexecution.SuspendLayout();
            this.groupBox_Parsing.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_Start
            // 
            this.button_Start.Location = new System.Drawing.Point(16, 25);
            this.button_Start.Name = "button_Start";
            this.button_Start.Size = new System.Drawing.Size(75, 23);
            this.button_Start.TabIndex = 0;
            this.button_Start.Text = "Start programming";
            this.button_Start.UseVisualStyleBackColor = true;
            this.button_Start.Click += new System.EventHandler(this.button1_Click);
            // 
            // groupBoxScriptsEditor
            // 
            this.groupBoxScriptsEditor.Controls.Add(this.tabControl_Scripts);
            this.groupBoxScriptsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxScriptsEditor.Location = new System.Drawing.Point(0, 0);
            this.groupBoxScriptsEditor.Name = "groupBoxScriptsEditor";
            this.groupBoxScriptsEditor.Size = new System.Drawing.Size(576, 645);
            this.groupBoxScriptsEditor.TabIndex = 1;
            this.groupBoxScriptsEditor.TabStop = false;
            this.groupBoxScriptsEditor.Text = "Script";
            // 
            // tabControl_Scripts
            // 
            this.tabControl_Scripts.ContextMenuStrip = this.contextMenuStrip_RichTextCommand;
            this.tabControl_Scripts.Controls.Add(this.tabPage1);
            this.tabControl_Scripts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_Scripts.Location = new System.Drawing.Point(3, 16);
            this.tabControl_Scripts.Name = "tabControl_Scripts";
            this.tabControl_Scripts.SelectedIndex = 0;
            this.tabControl_Scripts.Size = new System.Drawing.Size(570, 626);
            this.tabControl_Scripts.TabIndex = 2;
            this.tabControl_Scripts.SelectedIndexChanged += new System.EventHandler(this.tabControl_Scripts_SelectedIndexChanged);
            // 
            // contextMenuStrip_RichTextCommand
            // 
            this.contextMenuStrip_RichTextCommand.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.allCharactersToUpperToolStripMenuItem,
            this.newScriptToolStripMenuItem,
            this.closeScriptToolStripMenuItem,
            this.runScriptFromHereToolStripMenuItem});
            this.contextMenuStrip_RichTextCommand.Name = "contextMenuStrip_RichTextCommand";
            this.contextMenuStrip_RichTextCommand.Size = new System.Drawing.Size(194, 136);
            this.contextMenuStrip_RichTextCommand.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_RichTextCommand_Opening);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.saveAsToolStripMenuItem.Text = "Save as";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // allCharactersToUpperToolStripMenuItem
            // 
            this.allCharactersToUpperToolStripMenuItem.Name = "allCharactersToUpperToolStripMenuItem";
            this.allCharactersToUpperToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.allCharactersToUpperToolStripMenuItem.Text = "All characters to upper";
            this.allCharactersToUpperToolStripMenuItem.Click += new System.EventHandler(this.allCharactersToUpperToolStripMenuItem_Click);
            // 
            // newScriptToolStripMenuItem
            // 
            this.newScriptToolStripMenuItem.Name = "newScriptToolStripMenuItem";
            this.newScriptToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.newScriptToolStripMenuItem.Text = "New script";
            this.newScriptToolStripMenuItem.Click += new System.EventHandler(this.newScriptToolStripMenuItem_Click);
            // 
            // closeScriptToolStripMenuItem
            // 
            this.closeScriptToolStripMenuItem.Name = "closeScriptToolStripMenuItem";
            this.closeScriptToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.closeScriptToolStripMenuItem.Text = "Close script";
            this.closeScriptToolStripMenuItem.Click += new System.EventHandler(this.closeScriptToolStripMenuItem_Click);
            // 
            // runScriptFromHereToolStripMenuItem
            // 
            this.runScriptFromHereToolStripMenuItem.Name = "runScriptFromHereToolStripMenuItem";
            this.runScriptFromHereToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.runScriptFromHereToolStripMenuItem.Text = "Run script from here";
            this.runScriptFromHereToolStripMenuItem.Click += new System.EventHandler(this.runScriptFromHereToolStripMenuItem_Click);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.richTextBox_CommandEditor);
            this.tabPage1.Controls.Add(this.richTextBox_LineNumbers);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(562, 600);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // richTextBox_CommandEditor
            // 
            this.richTextBox_CommandEditor.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox_CommandEditor.ContextMenuStrip = this.contextMenuStrip_RichTextCommand;
            this.richTextBox_CommandEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox_CommandEditor.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox_CommandEditor.Location = new System.Drawing.Point(63, 3);
            this.richTextBox_CommandEditor.Name = "richTextBox_CommandEditor";
            this.richTextBox_CommandEditor.Size = new System.Drawing.Size(496, 594);
            this.richTextBox_CommandEditor.TabIndex = 0;
            this.richTextBox_CommandEditor.Text = "";
            this.richTextBox_CommandEditor.TextChanged += new System.EventHandler(this.richTextBox_Command_TextChanged);
            this.richTextBox_CommandEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextBox_Command_KeyDown);
            this.richTextBox_CommandEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.richTextBox_Command_KeyPress);
            this.richTextBox_CommandEditor.VScroll += new System.EventHandler(this.richTextBox_Command_VScroll);
            // 
            // richTextBox_LineNumbers
            // 
            this.richTextBox_LineNumbers.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.richTextBox_LineNumbers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox_LineNumbers.Dock = System.Windows.Forms.DockStyle.Left;
            this.richTextBox_LineNumbers.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox_LineNumbers.Location = new System.Drawing.Point(3, 3);
            this.richTextBox_LineNumbers.Name = "richTextBox_LineNumbers";
            this.richTextBox_LineNumbers.ReadOnly = true;
            this.richTextBox_LineNumbers.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextBox_LineNumbers.Size = new System.Drawing.Size(60, 594);
            this.richTextBox_LineNumbers.TabIndex = 1;
            this.richTextBox_LineNumbers.Text = "";
            // 
            // groupBox_CommandResults
            // 
            this.groupBox_CommandResults.Controls.Add(this.richTextBox_CommandResults);
            this.groupBox_CommandResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_CommandResults.Location = new System.Drawing.Point(0, 0);
            this.groupBox_CommandResults.Name = "groupBox_CommandResults";
            this.groupBox_CommandResults.Size = new System.Drawing.Size(554, 645);
            this.groupBox_CommandResults.TabIndex = 2;
            this.groupBox_CommandResults.TabStop = false;
            this.groupBox_CommandResults.Text = "CommandResults";
            // 
            // richTextBox_CommandResults
            // 
            this.richTextBox_CommandResults.ContextMenuStrip = this.contextMenuStrip_CommandStatus;
            this.richTextBox_CommandResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox_CommandResults.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox_CommandResults.Location = new System.Drawing.Point(3, 16);
            this.richTextBox_CommandResults.Name = "richTextBox_CommandResults";
            this.richTextBox_CommandResults.Size = new System.Drawing.Size(548, 626);
            this.richTextBox_CommandResults.TabIndex = 0;
            this.richTextBox_CommandResults.Text = "";
            this.richTextBox_CommandResults.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.richTextBox_CommandResults_PreviewKeyDown);
            this.richTextBox_CommandResults.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextBox_CommandResults_KeyDown);
            // 
            // contextMenuStrip_CommandStatus
            // 
            this.contextMenuStrip_CommandStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearToolStripMenuItem});
            this.contextMenuStrip_CommandStatus.Name = "contextMenuStrip_CommandStatus";
            this.contextMenuStrip_CommandStatus.Size = new System.Drawing.Size(102, 26);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // button_Abort
            // 
            this.button_Abort.Location = new System.Drawing.Point(16, 54);
            this.button_Abort.Name = "button_Abort";
            this.button_Abort.Size = new System.Drawing.Size(75, 23);
            this.button_Abort.TabIndex = 3;
            this.button_Abort.Text = "Abort";
            this.button_Abort.UseVisualStyleBackColor = true;
            this.button_Abort.Click += new System.EventHandler(this.button_Abort_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.groupBox_Scriptexecution);
            this.panel1.Controls.Add(this.button4);
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button3);
            this.panel1.Controls.Add(this.groupBox_CommandStatus);
            this.panel1.Controls.Add(this.groupBox_Parsing);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1134, 133);
            this.panel1.TabIndex = 4;
            // 
            // groupBox_Scriptexecution
            // 
            this.groupBox_Scriptexecution.Controls.Add(this.button_Start);
            this.groupBox_Scriptexecution.Controls.Add(this.button_Abort);
            this.groupBox_Scriptexecution.Location = new System.Drawing.Point(469, 3);
            this.groupBox_Scriptexecution.Name = "groupBox_Scriptexecution";
            this.groupBox_Scriptexecution.Size = new System.Drawing.Size(107, 124);
            this.groupBox_Scriptexecution.TabIndex = 10;
            this.groupBox_Scriptexecution.TabStop = false;
            this.groupBox_Scriptexecution.Text = "Script execution";
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(942, 78);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 8;
            this.button4.Text = "button4";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Visible = false;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(942, 20);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 7;
            this.button2.Text = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(942, 49);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 7;
            this.button3.Text = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Visible = false;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // groupBox_CommandStatus
            // 
            this.groupBox_CommandStatus.Location = new System.Drawing.Point(582, 3);
            this.groupBox_CommandStatus.Name = "groupBox_CommandStatus";
            this.groupBox_CommandStatus.Size = new System.Drawing.Size(540, 124);
            this.groupBox_CommandStatus.TabIndex = 9;
            this.groupBox_CommandStatus.TabStop = false;
            this.groupBox_CommandStatus.Text = "Command Status";
            this.groupBox_CommandStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox_CommandStatus_Paint);
            // 
            // groupBox_Parsing
            // 
            this.groupBox_Parsing.Controls.Add(this.checkBox_LogToFile);
            this.groupBox_Parsing.Controls.Add(this.button_Debug);
            this.groupBox_Parsing.Controls.Add(this.textBox_ParsingMessage);
            this.groupBox_Parsing.Controls.Add(this.buttonParse);
            this.groupBox_Parsing.Controls.Add(this.checkBox_CheckSyntax);
            this.groupBox_Parsing.Location = new System.Drawing.Point(3, 3);
            this.groupBox_Parsing.Name = "groupBox_Parsing";
            this.groupBox_Parsing.Size = new System.Drawing.Size(460, 124);
            this.groupBox_Parsing.TabIndex = 6;
            this.groupBox_Parsing.TabStop = false;
            this.groupBox_Parsing.Text = "Parsing";
            // 
            // button_Debug
            // 
            this.button_Debug.Location = new System.Drawing.Point(271, 17);
            this.button_Debug.Name = "button_Debug";
            this.button_Debug.Size = new System.Drawing.Size(75, 23);
            this.button_Debug.TabIndex = 7;
            this.button_Debug.Text = "Debug";
            this.button_Debug.UseVisualStyleBackColor = true;
            this.button_Debug.Visible = false;
            this.button_Debug.Click += new System.EventHandler(this.button_Debug_Click);
            // 
            // textBox_ParsingMessage
            // 
            this.textBox_ParsingMessage.AcceptsReturn = true;
            this.textBox_ParsingMessage.Location = new System.Drawing.Point(6, 46);
            this.textBox_ParsingMessage.Multiline = true;
            this.textBox_ParsingMessage.Name = "textBox_ParsingMessage";
            this.textBox_ParsingMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_ParsingMessage.Size = new System.Drawing.Size(448, 58);
            this.textBox_ParsingMessage.TabIndex = 6;
            // 
            // buttonParse
            // 
            this.buttonParse.Location = new System.Drawing.Point(6, 19);
            this.buttonParse.Name = "buttonParse";
            this.buttonParse.Size = new System.Drawing.Size(75, 23);
            this.buttonParse.TabIndex = 4;
            this.buttonParse.Text = "Parse";
            this.buttonParse.UseVisualStyleBackColor = true;
            this.buttonParse.Click += new System.EventHandler(this.buttonParse_Click);
            // 
            // checkBox_CheckSyntax
            // 
            this.checkBox_CheckSyntax.AutoSize = true;
            this.checkBox_CheckSyntax.Checked = true;
            this.checkBox_CheckSyntax.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_CheckSyntax.Location = new System.Drawing.Point(96, 23);
            this.checkBox_CheckSyntax.Name = "checkBox_CheckSyntax";
            this.checkBox_CheckSyntax.Size = new System.Drawing.Size(150, 17);
            this.checkBox_CheckSyntax.TabIndex = 5;
            this.checkBox_CheckSyntax.Text = "Check syntax while writing";
            this.checkBox_CheckSyntax.UseVisualStyleBackColor = true;
            this.checkBox_CheckSyntax.CheckedChanged += new System.EventHandler(this.checkBox_CheckSyntax_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 133);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1134, 645);
            this.panel2.TabIndex = 5;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitContainer1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1134, 645);
            this.panel3.TabIndex = 3;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxScriptsEditor);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox_CommandResults);
            this.splitContainer1.Size = new System.Drawing.Size(1134, 645);
            this.splitContainer1.SplitterDistance = 576;
            this.splitContainer1.TabIndex = 2;
            // 
            // statusStrip_Main
            // 
            this.statusStrip_Main.Location = new System.Drawing.Point(0, 778);
            this.statusStrip_Main.Name = "statusStrip_Main";
            this.statusStrip_Main.Size = new System.Drawing.Size(1134, 22);
            this.statusStrip_Main.TabIndex = 6;
            this.statusStrip_Main.Text = "statusStrip_Main";
            // 
            // checkBox_LogToFile
            // 
            this.checkBox_LogToFile.AutoSize = true;
            this.checkBox_LogToFile.Location = new System.Drawing.Point(363, 23);
            this.checkBox_LogToFile.Name = "checkBox_LogToFile";
            this.checkBox_LogToFile.Size = new System.Drawing.Size(72, 17);
            this.checkBox_LogToFile.TabIndex = 8;
            this.checkBox_LogToFile.Text = "Log to file";
            this.checkBox_LogToFile.UseVisualStyleBackColor = true;
            // 
            // DorviDor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1134, 800);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip_Main);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(1100, 800);
            this.Name = "DorviDor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Calrevel Programmer 2010";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DorviDor_KeyDown);
            this.Move += new System.EventHandler(this.DorviDor_Move);
            this.groupBoxScriptsEditor.ResumeLayout(false);
            this.tabControl_Scripts.ResumeLayout(false);
            this.contextMenuStrip_RichTextCommand.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox_CommandResults.ResumeLayout(false);
            this.contextMenuStrip_CommandStatus.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox_Scriptexecution.ResumeLayout(false);
            this.groupBox_Parsing.ResumeLayout(false);
            this.groupBox_Parsing.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.StatusStrip statusStrip_Main;
        private System.Windows.Forms.GroupBox groupBox_CommandStatus;
        private System.Windows.Forms.GroupBox groupBox_Scriptexecution;
        private System.Windows.Forms.ToolStripMenuItem allCharactersToUpperToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl_Scripts;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ToolStripMenuItem newScriptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeScriptToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripMenuItem runScriptFromHereToolStripMenuItem;
        private System.Windows.Forms.CheckBox checkBox_LogToFile;
    }
}
