namespace DallaRex.Controls
{
    partial class UCVideo
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (disposing && this.control != null)
            {
                this.control.Resize -= Control_Resize;
            }
            base.Dispose(disposing);
        }
        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCVideo));
            this.picClose = new System.Windows.Forms.PictureBox();
            this.panel = new System.Windows.Forms.Panel();
            this.lblSkipEng = new System.Windows.Forms.Label();
            this.lblSkipChina = new System.Windows.Forms.Label();
            this.lblCountDown = new System.Windows.Forms.Label();
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
            this.SuspendLayout();
            // 
            // picClose
            // 
            this.picClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
            this.picClose.Location = new System.Drawing.Point(130, 26);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(20, 20);
            this.picClose.TabIndex = 26;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64))))); 
            this.panel.Controls.Add(this.lblSkipEng);
            this.panel.Controls.Add(this.lblSkipChina);
            this.panel.Controls.Add(this.lblCountDown);
            this.panel.ForeColor = System.Drawing.Color.White;
            this.panel.Location = new System.Drawing.Point(82, 52);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(150, 50);
            this.panel.TabIndex = 27;
            // 
            // lblSkipEng
            // 
            this.lblSkipEng.BackColor = System.Drawing.Color.Transparent;
            this.lblSkipEng.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSkipEng.ForeColor = System.Drawing.Color.White;
            this.lblSkipEng.Image = ((System.Drawing.Image)(resources.GetObject("lblSkipEng.Image")));
            this.lblSkipEng.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSkipEng.Location = new System.Drawing.Point(43, 11);
            this.lblSkipEng.Name = "lblSkipEng";
            this.lblSkipEng.Size = new System.Drawing.Size(65, 28);
            this.lblSkipEng.TabIndex = 2;
            this.lblSkipEng.Text = "Skip";
            this.lblSkipEng.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSkipEng.Click += new System.EventHandler(this.lblSkipEng_Click);
            // 
            // lblSkipChina
            // 
            this.lblSkipChina.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSkipChina.BackColor = System.Drawing.Color.Transparent;
            this.lblSkipChina.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSkipChina.ForeColor = System.Drawing.Color.White;
            this.lblSkipChina.Image = ((System.Drawing.Image)(resources.GetObject("lblSkipChina.Image")));
            this.lblSkipChina.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSkipChina.Location = new System.Drawing.Point(30, 11);
            this.lblSkipChina.Name = "lblSkipChina";
            this.lblSkipChina.Size = new System.Drawing.Size(98, 28);
            this.lblSkipChina.TabIndex = 1;
            this.lblSkipChina.Text = "跳过广告";
            this.lblSkipChina.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSkipChina.Click += new System.EventHandler(this.lblSkipChina_Click);
            // 
            // lblCountDown
            // 
            this.lblCountDown.BackColor = System.Drawing.Color.Transparent;
            this.lblCountDown.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountDown.ForeColor = System.Drawing.Color.White;
            this.lblCountDown.Location = new System.Drawing.Point(0, 0);
            this.lblCountDown.Name = "lblCountDown";
            this.lblCountDown.Size = new System.Drawing.Size(68, 19);
            this.lblCountDown.TabIndex = 0;
            this.lblCountDown.Text = "倒计时";
            this.lblCountDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // axWindowsMediaPlayer1
            // 
            this.axWindowsMediaPlayer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(0, 0);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
            this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(740, 600);
            this.axWindowsMediaPlayer1.TabIndex = 28;
            this.axWindowsMediaPlayer1.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(this.axWindowsMediaPlayer1_PlayStateChange);
            this.axWindowsMediaPlayer1.ClickEvent += new AxWMPLib._WMPOCXEvents_ClickEventHandler(this.axWindowsMediaPlayer1_ClickEvent);
            // 
            // UCVideo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.picClose);
            this.Controls.Add(this.axWindowsMediaPlayer1);
            this.Name = "UCVideo";
            this.Size = new System.Drawing.Size(740, 600);
            this.Load += new System.EventHandler(this.UCVideo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            this.panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.PictureBox picClose;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Label lblCountDown;
        private System.Windows.Forms.Label lblSkipChina;
        private System.Windows.Forms.Label lblSkipEng;
    }
}
