namespace MobsuLib
{
    partial class FormMain {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.tbSource = new System.Windows.Forms.TextBox();
            this.tbTarget = new System.Windows.Forms.TextBox();
            this.objectListView1 = new BrightIdeasSoftware.ObjectListView();
            this.olvColumn1 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn2 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn3 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn4 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn5 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn6 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.btnStart = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.chkCopyDate = new System.Windows.Forms.CheckBox();
            this.tbProjectNumber = new System.Windows.Forms.TextBox();
            this.chkProjectNumber = new System.Windows.Forms.CheckBox();
            this.chkProcessedby = new System.Windows.Forms.CheckBox();
            this.tbProcessedby = new System.Windows.Forms.TextBox();
            this.chkSupervisor = new System.Windows.Forms.CheckBox();
            this.tbSupervisor = new System.Windows.Forms.TextBox();
            this.chkFunction = new System.Windows.Forms.CheckBox();
            this.tbFunction = new System.Windows.Forms.TextBox();
            this.domdpSusk = new GTK.WELRITIA.Core.DomainDropdown();
            this.chkSusk = new System.Windows.Forms.CheckBox();
            this.chkPurpose = new System.Windows.Forms.CheckBox();
            this.domdpPurpose = new GTK.WELRITIA.Core.DomainDropdown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbSource
            // 
            this.tbSource.Location = new System.Drawing.Point(12, 31);
            this.tbSource.Name = "tbSource";
            this.tbSource.Size = new System.Drawing.Size(626, 20);
            this.tbSource.TabIndex = 0;
            this.tbSource.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbSource_DragEnter);
            // 
            // tbTarget
            // 
            this.tbTarget.Location = new System.Drawing.Point(12, 79);
            this.tbTarget.Name = "tbTarget";
            this.tbTarget.Size = new System.Drawing.Size(626, 20);
            this.tbTarget.TabIndex = 1;
            // 
            // objectListView1
            // 
            this.objectListView1.AllColumns.Add(this.olvColumn1);
            this.objectListView1.AllColumns.Add(this.olvColumn2);
            this.objectListView1.AllColumns.Add(this.olvColumn3);
            this.objectListView1.AllColumns.Add(this.olvColumn4);
            this.objectListView1.AllColumns.Add(this.olvColumn5);
            this.objectListView1.AllColumns.Add(this.olvColumn6);
            this.objectListView1.AllowDrop = true;
            this.objectListView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn1,
            this.olvColumn2,
            this.olvColumn3,
            this.olvColumn4,
            this.olvColumn5,
            this.olvColumn6});
            this.objectListView1.FullRowSelect = true;
            this.objectListView1.Location = new System.Drawing.Point(12, 267);
            this.objectListView1.Name = "objectListView1";
            this.objectListView1.ShowGroups = false;
            this.objectListView1.Size = new System.Drawing.Size(807, 312);
            this.objectListView1.SortGroupItemsByPrimaryColumn = false;
            this.objectListView1.TabIndex = 2;
            this.objectListView1.UseCompatibleStateImageBehavior = false;
            this.objectListView1.View = System.Windows.Forms.View.Details;
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "Name";
            this.olvColumn1.CellPadding = null;
            this.olvColumn1.Text = "Source name";
            this.olvColumn1.Width = 180;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "Items";
            this.olvColumn2.CellPadding = null;
            this.olvColumn2.Text = "*";
            this.olvColumn2.Width = 30;
            // 
            // olvColumn3
            // 
            this.olvColumn3.AspectName = "TargetName";
            this.olvColumn3.CellPadding = null;
            this.olvColumn3.Text = "Target name";
            this.olvColumn3.Width = 200;
            // 
            // olvColumn4
            // 
            this.olvColumn4.AspectName = "TargetCount";
            this.olvColumn4.CellPadding = null;
            this.olvColumn4.Text = "*";
            this.olvColumn4.Width = 30;
            // 
            // olvColumn5
            // 
            this.olvColumn5.AspectName = "Type";
            this.olvColumn5.CellPadding = null;
            this.olvColumn5.Text = "Type";
            // 
            // olvColumn6
            // 
            this.olvColumn6.AspectName = "statusstring";
            this.olvColumn6.CellPadding = null;
            this.olvColumn6.Text = "Status";
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Location = new System.Drawing.Point(832, 527);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(141, 53);
            this.btnStart.TabIndex = 3;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 583);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(985, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(118, 17);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
            // 
            // timer1
            // 
            this.timer1.Interval = 1500;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(30, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "From";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "To";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(839, 258);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(134, 45);
            this.label3.TabIndex = 7;
            this.label3.Text = "Drag and drop your \r\ndatabases here\r\n\r\n";
            // 
            // chkCopyDate
            // 
            this.chkCopyDate.AutoSize = true;
            this.chkCopyDate.Checked = true;
            this.chkCopyDate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCopyDate.Location = new System.Drawing.Point(18, 19);
            this.chkCopyDate.Name = "chkCopyDate";
            this.chkCopyDate.Size = new System.Drawing.Size(216, 17);
            this.chkCopyDate.TabIndex = 8;
            this.chkCopyDate.Text = "Copy Date Observed to Date Processed";
            this.chkCopyDate.UseVisualStyleBackColor = true;
            // 
            // tbProjectNumber
            // 
            this.tbProjectNumber.Location = new System.Drawing.Point(122, 42);
            this.tbProjectNumber.Name = "tbProjectNumber";
            this.tbProjectNumber.Size = new System.Drawing.Size(177, 20);
            this.tbProjectNumber.TabIndex = 9;
            // 
            // chkProjectNumber
            // 
            this.chkProjectNumber.AutoSize = true;
            this.chkProjectNumber.Checked = true;
            this.chkProjectNumber.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkProjectNumber.Location = new System.Drawing.Point(18, 42);
            this.chkProjectNumber.Name = "chkProjectNumber";
            this.chkProjectNumber.Size = new System.Drawing.Size(97, 17);
            this.chkProjectNumber.TabIndex = 10;
            this.chkProjectNumber.Text = "Project number";
            this.chkProjectNumber.UseVisualStyleBackColor = true;
            this.chkProjectNumber.CheckedChanged += new System.EventHandler(this.chkPurpose_CheckedChanged);
            // 
            // chkProcessedby
            // 
            this.chkProcessedby.AutoSize = true;
            this.chkProcessedby.Checked = true;
            this.chkProcessedby.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkProcessedby.Location = new System.Drawing.Point(18, 65);
            this.chkProcessedby.Name = "chkProcessedby";
            this.chkProcessedby.Size = new System.Drawing.Size(90, 17);
            this.chkProcessedby.TabIndex = 12;
            this.chkProcessedby.Text = "Processed by";
            this.chkProcessedby.UseVisualStyleBackColor = true;
            this.chkProcessedby.CheckedChanged += new System.EventHandler(this.chkPurpose_CheckedChanged);
            // 
            // tbProcessedby
            // 
            this.tbProcessedby.Location = new System.Drawing.Point(121, 65);
            this.tbProcessedby.Name = "tbProcessedby";
            this.tbProcessedby.Size = new System.Drawing.Size(177, 20);
            this.tbProcessedby.TabIndex = 11;
            // 
            // chkSupervisor
            // 
            this.chkSupervisor.AutoSize = true;
            this.chkSupervisor.Checked = true;
            this.chkSupervisor.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSupervisor.Location = new System.Drawing.Point(18, 91);
            this.chkSupervisor.Name = "chkSupervisor";
            this.chkSupervisor.Size = new System.Drawing.Size(76, 17);
            this.chkSupervisor.TabIndex = 14;
            this.chkSupervisor.Text = "Supervisor";
            this.chkSupervisor.UseVisualStyleBackColor = true;
            this.chkSupervisor.CheckedChanged += new System.EventHandler(this.chkPurpose_CheckedChanged);
            // 
            // tbSupervisor
            // 
            this.tbSupervisor.Location = new System.Drawing.Point(121, 91);
            this.tbSupervisor.Name = "tbSupervisor";
            this.tbSupervisor.Size = new System.Drawing.Size(177, 20);
            this.tbSupervisor.TabIndex = 13;
            // 
            // chkFunction
            // 
            this.chkFunction.AutoSize = true;
            this.chkFunction.Checked = true;
            this.chkFunction.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFunction.Location = new System.Drawing.Point(18, 117);
            this.chkFunction.Name = "chkFunction";
            this.chkFunction.Size = new System.Drawing.Size(67, 17);
            this.chkFunction.TabIndex = 16;
            this.chkFunction.Text = "Function";
            this.chkFunction.UseVisualStyleBackColor = true;
            this.chkFunction.CheckedChanged += new System.EventHandler(this.chkPurpose_CheckedChanged);
            // 
            // tbFunction
            // 
            this.tbFunction.Location = new System.Drawing.Point(121, 117);
            this.tbFunction.Name = "tbFunction";
            this.tbFunction.Size = new System.Drawing.Size(177, 20);
            this.tbFunction.TabIndex = 15;
            // 
            // domdpSusk
            // 
            this.domdpSusk.Location = new System.Drawing.Point(317, 42);
            this.domdpSusk.Name = "domdpSusk";
            this.domdpSusk.Ready = false;
            this.domdpSusk.SelectedIndex = -1;
            this.domdpSusk.Size = new System.Drawing.Size(246, 22);
            this.domdpSusk.TabIndex = 17;
            // 
            // chkSusk
            // 
            this.chkSusk.AutoSize = true;
            this.chkSusk.Checked = true;
            this.chkSusk.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSusk.Location = new System.Drawing.Point(317, 19);
            this.chkSusk.Name = "chkSusk";
            this.chkSusk.Size = new System.Drawing.Size(138, 17);
            this.chkSusk.TabIndex = 18;
            this.chkSusk.Text = "Suskeptibility instrument";
            this.chkSusk.UseVisualStyleBackColor = true;
            this.chkSusk.CheckedChanged += new System.EventHandler(this.chkPurpose_CheckedChanged);
            // 
            // chkPurpose
            // 
            this.chkPurpose.AutoSize = true;
            this.chkPurpose.Checked = true;
            this.chkPurpose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPurpose.Location = new System.Drawing.Point(317, 75);
            this.chkPurpose.Name = "chkPurpose";
            this.chkPurpose.Size = new System.Drawing.Size(149, 17);
            this.chkPurpose.TabIndex = 20;
            this.chkPurpose.Text = "Purpose of data collection";
            this.chkPurpose.UseVisualStyleBackColor = true;
            this.chkPurpose.CheckedChanged += new System.EventHandler(this.chkPurpose_CheckedChanged);
            // 
            // domdpPurpose
            // 
            this.domdpPurpose.Location = new System.Drawing.Point(317, 98);
            this.domdpPurpose.Name = "domdpPurpose";
            this.domdpPurpose.Ready = false;
            this.domdpPurpose.SelectedIndex = -1;
            this.domdpPurpose.Size = new System.Drawing.Size(246, 22);
            this.domdpPurpose.TabIndex = 19;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkCopyDate);
            this.groupBox1.Controls.Add(this.chkPurpose);
            this.groupBox1.Controls.Add(this.tbProjectNumber);
            this.groupBox1.Controls.Add(this.domdpPurpose);
            this.groupBox1.Controls.Add(this.chkProjectNumber);
            this.groupBox1.Controls.Add(this.chkSusk);
            this.groupBox1.Controls.Add(this.domdpSusk);
            this.groupBox1.Controls.Add(this.chkProcessedby);
            this.groupBox1.Controls.Add(this.tbProcessedby);
            this.groupBox1.Controls.Add(this.chkFunction);
            this.groupBox1.Controls.Add(this.tbSupervisor);
            this.groupBox1.Controls.Add(this.tbFunction);
            this.groupBox1.Controls.Add(this.chkSupervisor);
            this.groupBox1.Location = new System.Drawing.Point(12, 105);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(807, 156);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Default values";
            // 
            // FormMain
            // 
            this.AcceptButton = this.btnStart;
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(985, 605);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.objectListView1);
            this.Controls.Add(this.tbTarget);
            this.Controls.Add(this.tbSource);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.Text = "Mobsu";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FormMain_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FormMain_DragEnter);
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tbSource;
        private System.Windows.Forms.TextBox tbTarget;
        private BrightIdeasSoftware.ObjectListView objectListView1;
        private BrightIdeasSoftware.OLVColumn olvColumn1;
        private BrightIdeasSoftware.OLVColumn olvColumn2;
        private BrightIdeasSoftware.OLVColumn olvColumn3;
        private BrightIdeasSoftware.OLVColumn olvColumn4;
        private BrightIdeasSoftware.OLVColumn olvColumn5;
        private BrightIdeasSoftware.OLVColumn olvColumn6;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkCopyDate;
        private System.Windows.Forms.TextBox tbProjectNumber;
        private System.Windows.Forms.CheckBox chkProjectNumber;
        private System.Windows.Forms.CheckBox chkProcessedby;
        private System.Windows.Forms.TextBox tbProcessedby;
        private System.Windows.Forms.CheckBox chkSupervisor;
        private System.Windows.Forms.TextBox tbSupervisor;
        private System.Windows.Forms.CheckBox chkFunction;
        private System.Windows.Forms.TextBox tbFunction;
        private GTK.WELRITIA.Core.DomainDropdown domdpSusk;
        private System.Windows.Forms.CheckBox chkSusk;
        private System.Windows.Forms.CheckBox chkPurpose;
        private GTK.WELRITIA.Core.DomainDropdown domdpPurpose;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
