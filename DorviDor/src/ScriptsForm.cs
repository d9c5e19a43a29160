/*
 * Lists the .mps script files under a chosen folder as a tree and previews the selected script.
 * The user can open, run, rename or delete a script, edit it in Wordpad, or toggle its read-only
 * attribute. File nodes carry their full path in Tag and folder nodes carry null, and most
 * handlers tell the two apart by that Tag. UpdateTreeView rebuilds the whole tree from
 * ScriptFolder through AddDirectoryAndFilesToTreeview and CollapseFolders, and it runs again after
 * each change on disk. Loading hands the file text to the owning DorviDor through NewScript and
 * Parse, and then this form hides itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace DorviDor
{
    public class ScriptsForm : Form
    {
        public delegate void ChangeControlTextDelegate(String text,Control ctrl);
        private TextBox m_RenameTextBox=new TextBox();
        private const string READ_ONLY = "(R)_";
        /// <summary>
        /// Defaults to the application's startup folder. The constructor builds the tree from it
        /// straight away.
        /// </summary>
        private string scriptFolder = Application.StartupPath;
        /// <summary>
        /// This field hides Form's Parent property inside this class, so Parent here always means
        /// the owning DorviDor.
        /// </summary>
        DorviDor Parent;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.GroupBox groupBox_Scripts;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_TreeView;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Panel panel_Controls;
        private System.Windows.Forms.Button button_ChangeScriptsFolder;
        public System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setReadonlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem runScriptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem runAsSubscriptToolStripMenuItem;

        public ScriptsForm(DorviDor parent)
        {
            Parent = parent;

            InitializeComponent();
            UpdateTreeView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// KeyPreview lets ScriptsForm_KeyDown receive F5 even when the tree or the text box has
        /// focus. LabelEdit on the tree enables renaming through treeView1_AfterLabelEdit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.groupBox_Scripts = new System.Windows.Forms.GroupBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.contextMenuStrip_TreeView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setReadonlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel_Controls = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.button_ChangeScriptsFolder = new System.Windows.Forms.Button();
            this.runAsSubscriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox_Scripts.SuspendLayout();
            this.contextMenuStrip_TreeView.SuspendLayout();
            this.panel_Controls.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeView1.LabelEdit = true;
            this.treeView1.Location = new System.Drawing.Point(3, 16);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(316, 624);
            this.treeView1.TabIndex = 0;
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseClick);
            this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
            this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_BeforeLabelEdit);
            // 
            // groupBox_Scripts
            // 
            this.groupBox_Scripts.Controls.Add(this.richTextBox1);
            this.groupBox_Scripts.Controls.Add(this.treeView1);
            this.groupBox_Scripts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_Scripts.Location = new System.Drawing.Point(0, 86);
            this.groupBox_Scripts.Name = "groupBox_Scripts";
            this.groupBox_Scripts.Size = new System.Drawing.Size(739, 643);
            this.groupBox_Scripts.TabIndex = 2;
            this.groupBox_Scripts.TabStop = false;
            this.groupBox_Scripts.Text = "Scripts";
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(319, 16);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(417, 624);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            // 
            // contextMenuStrip_TreeView
            // 
            this.contextMenuStrip_TreeView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.setReadonlyToolStripMenuItem,
            this.runScriptToolStripMenuItem,
            this.runAsSubscriptToolStripMenuItem});
            this.contextMenuStrip_TreeView.Name = "contextMenuStrip_TreeView";
            this.contextMenuStrip_TreeView.Size = new System.Drawing.Size(165, 136);
            this.contextMenuStrip_TreeView.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_TreeView_Opening);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // setReadonlyToolStripMenuItem
            // 
            this.setReadonlyToolStripMenuItem.Name = "setReadonlyToolStripMenuItem";
            this.setReadonlyToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.setReadonlyToolStripMenuItem.Text = "Read-only";
            this.setReadonlyToolStripMenuItem.Click += new System.EventHandler(this.setReadonlyToolStripMenuItem_Click);
            // 
            // runScriptToolStripMenuItem
            // 
            this.runScriptToolStripMenuItem.Name = "runScriptToolStripMenuItem";
            this.runScriptToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.runScriptToolStripMenuItem.Text = "Run script!";
            this.runScriptToolStripMenuItem.Click += new System.EventHandler(this.runScriptToolStripMenuItem_Click);
            // 
            // panel_Controls
            // 
            this.panel_Controls.Controls.Add(this.label1);
            this.panel_Controls.Controls.Add(this.button_ChangeScriptsFolder);
            this.panel_Controls.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Controls.Location = new System.Drawing.Point(0, 0);
            this.panel_Controls.Name = "panel_Controls";
            this.panel_Controls.Size = new System.Drawing.Size(739, 86);
            this.panel_Controls.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Script folder:";
            // 
            // button_ChangeScriptsFolder
            // 
            this.button_ChangeScriptsFolder.Location = new System.Drawing.Point(12, 36);
            this.button_ChangeScriptsFolder.Name = "button_ChangeScriptsFolder";
            this.button_ChangeScriptsFolder.Size = new System.Drawing.Size(132, 23);
            this.button_ChangeScriptsFolder.TabIndex = 0;
            this.button_ChangeScriptsFolder.Text = "Change scripts folder";
            this.button_ChangeScriptsFolder.UseVisualStyleBackColor = true;
            this.button_ChangeScriptsFolder.Click += new System.EventHandler(this.button_ChangeScriptsFolder_Click);
            // 
            // runAsSubscriptToolStripMenuItem
            // 
            this.runAsSubscriptToolStripMenuItem.Name = "runAsSubscriptToolStripMenuItem";
            this.runAsSubscriptToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.runAsSubscriptToolStripMenuItem.Text = "Run as subscript";
            this.runAsSubscriptToolStripMenuItem.Click += new System.EventHandler(this.runAsSubscriptToolStripMenuItem_Click);
            // 
            // ScriptsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(739, 729);
            this.Controls.Add(this.groupBox_Scripts);
            this.Controls.Add(this.panel_Controls);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "ScriptsForm";
            this.Text = "Scripts";
            this.TopMost = true;
            this.MouseEnter += new System.EventHandler(this.ScriptsForm_MouseEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ScriptsForm_KeyDown);
            this.groupBox_Scripts.ResumeLayout(false);
            this.contextMenuStrip_TreeView.ResumeLayout(false);
            this.panel_Controls.ResumeLayout(false);
            this.panel_Controls.PerformLayout();
            this.ResumeLayout(false);

        }

        public void UpdateTreeView()
        {
            try
            {
                
                
                // The tree is rebuilt from scratch, so the previous selection and expansion state
                // is lost.
                this.treeView1.Nodes.Clear();
                // Add a root directory node.
                AddDirectoryAndFilesToTreeview(null, ScriptFolder);
                treeView1.ExpandAll();
                // After everything is expanded, folders whose names contain OLD in any letter case
                // are folded back.
                CollapseFolders(null, "OLD");
                // With an empty tree Nodes[0] throws, and the catch leaves nothing selected.
                try
                {
                    treeView1.SelectedNode = treeView1.Nodes[0];
                    PreviewScript(treeView1.Nodes[0]);
                }
                catch { }
            }
            catch { }
            
        }

        /// <summary>
        /// Recurses through all nodes below parent, or through the whole tree when parent is null,
        /// and collapses each node whose uppercased text contains p, so p must be uppercase. For
        /// example, a folder named Golden becomes GOLDEN, contains OLD and is collapsed.
        /// </summary>
        private void CollapseFolders(TreeNode parent, string p)
        {
            TreeNodeCollection tnc = null;
            if (parent == null)
            {
                tnc = treeView1.Nodes;
            }
            else
            {
                tnc = parent.Nodes;
            }
            String text;
            foreach (TreeNode tn in tnc)
            {
                tn.Name.ToUpper();
                text = tn.Text.ToUpper();
                if (text.Contains(p))
                {
                    tn.Collapse();
                }
                if (tn.Nodes.Count > 0)
                {
                    CollapseFolders(tn,p);
                }
            }
        }

        public String ScriptFolder
        {
            get { return scriptFolder; }
            // Setting this does not rebuild the tree; call UpdateTreeView afterwards.
            set { scriptFolder = value; }
        }

        /// <summary>
        /// Adds a node for the directory with its script files and
        /// subdirectories; the node is removed again if no script is found.
        /// </summary>
        /// <param name="ParentNode">The node to attach it to.</param>
        /// <param name="dir">The directory to use.</param>
        public Boolean AddDirectoryAndFilesToTreeview(TreeNode ParentNode, string dir)
        {
            Boolean FileFound = false;
            String[] splitpath;
            TreeNode NewNode;
            try
            {
                // The node label is the text after the last backslash. C:\Scripts\Tools gives
                // Tools, while a path that ends in a backslash gives an empty label.
                splitpath = dir.Split('\\');
                NewNode = new TreeNode();
                if (ParentNode == null)
                {
                    NewNode = treeView1.Nodes.Add(splitpath[splitpath.Count() - 1]);
                }
                else
                {
                    NewNode = ParentNode.Nodes.Add(splitpath[splitpath.Count() - 1]);
                }
                NewNode.Tag = null;
                // Get the script files in the directory.
                String[] files = System.IO.Directory.GetFiles(dir,"*.mps");
                foreach (string file in files)
                {
                    String[] splitfile = file.Split('\\');
                    String prefix = "";

                    TreeNode TNFile = new TreeNode(prefix + splitfile[splitfile.Count() - 1]);
                    // The full path in Tag marks this node as a script file; folder nodes keep a
                    // null Tag.
                    TNFile.Tag=file;
                    try
                    {
                        // Read-only files get the grey Control background and writable ones get
                        // white. If the attributes cannot be read, the node keeps its default
                        // colour.
                        Boolean isReadOnly = ((File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
                        if (isReadOnly)
                        {
                            TNFile.BackColor = System.Drawing.SystemColors.Control; ;
                        }
                        else
                        {
                            TNFile.BackColor = System.Drawing.Color.White;
                        }
                    }
                    catch
                    {
                    }
                    NewNode.Nodes.Add(TNFile);
                    FileFound = true;
                }
                // Get the folders.
                string[] strDirs = System.IO.Directory.GetDirectories(dir);

                // Get the subdirectories if there are any.
                if (strDirs.Length > 0)
                {
                    // Loop through, calling this method for each sub folder.
                    foreach (string directory in strDirs)
                    {
                        // A folder counts as found if any subfolder at any depth holds a script.
                        if (AddDirectoryAndFilesToTreeview(NewNode, directory))
                        {
                            FileFound = true;
                        }
                    }
                }
                // Folders with no script anywhere beneath them are removed, so the tree shows only
                // branches that lead to scripts.
                if (!FileFound)
                {
                    if (ParentNode == null)
                    {
                        treeView1.Nodes.Remove(NewNode);
                    }
                    else
                    {
                        ParentNode.Nodes.Remove(NewNode);
                    }
                }
                return FileFound;
            }
            catch
            {
                // Any exception, such as a folder that cannot be listed, reports to the caller
                // that no script was found.
                return false;
            }

        }
        private void ScriptsForm_MouseEnter(object sender, EventArgs e)
        {
            
        }
        private delegate void ChangeOpacityDelegate(double value);
        private void ChangeOpacity(double value)
        {
            // Uses Invoke rather than BeginInvoke, so a background caller waits until the opacity
            // has been applied.
            if (this.InvokeRequired)
            {
                ChangeOpacityDelegate d = new ChangeOpacityDelegate(ChangeOpacity);
                this.Invoke(d, new object[] { value });
            }
            else
            {
                Opacity = value;
            }
        }
        public void ChangeControlText(String text, Control ctrl)
        {
            if (this.InvokeRequired)
            {
                ChangeControlTextDelegate d = new ChangeControlTextDelegate(ChangeControlText);
                this.BeginInvoke(d, new object[] { text, ctrl });
            }
            else
            {
                // The label prefix is added here, so callers pass only the folder path.
                ctrl.Text = "Scripts folder: " + text;
            }
        }

        private void treeView1_MouseLeave(object sender, EventArgs e)
        {
        }

        private void listView1_MouseLeave(object sender, EventArgs e)
        {
        }

        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode tn = e.Node;
            LoadScriptInMainWindow(tn);
        }

        private void LoadScriptInMainWindow(TreeNode tn)
        {
            // Nodes with children are folders and are ignored; the Tag check also skips any folder
            // node without children.
            if (tn.Nodes.Count == 0)
            {
                try
                {
                    if (tn.Tag != null)
                    {
                        StreamReader sr = new StreamReader((String)tn.Tag);
                        String script = sr.ReadToEnd();
                        // The owning form receives the script text and its path and parses it, and
                        // then this window hides.
                        Parent.NewScript(script, (String)tn.Tag);
                        Parent.Parse();
                        sr.Close();
                        this.Hide();
                    }
                }
                catch (Exception ex)
                {
                    // Errors from reading or parsing are shown in full, and the form stays open.
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is cancelled and the form is only hidden, so the same instance and its tree
            // can be shown again.
            this.Hide();
            e.Cancel = true;
        }

        private void treeView1_MouseUp(object sender, MouseEventArgs e)
        {
            // The node is found from the current cursor position. It is selected explicitly
            // because a right-click alone does not change a TreeView's selection.
            Point p = treeView1.PointToClient(new Point(Cursor.Position.X, Cursor.Position.Y));
            TreeNode tn= treeView1.GetNodeAt(p);
            treeView1.SelectedNode = tn;
            try
            {
                // Only script nodes get the menu. On empty space tn is null, so the Tag access
                // throws and the catch ends the handler without showing a menu.
                if(tn.Tag!=null){
            if (e.Button == MouseButtons.Right)
            {
                
                if (treeView1.SelectedNode != null)
                {
                    
                    contextMenuStrip_TreeView.Show(treeView1,e.Location);
                }
            }
                }
            }
            catch
            {
            }
        }

        private void treeView1_MouseClick(object sender, MouseEventArgs e)
        {
            Point p = treeView1.PointToClient(new Point(Cursor.Position.X, Cursor.Position.Y));
            TreeNode tn = treeView1.GetNodeAt(p);
            // The preview happens here and again in AfterSelect. A click on empty space passes
            // null, which the catch in PreviewScript absorbs.
            PreviewScript(tn);
        }
        private void PreviewScript(TreeNode tn)
        {
            try
            {
                if (tn.Tag != null)
                {
                    // The preview follows the file's read-only attribute: read-only scripts are
                    // shown in grey and cannot be edited in the text box.
                    Boolean isReadOnly = ((File.GetAttributes((String)tn.Tag) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
                    if (isReadOnly)
                    {
                        richTextBox1.ReadOnly = true;
                        richTextBox1.BackColor = System.Drawing.SystemColors.Control;
                    }
                    else
                    {
                        richTextBox1.ReadOnly = false;
                        richTextBox1.BackColor = System.Drawing.Color.White;
                    }
                    // The whole file is read into the preview; if reading fails, the catch leaves
                    // the previous preview text in place.
                    StreamReader sr = new StreamReader((String)tn.Tag);
                    string text = sr.ReadToEnd();
                    sr.Close();
                    richTextBox1.Text = text;
                }
            }
            catch
            {
            }   
        }

        private void ScriptsForm_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 scans the scripts folder again.
            if (e.KeyCode.Equals(Keys.F5))
            {
                UpdateTreeView();
            }
        }

        private void button_ChangeScriptsFolder_Click(object sender, EventArgs e)
        {
            // The owning form chooses the new folder, and the tree is then rebuilt from
            // ScriptFolder.
            Parent.BrowseForScriptFolder();
            UpdateTreeView();
            
        }

        private void contextMenuStrip_TreeView_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                TreeNode tn = treeView1.SelectedNode;
                if (treeView1.SelectedNode.Tag != null)
                {
                    // The check mark is read from the file on disk each time the menu opens, and
                    // setReadonlyToolStripMenuItem_Click relies on it to decide which way to
                    // toggle.
                    Boolean isReadOnly = ((File.GetAttributes((String)treeView1.SelectedNode.Tag) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
                    if (isReadOnly)
                    {
                        setReadonlyToolStripMenuItem.Checked = true;
                    }
                    else
                    {
                        setReadonlyToolStripMenuItem.Checked = false;
                    }
                }
                
            }
            catch { }
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                TreeNode tn = treeView1.SelectedNode;
                if (treeView1.SelectedNode.Tag != null)
                {
                    // The path is quoted so that a path with spaces reaches Wordpad as one
                    // argument.
                    p.StartInfo.Arguments = "\"" + (String)tn.Tag + "\"";
                    p.StartInfo.FileName = "Wordpad.exe";
                    p.Start();
                }
            }
            catch { }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode tn = treeView1.SelectedNode;
                if (treeView1.SelectedNode.Tag != null)
                {
                    // No is the default button, so pressing Enter does not delete the script.
                    DialogResult result = MessageBox.Show(this, "Do you want to delete tee script: "+treeView1.SelectedNode.Text, "Delete script?",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (result.Equals(DialogResult.Yes))
                    {
                        // The tree is rebuilt after a delete; a failed delete is swallowed and the
                        // tree stays as it was.
                        File.Delete((String)treeView1.SelectedNode.Tag);
                        UpdateTreeView();
                    }
                }
            }
            catch { }
        }

        private void setReadonlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                String file = (String)treeView1.SelectedNode.Tag;
                TreeNode tn = treeView1.SelectedNode;
                if (treeView1.SelectedNode.Tag != null)
                {
                    // Checked holds the state read when the menu opened: checked clears the
                    // ReadOnly bit and unchecked sets it. The bit mask keeps all other attributes
                    // as they were.
                    if (setReadonlyToolStripMenuItem.Checked)
                    {
                        File.SetAttributes(file, File.GetAttributes(file) & ~FileAttributes.ReadOnly);
                        setReadonlyToolStripMenuItem.Checked = false;
                        // Node and preview colours are updated in place instead of rebuilding the
                        // tree.
                        treeView1.SelectedNode.BackColor = System.Drawing.Color.White;
                        richTextBox1.ReadOnly = false;
                        richTextBox1.BackColor = System.Drawing.Color.White;
                    }
                    else
                    {
                        File.SetAttributes(file, File.GetAttributes(file) | FileAttributes.ReadOnly);
                        setReadonlyToolStripMenuItem.Checked = true;
                        treeView1.SelectedNode.BackColor = System.Drawing.SystemColors.Control;
                        richTextBox1.ReadOnly = true;
                        richTextBox1.BackColor = System.Drawing.SystemColors.Control;
                    }
                }
            }
            catch { }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode tn = treeView1.SelectedNode;
            // Selecting a folder node clears the preview.
            if (tn.Tag == null)
            {
                richTextBox1.Text = "";
                return;
            }
            PreviewScript(tn);
        }

        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {

            // Label is null when the edit ends without a change, and then nothing happens.
            if (e.Label != null)
            {
                
                // Names that do not end in .mps are rejected, and the node keeps its old label.
                if (!e.Label.EndsWith(".mps"))
                {
                    e.CancelEdit = true;
                    return;
                }
                try
                {
                    TreeNode tn = treeView1.SelectedNode;

                    if (treeView1.SelectedNode.Tag != null)
                    {
                        String oldname = (String)treeView1.SelectedNode.Tag;
                        int oldPathlength = ((String)treeView1.SelectedNode.Text).Length;
                        int oldFullLength = ((String)treeView1.SelectedNode.Tag).Length;
                        // The new label replaces the old one at the end of the full path. For Tag
                        // C:\S\a.mps (10 characters) and Text a.mps (5 characters), Substring(0,
                        // 5) is C:\S\, and the new label b.mps gives C:\S\b.mps.
                        string newname = (oldname.Substring(0, oldFullLength - oldPathlength)) + e.Label;
                        
                        File.Move(oldname, newname);
                        // The tree is rebuilt so that node tags match the renamed file.
                        UpdateTreeView();
                        

                    }
                }
                catch { }
            }
        }



        private void treeView1_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {

        }

        private void runScriptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                LoadScriptInMainWindow(treeView1.SelectedNode);
                // Loads the selected script into the owning form and then asks the owning form to
                // run it.
                Parent.RunCurrentScript();
            }
            catch
            {
            }
        }

        private void runAsSubscriptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Passes the owning form a RUNSUBSCRIPT command whose argument is the tree path
                // built by GetScriptSubFolder.
                Parent.InsertCommand("RUNSUBSCRIPT:" + GetScriptSubFolder(treeView1.SelectedNode));
            }
            catch { }
        }
        /// <summary>
        /// Builds a path from the tree labels, root first, with a backslash before each part. A
        /// root Scripts, a folder Tools and a file x.mps give \Scripts\Tools\x.mps. The root label
        /// is the last part of ScriptFolder, so the path starts with that folder's own name.
        /// </summary>
        private String GetScriptSubFolder(TreeNode node)
        {
            String path = "";
            if (node.Parent != null)
            {
                path = GetScriptSubFolder(node.Parent) + "\\" + node.Text;
            }
            else
            {
                path = "\\" + node.Text;
            }
            return path;
        }


    }
}
