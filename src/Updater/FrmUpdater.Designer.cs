namespace Updater
{
    partial class FrmUpdater
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbLocalVersion = new System.Windows.Forms.Label();
            this.lbRemoteVersion = new System.Windows.Forms.Label();
            this.lbUpdateTime = new System.Windows.Forms.Label();
            this.lbUpdateContent = new System.Windows.Forms.Label();
            this.lbMsg = new System.Windows.Forms.Label();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // lbLocalVersion
            // 
            this.lbLocalVersion.AutoSize = true;
            this.lbLocalVersion.Location = new System.Drawing.Point(12, 16);
            this.lbLocalVersion.Name = GetString(10970);
            this.lbLocalVersion.Size = new System.Drawing.Size(107, 12);
            this.lbLocalVersion.TabIndex = 0;
            this.lbLocalVersion.Text = GetString(10998);
            // 
            // lbRemoteVersion
            // 
            this.lbRemoteVersion.AutoSize = true;
            this.lbRemoteVersion.Location = new System.Drawing.Point(191, 16);
            this.lbRemoteVersion.Name = GetString(11022);
            this.lbRemoteVersion.Size = new System.Drawing.Size(107, 12);
            this.lbRemoteVersion.TabIndex = 1;
            this.lbRemoteVersion.Text = GetString(11056);
            // 
            // lbUpdateTime
            // 
            this.lbUpdateTime.AutoSize = true;
            this.lbUpdateTime.Location = new System.Drawing.Point(375, 16);
            this.lbUpdateTime.Name = GetString(11080);
            this.lbUpdateTime.Size = new System.Drawing.Size(107, 12);
            this.lbUpdateTime.TabIndex = 2;
            this.lbUpdateTime.Text = GetString(11096);
            // 
            // lbUpdateContent
            // 
            this.lbUpdateContent.AutoSize = true;
            this.lbUpdateContent.Location = new System.Drawing.Point(12, 42);
            this.lbUpdateContent.Name = GetString(11120);
            this.lbUpdateContent.Size = new System.Drawing.Size(59, 12);
            this.lbUpdateContent.TabIndex = 3;
            this.lbUpdateContent.Text = GetString(11136);
            // 
            // lbMsg
            // 
            this.lbMsg.AutoSize = true;
            this.lbMsg.Location = new System.Drawing.Point(12, 417);
            this.lbMsg.Name = GetString(11150);
            this.lbMsg.Size = new System.Drawing.Size(83, 12);
            this.lbMsg.TabIndex = 5;
            this.lbMsg.Text = GetString(11164);
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(12, 439);
            this.pbProgress.Name = GetString(11184);
            this.pbProgress.Size = new System.Drawing.Size(556, 23);
            this.pbProgress.TabIndex = 6;
            // 
            // btnUpdate
            // 
            this.btnUpdate.Enabled = false;
            this.btnUpdate.Location = new System.Drawing.Point(345, 471);
            this.btnUpdate.Name = GetString(11198);
            this.btnUpdate.Size = new System.Drawing.Size(223, 33);
            this.btnUpdate.TabIndex = 7;
            this.btnUpdate.Text = GetString(11218);
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Visible = false;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // webBrowser
            // 
            this.webBrowser.AllowNavigation = false;
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(12, 64);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = GetString(11234);
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new System.Drawing.Size(556, 340);
            this.webBrowser.TabIndex = 8;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // FrmUpdater
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(580, 472);
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.lbMsg);
            this.Controls.Add(this.lbUpdateContent);
            this.Controls.Add(this.lbUpdateTime);
            this.Controls.Add(this.lbRemoteVersion);
            this.Controls.Add(this.lbLocalVersion);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = GetString(11250);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = GetString(11274);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmUpdater_FormClosing);
            this.Shown += new System.EventHandler(this.FrmUpdater_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbLocalVersion;
        private System.Windows.Forms.Label lbRemoteVersion;
        private System.Windows.Forms.Label lbUpdateTime;
        private System.Windows.Forms.Label lbUpdateContent;
        private System.Windows.Forms.Label lbMsg;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.WebBrowser webBrowser;
    }
}
